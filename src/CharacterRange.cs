/*
 * Sets up and drives a ranged infected unit of the enemy team. Init fixes team, type, a male
 * style, difficulty-scaled stats and a 5-unit attack range, then calls the base Init and
 * randomizes speed. Each AI tick uses the inherited target search and casts a ranged zombie skill
 * when the target is in range, otherwise it moves. A cooldown re-arms the attack. Death pays out
 * experience, counts the kill, plays a voice and queues the body for removal.
 */
using UnityEngine;

/// <summary>
/// 원거리 감염자의 동작을 정의합니다.
/// </summary>
public class CharacterRange : CharacterZombie
{
    /// <summary>
    /// 캐릭터 초기화입니다.
    /// </summary>
    public override void Init()
    {
        _sprite = cachedTransform.GetChild(0).GetComponent<SpriteRenderer>();

        _team = TEAM.ENEMY;
        _type = TYPE.RANGE_ZOMBIE;
        m_attackOffset = Random.Range(-180.0f, 180.0f);

        minimapSprite.color = Color.magenta;

        Singleton<CharacterManager>.instance.AddCharacter(this);
        targetBunker = null;

        // At difficulty 2 this gives 210 experience, 9 damage, a base speed of 3.5 and, below, 100
        // max HP.
        m_curExp = (Singleton<GameManager>.instance.difficulty * 3.0f + 15.0f) * 10.0f;
        damage = 5.0f + Singleton<GameManager>.instance.difficulty * 2.0f;
        MoveSpeed = 2.5f + Singleton<GameManager>.instance.difficulty * 0.5f;
        _lastMoveMin = 1.0f;
        _lastMoveMax = 3.0f;

        characterAttr.isMale = true;
        characterAttr.variations = 4;
        SetStyle(characterAttr);

        MaxHP = 50.0f + 50.0f * (Singleton<GameManager>.instance.difficulty * 0.5f);

        // Stats are assigned before base.Init. The speed spread and range come after it and
        // replace any value base.Init sets.
        base.Init();

        // The 80% to 120% spread turns a speed of 3.5 into 2.8 to 4.2.
        _moveSpeed = MoveSpeed * Random.Range(0.8f, 1.2f);
        attackRange = 5.0f;
    }

    /// <summary>
    /// AI를 설정합니다. 캐릭터는 리턴전까지는 멈추지 않습니다.
    /// </summary>
    protected override void AI()
    {
        base.AI();

        if (!isDead() && IsSpawned)
        {
            findTarget();

            if (TargetTrans != null)
            {
                Vector2 targetPos = (Vector2)TargetTrans.position + new Vector2(0.0f, 0.5f);

                // With a range of 5, the squared check fires within 25 squared units of the aim
                // point 0.5 above the target.
                if ((targetPos - (Vector2)cachedTransform.position).sqrMagnitude < Mathf.Pow(attackRange, 2.0f))
                {
                    if (m_isCanAttack == true)
                    {
                        // A new skill object is made for each shot, and the flag then blocks
                        // firing until the cooldown ends.
                        CastSkill(new SkillZombieRange());
                        m_isCanAttack = false;
                    }
                }
                else
                {
                    MoveCalcul();
                }
            }
            else
            {
                MoveTo(Singleton<CharacterManager>.instance.Player.cachedTransform.position);
            }

            if (m_isCanAttack == false)
            {
                // The cooldown uses the inherited m_attackDly, which Init here leaves unchanged.
                m_attackTimer += Time.deltaTime * GameManager.timeScale;
                if (m_attackTimer >= m_attackDly)
                {
                    m_isCanAttack = true;
                    m_attackTimer = 0.0f;
                }
            }
        }
    }

    /// <summary>
    /// 공격력에 따른 감염자 이미지를 세팅합니다.
    /// </summary>
    public override void SetStyle(CharacterAttribute attr)
    {
        base.SetStyle(attr);
        spriteAnimation.curAnimationKind = "InfectoMale " + characterAttr.variations;
        spriteAnimation.init();
    }

    /// <summary>
    /// 감염자 동작 정지. 몇가지 이벤트 처리합니다.
    /// </summary>
    public override void Dead()
    {
        base.Dead();

        // Experience moves to the game total and is zeroed, so repeated calls add no more.
        Singleton<GameManager>.instance.cachedExp += m_curExp;
        m_curExp = 0.0f;

        minimapSprite.color = Color.gray;

        Singleton<GameManager>.instance.IncKillCount();

        if (characterAttr.isMale == true)
        {
            PlayAudio(AudioManager.CivilianVoice.MaleDead_1, true, 4, false, GameManager.EffectVolume * 2.0f, 0.5f);
        }
        else
        {
            PlayAudio(AudioManager.CivilianVoice.FemaleDead_1, true, 4, false, GameManager.EffectVolume * 2.0f, 0.5f);
        }
    }

    protected override void DeadEffect()
    {
        base.DeadEffect();
        // Queues the body in the manager's dead list and restarts the named coroutine so only one
        // copy runs.
        Singleton<CharacterManager>.instance._deadReady.Add(this);
        StopCoroutine("deadUpdate");
        StartCoroutine("deadUpdate");
    }
}
