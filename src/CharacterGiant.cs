/*
 * Sets up and drives a slow, heavy infected unit of the enemy team. Init picks a random disease, a
 * fixed aggressive personality, a random male style variation and a random axis-aligned starting
 * direction. It also scales rewards and damage with difficulty and fixes max HP at 100. The AI
 * tick follows the chase, demolish and cooldown cycle, using the inherited target search. Dead
 * pays out experience and counts the kill, and a box range test and a fade-to-red tint coroutine
 * are also provided.
 */
using UnityEngine;

/// <summary>
/// 육중한 감염자의 동작을 정의합니다.
/// </summary>
public class CharacterGiant : CharacterZombie
{
    /// <summary>
    /// 캐릭터 초기화입니다.
    /// </summary>
    public override void Init()
    {
        //몸체용 스프라이트 가져오기
        _sprite = cachedTransform.GetChild(0).GetComponent<SpriteRenderer>();

        //성향 지정
        int tmp = Random.Range(0, 4);
        // The int overload of Random.Range excludes its maximum, so tmp is 0 to 3 and only the
        // first four DISEASETYPE values occur.
        _disease = (DISEASETYPE)tmp;
        int tmp2 = Random.Range(0, 3);
        _personality = PERSONALITY.AGGRESSIVE;

        _team = TEAM.ENEMY;
        _type = TYPE.GIANT_ZOMBIE;

        _isCamouflage = true;

        m_attackOffset = Random.Range(-180.0f, 180.0f);

        minimapSprite.color = Color.red;

        Singleton<CharacterManager>.instance.AddCharacter(this);

        characterAttr.isMale = true;
        // The int overload excludes the maximum, so the variation is 7 or 8.
        characterAttr.variations = Random.Range(7, 9);
        SetStyle(characterAttr);

        targetBunker = null;
        _isCamouflage = true;
        // At difficulty 2 this gives 340 experience, 40 damage and a base speed of 1.8.
        m_curExp = (Singleton<GameManager>.instance.difficulty * 7.0f + 20.0f) * 10.0f;
        damage = 20.0f + Singleton<GameManager>.instance.difficulty * 10.0f;
        MoveSpeed = 1.5f + Singleton<GameManager>.instance.difficulty * 0.15f;
        _lastMoveMin = 1.0f;
        _lastMoveMax = 3.0f;
        // The unit starts facing right, left, up or down with equal chance.
        switch (Random.Range(0, 4))
        {
            case 0:
                lastMoveDirection = new Vector2(1.0f, 0.0f);
                break;
            case 1:
                lastMoveDirection = new Vector2(-1.0f, 0.0f);
                break;
            case 2:
                lastMoveDirection = new Vector2(0.0f, 1.0f);
                break;
            case 3:
                lastMoveDirection = new Vector2(0.0f, -1.0f);
                break;
        }

        MaxHP = 100.0f;

        base.Init();

        if (Stage.instance != null)
        {
            // Gold uses the stage data's difficulty and is truncated, so a difficulty of 0.5 gives
            // 40 + 20 = 60. Without a Stage instance this value is not set here.
            increaseGold = 40 + (int)(Stage.instance.stageData.difficulty * 40);
        }
        // The speed spread is 80% to 110%, so 1.8 becomes 1.44 to 1.98.
        _moveSpeed = MoveSpeed * Random.Range(0.8f, 1.1f);
        attackRange = 1.5f;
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

                // The check is squared, so a range of 1.5 means attacking when the aim point is
                // within 2.25 squared units.
                if ((targetPos - (Vector2)cachedTransform.position).sqrMagnitude < Mathf.Pow(attackRange, 2.0f))
                {
                    if (m_isCanAttack == true)
                    {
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

            if (m_isCanAttack == false)
            {
                // The cooldown uses the inherited m_attackDly, which Init here does not set.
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
    /// 감염자 동작 정지. 몇가지 이벤트 처리합니다.
    /// </summary>
    public override void Dead()
    {
        base.Dead();

        // Experience moves to the game total and is zeroed so it is not added twice. No death
        // voice is played here.
        Singleton<GameManager>.instance.cachedExp += m_curExp;
        m_curExp = 0.0f;

        minimapSprite.color = Color.gray;

        Singleton<GameManager>.instance.IncKillCount();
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

    /// <summary>
    /// 공격력에 따른 감염자 이미지를 세팅합니다.
    /// </summary>
    public override void SetStyle(CharacterAttribute attr)
    {
        base.SetStyle(attr);
        // Picks the male or female animation set by the variation number, for example "InfectoMale
        // 8".
        spriteAnimation.curAnimationKind = characterAttr.isMale == true ? "InfectoMale " + characterAttr.variations : "InfectoFemale " + characterAttr.variations;
        spriteAnimation.init();
    }

    public void Cure()
    {
    }

    /// <summary>
    /// 벌림 범위를 검사합니다.
    /// </summary>
    public bool checkInRange(Vector2 position1, Vector2 position2, float width, float height)
    {
        bool result = false;
        // This is an axis-aligned box test with inclusive edges. For example, (0,0) and (1,2) with
        // width 1 and height 1 fail on y because 2 > 1.
        if (Mathf.Abs(position1.x - position2.x) <= width &&
            Mathf.Abs(position1.y - position2.y) <= height)
        {
            result = true;
        }
        return result;
    }

    private System.Collections.IEnumerator tint()
    {
        // Over one second of scaled time, red falls from 1 to 114/255 and green and blue fall from
        // 1 to 0, ending on a dark red. Because of the first yield, the first change appears one
        // frame later.
        float amount = 1.0f;
        Color color = new Color(255.0f, 255.0f, 255.0f);
        while (amount > 0.0f)
        {
            yield return null;
            amount -= Time.deltaTime * GameManager.timeScale;
            color.r = (114.0f + 141.0f * amount) / (255.0f);
            color.g = (1.0f * amount);
            color.b = (1.0f * amount);
            _sprite.color = color;
        }
        color.r = (114.0f) / (255.0f);
        color.g = (0.0f);
        color.b = (0.0f);
        _sprite.color = color;
    }
}
