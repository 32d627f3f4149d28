/*
 * Sets up and drives a fast infected unit of the enemy team that heads for the current stage's
 * escape vehicle. Init fixes team, type, style and difficulty-scaled stats, hands off to the base
 * Init, and then randomizes the final speed. Each AI tick picks the vehicle as its target and
 * attacks with a demolish skill when close enough, otherwise it moves, while a cooldown re-arms
 * the attack. Dead pays out the held experience and counts the kill, and DeadEffect queues the
 * body for removal.
 */
using UnityEngine;

/// <summary>
/// 신발감염자의 동작을 정의합니다.
/// </summary>
public class CharacterFast : CharacterZombie
{
    /// <summary>
    /// 캐릭터 초기화입니다.
    /// </summary>
    public override void Init()
    {
        _sprite = cachedTransform.GetChild(0).GetComponent<SpriteRenderer>();

        _team = TEAM.ENEMY;
        _type = TYPE.FAST_ZOMBIE;
        m_attackOffset = Random.Range(-180.0f, 180.0f);

        minimapSprite.color = Color.magenta;

        Singleton<CharacterManager>.instance.AddCharacter(this);
        targetBunker = null;

        // Stats scale with difficulty. At difficulty 2 this gives 210 experience, 9 damage, a base
        // speed of 13 and, below, 60 max HP.
        m_curExp = (Singleton<GameManager>.instance.difficulty * 3.0f + 15.0f) * 10.0f;
        damage = 5.0f + Singleton<GameManager>.instance.difficulty * 2.0f;
        MoveSpeed = 12.0f + Singleton<GameManager>.instance.difficulty * 0.5f;
        _lastMoveMin = 1.0f;
        _lastMoveMax = 3.0f;

        characterAttr.isMale = true;
        characterAttr.variations = 3;
        SetStyle(characterAttr);

        MaxHP = 10.0f + 50.0f * (Singleton<GameManager>.instance.difficulty * 0.5f);

        // MaxHP and the style are set before base.Init runs. Attack range and delay are set after
        // it, so any values base.Init assigns to those fields are replaced.
        base.Init();

        // Each unit gets 80% to 120% of the difficulty speed, so a speed of 13 becomes 10.4 to
        // 15.6.
        _moveSpeed = MoveSpeed * Random.Range(0.8f, 1.2f);
        attackRange = 1.5f;
        m_attackDly = 0.5f;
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
                // The aim point sits 0.5 above the target's pivot. Distance is compared squared,
                // so with a range of 1.5 the unit attacks within 2.25 squared units.
                Vector2 targetPos = (Vector2)TargetTrans.position + new Vector2(0.0f, 0.5f);

                if ((targetPos - (Vector2)cachedTransform.position).sqrMagnitude < Mathf.Pow(attackRange, 2.0f))
                {
                    if (m_isCanAttack == true)
                    {
                        // Casting clears the attack flag so the cooldown below starts counting.
                        CastSkill(new SkillDemolish());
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

            // The cooldown runs on scaled time on every tick, whether the unit moves or attacks.
            // With a 0.5 delay it re-arms after half a second.
            if (m_isCanAttack == false)
            {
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

        // Experience is moved to the game total and zeroed, so a repeated call adds no more.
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
        // The unit is queued in the manager's dead list. The named coroutine is stopped before it
        // is restarted so only one copy runs.
        Singleton<CharacterManager>.instance._deadReady.Add(this);
        StopCoroutine("deadUpdate");
        StartCoroutine("deadUpdate");
    }

    /// <summary>
    /// 감염자 행동 패턴.
    /// </summary>
    protected override void findTarget()
    {
        // Once the stage has ended, the target is left as it was.
        if (Singleton<StageManager>.instance.CurrentStage.StageEnd == true) return;
        // Targets the escape vehicle's hit transform rather than the player. The AI chases the
        // player only when TargetTrans is null.
        targetVehicle = Singleton<StageManager>.instance.CurrentStage.EscapePointInfo.Vehicle;
        TargetTrans = targetVehicle.HitTrans;
    }
}
