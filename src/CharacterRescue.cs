/*
 * Drives a rescue-team unit that finds the nearest bunker and repairs it. Init sets the team,
 * difficulty-scaled damage and HP, and a random axis direction. Each frame, Update decides whether
 * the unit is close enough to a damaged bunker and heals it, setting m_isCanRepair and collision
 * ignoring. AI reads that flag to play the repair effect and move the unit around the bunker every
 * half second. The bunker is searched for on demand and kept once found, and on death the unit is
 * removed from the character manager.
 */
using UnityEngine;

/// <summary>
/// 생존자 구조대의 동작을 정의합니다.
/// </summary>
public class CharacterRescue : Character
{
    public float damage;
    /// <summary>
    /// Written by Update each frame from range and bunker HP, and read by AI to decide whether to
    /// run the repair cycle.
    /// </summary>
    private bool m_isCanRepair;
    /// <summary>
    /// Scaled time in the current repair cycle. A value of exactly 0 marks the start of a cycle.
    /// </summary>
    private float m_attackTimer;
    private SpriteRenderer _sprite;
    /// <summary>
    /// Random angle in degrees used to pick the next spot around the bunker.
    /// </summary>
    private float m_attackOffset;
    public SpriteRenderer minimapSprite;

    public Bunker targetBunker;

    /// <summary>
    /// 캐릭터 초기화입니다.
    /// </summary>
    public override void Init()
    {
        _sprite = cachedTransform.GetChild(0).GetComponent<SpriteRenderer>();
        _team = TEAM.RESCUETEAM;
        _type = TYPE.RESCUE;
        m_attackOffset = Random.Range(-180.0f, 180.0f);

        Singleton<CharacterManager>.instance.AddCharacter(this);
        m_isCanRepair = true;
        targetBunker = null;

        // At difficulty 2 this gives 25 damage and, below, 300 max HP.
        damage = 5.0f + (Singleton<GameManager>.instance.difficulty) * 10.0f;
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

        MaxHP = 100.0f + 100.0f * Singleton<GameManager>.instance.difficulty;

        base.Init();

        // Speed is copied after base.Init, with no random spread.
        _moveSpeed = MoveSpeed;
    }
    
    /// <summary>
    /// AI를 설정합니다.
    /// </summary>
    protected override void AI()
    {
        base.AI();

        if (!isDead())
        {
            // The search runs only until a bunker is found, and later AI ticks keep it.
            if (targetBunker == null)
            {
                findTarget();
            }

            if (GetState() == STATE.IDLE)
            {
                if (m_isCanRepair)
                {
                    _isIgnoreColision = true;
                    // Facing and the effect happen once at the start of each 0.5-second cycle,
                    // right after the timer has been reset.
                    if (m_attackTimer == 0.0f)
                    {
                        // Rotation To Target
                        if (TargetTrans != null)
                        {
                            Vector2 rotationVector = TargetTrans.position - cachedTransform.position;
                            Vector3 scale = spriteAnimation.transform.localScale;
                            if (rotationVector.x < 0)
                            {
                                scale.x = -Mathf.Abs(scale.x);
                                spriteAnimation.transform.localScale = scale;
                                _direction = -1;
                            }
                            else if (rotationVector.x > 0)
                            {
                                scale.x = Mathf.Abs(scale.x);
                                spriteAnimation.transform.localScale = scale;
                                _direction = 1;
                            }

                            // Repair Effect call
                            Vector2 EffectPos = (Vector2)TargetTrans.position + new Vector2(0.0f, 0.5f);
                            // The effect is placed 1.25 units from the bunker's aim point toward
                            // the rescuer.
                            Singleton<EffectManager>.instance.playEffect(EffectManager.effectType.RepairEffect, EffectPos + (((Vector2)cachedTransform.position - EffectPos).normalized * 1.25f));
                        }
                    }
                    m_attackTimer += Time.deltaTime * GameManager.timeScale;
                    if (m_attackTimer >= 0.5f && TargetTrans != null)
                    {
                        m_attackOffset = Random.Range(-180.0f, 180.0f);
                        // Every 0.5 seconds the rescuer moves to a random point 2 units around the
                        // bunker.
                        Vector2 moveTarget = (Vector2)TargetTrans.position + new Vector2(0.0f, 0.5f) + new Vector2(Mathf.Cos(m_attackOffset * Mathf.Deg2Rad), Mathf.Sin(m_attackOffset * Mathf.Deg2Rad)).normalized * 2.0f;
                        MoveTo(moveTarget);
                        m_attackTimer = 0.0f;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 구조대 동작 정지. 캐릭터 목록에서 제거합니다.
    /// </summary>
    protected override void DeadEffect()
    {
        base.DeadEffect();
        Singleton<CharacterManager>.instance.RemoveCharacter(this);
    }

    protected override void Update()
    {
        base.Update();

        // While paused, no repair or flag change happens, although base.Update has already run.
        if (GameManager.isPause) return;

        if (targetBunker != null)
        {
            // Distance uses TargetTrans, which findTarget sets together with targetBunker.
            Vector2 distanceVec = (Vector2)(cachedTransform.position - TargetTrans.position);
            // Within 3 units (9 squared) of a bunker that is not full, the unit heals it by the
            // BunkerGuardian value per second of scaled time. For example, a value of 10 gives 0.5
            // HP in a 0.05-second frame.
            if (distanceVec.sqrMagnitude <= Mathf.Pow(3.0f, 2) && targetBunker.isFullHP() == false)
            {
                m_isCanRepair = true;
                _isIgnoreColision = true;
                targetBunker.changeBunkerHP(((float)Singleton<StatManager>.instance.getValue(StatManager.SkillName.BunkerGuardian) * Time.deltaTime * GameManager.timeScale), null);
            }
            else
            {
                m_isCanRepair = false;
                _isIgnoreColision = false;
            }
        }
        else
        {
            m_isCanRepair = false;
            _isIgnoreColision = false;
        }
    }

    /// <summary>
    /// 가장 가까운 벙커를 검색합니다.
    /// </summary>
    private void findTarget()
    {
        // Skips the search while TargetTrans is already set. If no bunker is found, both stay null
        // and the next AI tick retries.
        if (TargetTrans == null)
        {
            Bunker bunker = Stage.instance.getBunkerNearest((Vector2)cachedTransform.position);
            if (bunker != null)
            {
                TargetTrans = bunker.cachedTransform;
                targetBunker = bunker;
            }
        }
    }
}
