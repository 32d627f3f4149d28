/*
 * Runs an infected enemy that chases its target, or walks to the player when it has none, and
 * attacks with a demolish skill on a cooldown. Init() scales experience, damage and speed by game
 * difficulty and rolls a style only when none was given, skipping the variations that
 * CharacterCivilian turns into giants. The zombie starts camouflaged and drops it when hit. On
 * death it pays its experience once and queues itself for a restarted death coroutine.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 좀비클래스
/// </summary>
public class CharacterCougher : CharacterZombie
{
    /// <summary>
    /// 캐릭터 초기 설정
    /// </summary>
    override public void Init()
    {
        // The first child's renderer is the sprite that tint() recolours.
        _sprite = cachedTransform.GetChild(0).GetComponent<SpriteRenderer>();

        _disease = DISEASETYPE.NORMAL;
        _personality = PERSONALITY.AGGRESSIVE;
        _team = TEAM.ENEMY;
        _type = TYPE.NORMAL_ZOMBIE;

        _isCamouflage = true;

        m_attackOffset = Random.Range(-180f, 180f);

        minimapSprite.color = Color.red;

        Singleton<CharacterManager>.instance.AddCharacter(this);

        // 캐릭터 랜덤 스타일 설정
        if (characterAttr.variations == 0)
        {
            // Reached only when no variation was given; a civilian's style passed on through
            // SetStyle keeps its look.
            characterAttr.isMale = Random.Range(0, 2) == 0 ? true : false;
            do
            {
                do
                {
                    // Rerolls male 7 and any 8, the two cases that CharacterCivilian.DeadEffect()
                    // makes into giants instead of this class.
                    characterAttr.variations = Random.Range(1, _variationsPool + 1);
                } while (characterAttr.isMale &&  characterAttr.variations == 7);
            } while (characterAttr.variations == 8);
        }

        SetStyle(characterAttr);
        targetBunker = null;

        _isCamouflage = true;

        // Experience grows with difficulty: difficulty 2 gives (2*3 + 15) * 10 = 210, with damage
        // 5 + 4 = 9 and MoveSpeed 2.5 + 1 = 3.5.
        m_curExp = ((Singleton<GameManager>.instance.difficulty * 3) + 15) * 10;

        damage = 5 + Singleton<GameManager>.instance.difficulty * 2;
        MoveSpeed = 2.5f + Singleton<GameManager>.instance.difficulty * 0.5f;

        _lastMoveMin = 1f;
        _lastMoveMax = 3f;

        switch (UnityEngine.Random.Range(0, 4))
        {
            case 0:
                lastMoveDirection = new Vector2(1, 0);
                break;
            case 1:
                lastMoveDirection = new Vector2(-1, 0);
                break;
            case 2:
                lastMoveDirection = new Vector2(0, 1);
                break;
            case 3:
                lastMoveDirection = new Vector2(0, -1);
                break;
        }

        MaxHP = 50;
        base.Init();
        // Speed is jittered to 80 to 120 percent after base.Init(), and attackRange is set after
        // it as well.
        _moveSpeed = MoveSpeed * Random.Range(0.8f, 1.2f);
        attackRange = 1.5f;
    }

    /// <summary>
    /// AI처리 사망체크중 처리
    /// </summary>
    protected override void AI()
    {
        base.AI();
        // Does nothing until IsSpawned is true.
        if (!isDead() && IsSpawned == true)
        {
            findTarget();
            if (TargetTrans != null)
            {
                Vector2 targetPos = TargetTrans.position;
                // Aims 0.5 units above the target's position.
                targetPos += new Vector2(0, 0.5f);
                Vector2 vecResult = targetPos - (Vector2)cachedTransform.position;
                // Squared distances are compared: an attackRange of 1.5 means a squared distance
                // under 2.25.
                if (vecResult.sqrMagnitude < Mathf.Pow(attackRange, 2))
                {
                    if(m_isCanAttack)
                    {
                        // One cast then locks attacking until the cooldown below runs out.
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

            // The cooldown counts up in scaled seconds to m_attackDly, then attacking is allowed
            // again.
            if (!m_isCanAttack)
            {
                m_attackTimer += Time.deltaTime * GameManager.timeScale;
                if (m_attackTimer >= m_attackDly)
                {
                    m_isCanAttack = true;
                    m_attackTimer = 0;
                }
            }

        }
    }

    /// <summary>
    /// 해당 범위에 들어왔는지 체크
    /// </summary>
    /// <param name="position1"></param>
    /// <param name="position2"></param>
    /// <param name="width"></param>
    /// <param name="height"></param>
    /// <returns></returns>
    public bool checkInRange(Vector2 position1, Vector2 position2, float width, float height)
    {
        // Axis-aligned box test, with edges inclusive: (0,0) and (1,2) with a width of 1 and a
        // height of 2 are in range.
        bool bInRange = false;

        // 들어옴
        if (Mathf.Abs(position1.x - position2.x) <= width && Mathf.Abs(position1.y - position2.y) <= height)
        {
            bInRange = true;
        }

        return bInRange;
    }

    /// <summary>
    /// 공격받음
    /// </summary>
    /// <param name="dec"></param>
    public override void DecHP(float dec, float sturnTime)
    {
        base.DecHP(dec, sturnTime);
        // Any hit ends the camouflage.
        if (_isCamouflage)
        {
            _isCamouflage = false;
        }
    }

    /// <summary>
    /// 사망
    /// </summary>
    public override void Dead()
    {
        base.Dead();
        
        // Experience is added once, then zeroed, so a second Dead() call adds nothing.
        Singleton<GameManager>.instance.cachedExp += m_curExp;
        m_curExp = 0;
        minimapSprite.color = Color.gray;
        Singleton<GameManager>.instance.IncKillCount();

        if (characterAttr.isMale)
        {
            PlayAudio(AudioManager.CivilianVoice.MaleDead_1, true, 4, false, GameManager.EffectVolume * 2, 0.5f);
        }
        else
        {
            PlayAudio(AudioManager.CivilianVoice.FemaleDead_1, true, 4, false, GameManager.EffectVolume * 2, 0.5f);
        }
    }

    /// <summary>
    /// 죽음 이펙트
    /// </summary>
    protected override void DeadEffect()
    {
        base.DeadEffect();

        Singleton<CharacterManager>.instance._deadReady.Add(this);
        // Stopping by name first keeps only one running deadUpdate coroutine.
        StopCoroutine("deadUpdate");
        StartCoroutine("deadUpdate");
    }

    /// <summary>
    /// 스타일 결정
    /// </summary>
    /// <param name="attr"></param>
    public override void SetStyle(CharacterAttribute attr)
    {
        base.SetStyle(attr);

        // Same numbering as the civilian keys, with an infected prefix: "Male 3" becomes
        // "InfectoMale 3".
        spriteAnimation.curAnimationKind = characterAttr.isMale ? "InfectoMale " + characterAttr.variations : "InfectoFemale " + characterAttr.variations;
        spriteAnimation.init();
    }

    public void Cure()
    {
        
    }

    /// <summary>
    /// 스프라이트 색이 번쩍이는 효과
    /// </summary>
    /// <returns></returns>
    System.Collections.IEnumerator tint()
    {
        // Fades the sprite over 1 scaled second from white to a dark red of 114/255. At _timer
        // 0.5, red is (114 + 70.5) / 255, about 0.72, and green and blue are 0.5.
        float _timer = 1;
        Color tempColor = new Color(255, 255, 255);

        while (_timer > 0)
        {
            yield return null;
            _timer -= Time.deltaTime * GameManager.timeScale;
            tempColor.r = (114 + (141 * _timer)) / 255;
            tempColor.g = 1 * _timer;
            tempColor.b = 1 * _timer;

            _sprite.color = tempColor;
        }
        tempColor.r = 114.0f / 255;
        tempColor.g = 0;
        tempColor.b = 0;

        _sprite.color = tempColor;
    }
}
