/*
 * Drives a rescuable civilian through a stance machine that AI() runs every frame. AI() first
 * handles timed speech balloons and idle wandering, then runs the current stance: following the
 * player, walking into a bunker, gathering at the rescue point, boarding a vehicle or walking off
 * screen. Following aims at a spot behind the player built from a shared direction and offset,
 * which escape() and the escape countdown at the end of AI() can redirect, while Update()
 * stretches a linker object from the civilian to its target. Death drops rescue bookkeeping and
 * puts a zombie at the same spot with the same style, and the civilian's variation picks which
 * kind of zombie. The pooled linker, save effect and health UI are recycled on stance changes, on
 * death and in OnRemove().
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 민간인, AI클래스
/// </summary>
public class CharacterCivilian : Character
{
    /// <summary>
    /// 민간인 행동 상태
    /// </summary>
    public enum STANCE
    {
        STAYING,    // 제자리
        AROUND,     // 돌아다님
        RECON,      // 정탐
        LINE,       // 대열
        FOLLOW,     // 따라옴
        INBUNKER,   // 벙커로 들어감
        FORCED_INBUNKER, // 강제 벙커에 들어감
        ESCAPE,      // 도망친다
        ARRIVED_RESCUE_POINT,// 구출 지점 도착
        RIDE_VEHICLE,// 차량에 탑승함
        LEAVE_STAGE,// 스테이지를 떠남
        TOUCH_RESCUE,
    }

    /// <summary>
    /// Current behaviour; AI() reads it every frame, and the AROUND case can switch it to FOLLOW.
    /// </summary>
    public STANCE _stance = STANCE.AROUND;
    public Bunker targetBunker;
    /// <summary>
    /// Countdown until the next wander or recon step, run only while the character is IDLE;
    /// BroadcastEvent_ASSAULT zeroes it so wandering resumes at once.
    /// </summary>
    float timer = 0;
    /// <summary>
    /// Seconds until the next speech balloon; it starts at 3 to 10 in Init() and is rerolled to 3
    /// to 8 after each balloon.
    /// </summary>
    float m_scriptTimer;
    /// <summary>
    /// Flips after each RECON step so that short and long steps alternate.
    /// </summary>
    bool reconSwitch = false;

    /// <summary>
    /// Random angle in degrees, fixed at spawn; escape() reuses its remainder by 30 as a turn and
    /// its size over 90 as an offset length.
    /// </summary>
    float m_fOffsetAngle;
    /// <summary>
    /// Per-civilian shift added to the follow spot so that followers do not stack on one point; its
    /// length is 0 to 2 units.
    /// </summary>
    Vector2 m_vecOffset;
    float _lastMoveMin = 1f;
    float _lastMoveMax = 3f;

    /// <summary>
    /// Last facing used by FOLLOW; it keeps its old value while the stick is centred or an escape
    /// is running.
    /// </summary>
    Vector2 m_vecDirection = Vector2.zero;

    /// <summary>
    /// Pooled line object that Update() stretches from this civilian to TargetTrans while
    /// following.
    /// </summary>
    public GameObject m_linker;
    public EscapeVehicle TargetVehicle;

    CivilianUI civilUI;

    /// <summary>
    /// Offset for the rescue-point spot; zero means it has not been rolled yet.
    /// </summary>
    float randVal;

    /// <summary>
    /// Escape countdown in scaled seconds; at zero the end of AI() clears m_isEscape.
    /// </summary>
    float m_escapeTimer = 0;

    GameObject m_saveEffect;

    bool m_isEscape = false;
    /// <summary>
    /// Set on every AROUND frame; the bunker stance shows its arrival balloon only while this is
    /// false.
    /// </summary>
    bool m_isGoingToBunker = false;

    /// <summary>
    /// 캐릭터가 스폰했을 때
    /// 부모Awake
    /// </summary>
    protected override void Awake()
    {
        // 캐릭터 랜덤 스타일 설정
        var variation = Random.Range(0, 3);


        _stance = STANCE.AROUND;
        _team = TEAM.ALLY;
        _type = TYPE.CIVILIAN;


        // Picks a random direction and a length of 0 to 2 for the follow offset. For example, an
        // angle of 90 and a length of 1.5 give (0, 1.5).
        m_fOffsetAngle = Random.Range(-180f, 180f);
        float fRadian = m_fOffsetAngle * Mathf.Deg2Rad;
        m_vecOffset = new Vector2(Mathf.Cos(fRadian), Mathf.Sin(fRadian)).normalized * Random.Range(0f, 2f);

        // Runs after the fields above are set, so the base Awake sees the civilian team and type.
        base.Awake();
    }

    /// <summary>
    /// 캐릭터 초기 설정
    /// </summary>
    override public void Init()
    {
        _isIgnoreColision = false;

        MoveSpeed = (float)Singleton<StatManager>.instance.getValue(StatManager.SkillName.FastEvasion);
        MaxHP = 50;
        _stance = STANCE.AROUND;

        targetBunker = null;

        // These listeners are removed in Dead() and in OnRemove(), so a civilian that leaves by
        // vehicle or touch rescue keeps none of them.
        Character.AddBroadcastListener(Character.EVENT.COUGH, BroadcastEvent_COUGH);
        Character.AddBroadcastListener(Character.EVENT.ASSAULT, BroadcastEvent_ASSAULT);

        characterAttr.isMale = Random.Range(0, 2) == 0 ? true : false;

        // 캐릭터 랜덤 스타일
        characterAttr.variations = Random.Range(0, _variationsPool) + 1;
        // variations runs from 1 to _variationsPool; SetStyle() turns it into an animation key
        // such as "Male 3".
        SetStyle(characterAttr);

        Singleton<CharacterManager>.instance.AddCharacter(this);

        _lastMoveMin = 1f;
        _lastMoveMax = 3f;

        m_scriptTimer = Random.Range(3f, 10f);

        switch (3)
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

        base.Init();
        
        // Each civilian gets 80 to 120 percent of the stat speed. This is applied after
        // base.Init(), then the first step of 1 to 3 times lastMoveDirection is issued.
        _moveSpeed = MoveSpeed * Random.Range(0.8f, 1.2f);
        MoveBy(lastMoveDirection * Random.Range(_lastMoveMin, _lastMoveMax));
    }


    /// <summary>
    /// AI처리 사망체크중 처리
    /// </summary>
    protected override void AI()
    {
        base.AI();
        if (!isDead())
        {
            // Scaled by GameManager.timeScale, so a timeScale of 0 freezes chatter, like the other
            // countdowns here.
            m_scriptTimer -= Time.deltaTime * GameManager.timeScale;

            if(m_scriptTimer <= 0)
            {
                m_scriptTimer = Random.Range(3f, 8f);

                // Only wandering and following civilians speak on this timer; other stances just
                // reroll it.
                if (_stance == STANCE.AROUND)
                {
                    Singleton<TextBalloonManager>.instance.CreateBalloon(CharacterManager.GetScript("CIVILIAN1_IDLE"), cachedTransform, 2, false);
                }
                else if (_stance == STANCE.FOLLOW)
                {
                    Singleton<TextBalloonManager>.instance.CreateBalloon(CharacterManager.GetScript("CIVILIAN1_FOLLOWING_HERO_"), cachedTransform, 2, false);
                }
            }

            // Wander and recon steps are issued only when the previous move has ended and the
            // character is IDLE.
            if (GetState() == STATE.IDLE)
            {
                timer -= Time.deltaTime * GameManager.timeScale;

                if (timer <= 0)
                {
                    switch (_stance)
                    {
                        case STANCE.AROUND:
                            // Sit-in rescue civilians do not wander. The timer stays at or below
                            // zero, so this is checked again on every idle frame.
                            if (Singleton<StageManager>.instance.CurrentStageType == StageManager.StageType.SITIN_RESCUE)
                                break;
                            timer = UnityEngine.Random.Range(0.0f, 1.5f);
                            // Picks one of the four axis directions with equal chance.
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

                            _lastMoveMin = 1f;
                            _lastMoveMax = 3f;
                            _moveSpeed = MoveSpeed;

                            // While the camera is not following, wandering is held to the
                            // horizontal view.
                            if (!Singleton<CameraFollow>.instance.FollowEnable)
                            {
                                // The look-ahead is one step of MoveSpeed. With the view spanning
                                // x from -8 to 8, a civilian at x 7 with MoveSpeed 2 moving right
                                // would reach 9, so the direction reverses; a civilian already
                                // past 8 stands still instead.
                                Vector2 nextPos = (Vector2)cachedTransform.position + lastMoveDirection * MoveSpeed;
                                Vector2 vecWorldRT = (Vector2)Camera.main.ViewportToWorldPoint(Vector2.one);
                                Vector2 vecWorldLB = (Vector2)Camera.main.ViewportToWorldPoint(Vector2.zero);

                                if (cachedTransform.position.x > vecWorldRT.x || cachedTransform.position.x < vecWorldLB.x)
                                {
                                    lastMoveDirection = Vector2.zero;
                                }
                                else if (nextPos.x > vecWorldRT.x || nextPos.x < vecWorldLB.x)
                                {
                                    lastMoveDirection *= -1;
                                }
                            }
                            MoveBy(lastMoveDirection * Random.Range(_lastMoveMin, _lastMoveMax));
                            break;
                        case STANCE.STAYING:
                            MoveTo(cachedTransform.position);
                            break;
                        case STANCE.RECON:
                            // reconSwitch true takes a step of _lastMoveMin (1), false a step of
                            // _lastMoveMax (3).
                            if (reconSwitch) MoveBy(lastMoveDirection * _lastMoveMin);
                            else MoveBy(lastMoveDirection * _lastMoveMax);
                            reconSwitch = !reconSwitch;
                            break;
                    }
                }
            }
            // The stance logic runs every frame, whatever the movement state.
            switch (_stance)
            {
                // Returning to AROUND from any stance drops the linker and save effect left from
                // following.
                case STANCE.AROUND:
                    if (m_linker != null)
                    {
                        ObjectPool.Recycle("@Linker", m_linker);
                        m_linker = null;
                    }

                    if(m_saveEffect != null)
                    {
                        ObjectPool.Recycle("@SaveEffect", m_saveEffect);
                        m_saveEffect = null;
                    }

                    m_isGoingToBunker = true;
                    // Recruits when some player is within 3 units and the manager's Player has
                    // following turned on; the civilian joins that Player's FollowerList.
                    Character target = Singleton<CharacterManager>.instance.GetCharacterNearest(TYPE.PLAYER, cachedTransform.position, 3);
                    if (target != null && Singleton<CharacterManager>.instance.Player.IsFollowOn)
                    {
                        Singleton<TextBalloonManager>.instance.CreateBalloon(CharacterManager.GetScript("CIVILIAN1_FOLLOW_HERO_"), cachedTransform, 2f, false);
                        m_saveEffect = ObjectPool.Spawn("@SaveEffect", new Vector3(0, 1.4f, 0), cachedTransform);
                        _stance = STANCE.FOLLOW;
                        Singleton<CharacterManager>.instance.Player.FollowerList.Add(this);
                        if (characterAttr.isMale)
                        {
                            PlayAudio(AudioManager.CivilianVoice.MaleRescue_1, true, 4);
                        }
                        else
                        {
                            PlayAudio(AudioManager.CivilianVoice.FemaleRescue_1, true, 4);
                        }
                    }
                    break;
                case STANCE.FOLLOW:
                    // findTarget() keeps TargetTrans and targetCharacter pointing at a living
                    // player within 40 units.
                    findTarget();
                    if (TargetTrans != null)
                    {
                        if (targetCharacter != null)
                        {
                            if (m_linker == null)
                            {
                                // Spawned far away and parented here; Update() moves it onto the
                                // civilian in the same frame.
                                m_linker = ObjectPool.Spawn("@Linker", Vector3.one * 100, cachedTransform);
                            }
                            Vector2 targetPos = TargetTrans.position;

                            // The stick direction is negated so the follower trails behind the way
                            // the player is moving.
                            Vector2 directionToTarget = -((CharacterPlayer)targetCharacter).controller.GetAnalog();

                            // During an escape the direction set by escape() is kept instead of
                            // the stick.
                            if (!m_isEscape)
                            {
                                if (directionToTarget != Vector2.zero)
                                    m_vecDirection = directionToTarget;
                            }

                            // Example: player at (0,0) pushing right gives a direction of (-1,0);
                            // with an offset of (0.5,0.5) the spot is (-2.5,0) + (0.5,0.5) =
                            // (-2,0.5).
                            Vector2 vecTargetPos = targetPos + m_vecDirection * 2.5f + m_vecOffset;
                            Vector2 vecResult = vecTargetPos - targetPos;

                            // Casts from the player toward the spot against the Wall layer only,
                            // using the full distance to the spot.
                            RaycastHit2D hit2d = Physics2D.Raycast(targetPos, vecResult, Mathf.Sqrt(vecResult.sqrMagnitude), 1 << LayerMask.NameToLayer("Wall"));

                            if (hit2d)
                            {
                                // A wall in the way pulls the spot back to 0.3 units before the
                                // hit point, on the player's side.
                                vecTargetPos = hit2d.point + (targetPos - hit2d.point).normalized * 0.3f;
                            }

                            // A squared distance of 0.1 is about 0.32 units; inside that the
                            // follower holds still instead of jittering.
                            if ((vecTargetPos - (Vector2)cachedTransform.position).sqrMagnitude > 0.1f)
                            {
                                _moveSpeed = MoveSpeed;
                                MoveTo(vecTargetPos);
                            }
                        }
                    }
                    else
                    {
                        // With no player in range, the civilian stops where it stands.
                        SetDestPosition(cachedTransform.position);
                        SetState(STATE.IDLE);
                    }
                    break;
                case STANCE.INBUNKER:
                case STANCE.FORCED_INBUNKER:
                    if (m_linker != null)
                    {
                        ObjectPool.Recycle("@Linker", m_linker);
                        m_linker = null;
                    }

                    // A missing or destroyed bunker drops the stance back to AROUND.
                    if (targetBunker == null || targetBunker.isDestroyed)
                    {
                        _stance = STANCE.AROUND;
                    }
                    if (targetBunker != null)
                    {
                        if(!m_isGoingToBunker)
                        {
                            m_isGoingToBunker = true;
                            Singleton<TextBalloonManager>.instance.CreateBalloon(CharacterManager.GetScript("CIVILIAN1_ARRIVED_BUNKER_"), cachedTransform, 1f, false);
                        }
                        MoveTo(targetBunker.cachedTransform.position);
                        // Within 1 world unit of the bunker centre the civilian is handed to the
                        // bunker. This runs on every frame while the stance stays.
                        if (Vector2.Distance(targetBunker.cachedTransform.position, cachedTransform.position) <= 1)
                        {
                            targetBunker.addCivilian(this);
                        }
                    }
                    else
                    {
                        _stance = STANCE.AROUND;
                    }
                    break;
                case STANCE.ESCAPE:
                    // The first escape frame gives one random push of 1 to 2 right and 0 to 1 up,
                    // and arms the escape timer as escape() does, so the exit below ends the stance
                    // instead of the push coming again every frame.
                    if (!m_isEscape)
                    {
                        m_isEscape = true;
                        m_escapeTimer = 5.0f;
                        MoveBy(new Vector2(Random.Range(1, 3), Random.Range(0, 2)));
                    }
                    // escape() or the branch above sets 5, so this check is met on that same
                    // frame, and the stance returns to AROUND with the flag and timer cleared.
                    if (m_escapeTimer >= 1)
                    {
                        _stance = STANCE.AROUND;
                        m_escapeTimer = 0;
                        m_isEscape = false;
                    }
                    break;
                case STANCE.ARRIVED_RESCUE_POINT:
                    if (m_linker != null)
                    {
                        ObjectPool.Recycle("@Linker", m_linker);
                        m_linker = null;
                    }

                    if (m_saveEffect != null)
                    {
                        ObjectPool.Recycle("@SaveEffect", m_saveEffect);
                        m_saveEffect = null;
                    }

                    // The gathering spot sits 1 unit below the escape point, shifted by the same
                    // random amount on both axes. With EscapePos (10,5) and randVal 0.2 it is
                    // (10.2, 4.2).
                    Vector3 targetRescuePos = Singleton<StageManager>.instance.CurrentStage.EscapePointInfo.EscapePos;
                    targetRescuePos.y -= 1;
                    if (randVal == 0)
                    {
                        randVal = Random.Range(-0.5f, 0.5f);
                    }
                    targetRescuePos.x += randVal;
                    targetRescuePos.y += randVal;
                    // A squared distance above 1 means more than 1 unit away; once inside, the
                    // civilian goes IDLE.
                    if (((Vector2)targetRescuePos - (Vector2)cachedTransform.position).sqrMagnitude > 1.0f)
                    {
                        MoveTo(targetRescuePos);
                    }
                    else if (_state != STATE.IDLE)
                    {
                        SetState(STATE.IDLE);
                    }
                    break;
                case STANCE.RIDE_VEHICLE:
                    switch (Singleton<StageManager>.instance.CurrentStageType)
                    {
                        case StageManager.StageType.NORMAL_RESCUE:
                            {
                                Vector2 vecTargetPos = TargetVehicle.cachedTransform.position;
                                Vector2 vecResult = vecTargetPos - (Vector2)cachedTransform.position;

                                // Collision is ignored while walking to the vehicle and turned
                                // back on at arrival.
                                _isIgnoreColision = true;

                                if (vecResult.sqrMagnitude > 1.0f)
                                {
                                    MoveTo(TargetVehicle.cachedTransform.position);
                                }
                                else
                                {
                                    // Within 1 unit the civilian leaves: LEAVE_STAGE stops further
                                    // stance work, the vehicle takes it and the manager drops it.
                                    _isIgnoreColision = false;
                                    _stance = STANCE.LEAVE_STAGE;
                                    TargetVehicle.TakeCivilian(this, Singleton<StageManager>.instance.CurrentStageType);
                                    Singleton<CharacterManager>.instance.RemoveCharacter(this);
                                }
                            }
                            break;
                        case StageManager.StageType.SITIN_RESCUE:
                            {
                                // Sit-in rescue boards at the vehicle's ladder instead of the
                                // vehicle centre.
                                Vector2 vecTargetPos = TargetVehicle.LadderTrans.position;
                                Vector2 vecInitPos = TargetVehicle.cachedTransform.position;
                                Vector2 vecResult = vecTargetPos - (Vector2)cachedTransform.position;

                                _isIgnoreColision = true;

                                if (vecResult.sqrMagnitude > 1.0f)
                                {
                                    MoveTo(vecTargetPos);
                                }
                                else
                                {
                                    _isIgnoreColision = false;
                                    _stance = STANCE.LEAVE_STAGE;
                                    TargetVehicle.TakeCivilian(this, Singleton<StageManager>.instance.CurrentStageType);
                                    Singleton<CharacterManager>.instance.RemoveCharacter(this);
                                }
                                
                            }
                            break;
                        // Scroll rescue stages do not move boarding civilians here.
                        case StageManager.StageType.SCROLL_RESCUE:
                            break;
                    }
                    break;
                // Leaving civilians do nothing more; removal has already been requested.
                case STANCE.LEAVE_STAGE:
                    break;
                case STANCE.TOUCH_RESCUE:
                    // Called every frame; OnPlayerTouch() guards its own one-time setup.
                    OnPlayerTouch();
                    break;
            }

            // Ends an escape after 5 scaled seconds and rolls a fresh random offset of length 0 to
            // 2, so the follower takes a new place behind the player.
            if (m_isEscape)
            {
                m_escapeTimer -= Time.deltaTime * GameManager.timeScale;
                if (m_escapeTimer <= 0)
                {
                    m_escapeTimer = 0;
                    m_isEscape = false;
                    float fRadian = UnityEngine.Random.Range(0f, 360f) * Mathf.Deg2Rad;
                    m_vecOffset = new Vector2(Mathf.Cos(fRadian), Mathf.Sin(fRadian)).normalized * Random.Range(0f, 2f);
                }
            }
        }
    }

    public override void OnRemove()
    {
        base.OnRemove();
        RemoveBroadcastListener(EVENT.COUGH, BroadcastEvent_COUGH);
        RemoveBroadcastListener(EVENT.ASSAULT, BroadcastEvent_ASSAULT);

        // Also removes the civilian from the player's followers, so the list holds no removed
        // civilian.
        Singleton<CharacterManager>.instance.Player.RemoveFollower(this);

        if (m_saveEffect != null)
        {
            ObjectPool.Recycle("@SaveEffect", m_saveEffect);
        }

        if(m_linker != null)
        {
            ObjectPool.Recycle("@Linker", m_linker);
            m_linker = null;
        }

        if(civilUI != null)
        {
            ObjectPool.Recycle("@CivilianUI", civilUI.gameObject);
            civilUI = null;
        }
    }

    /// <summary>
    /// 공격받음
    /// </summary>
    /// <param name="dec"></param>
    public override void DecHP(float dec, float sternTime = 0.3f)
    {
        base.DecHP(dec, sternTime);
        // The health UI is spawned from the pool on the first hit only, placed under the in-game
        // field and bound to this transform; later hits just refresh it.
        if (civilUI == null)
        {
            civilUI = ObjectPool.Spawn("@CivilianUI", Vector3.zero, Singleton<GameManager>.instance.ingameFieldTransform).GetComponent<CivilianUI>();
            civilUI.Init(this);
            civilUI.setTarget(cachedTransform);
        }
        civilUI.Reload();
    }

    /// <summary>
    /// 사망
    /// </summary>
    public override void Dead()
    {
        RemoveBroadcastListener(EVENT.COUGH, BroadcastEvent_COUGH);
        RemoveBroadcastListener(EVENT.ASSAULT, BroadcastEvent_ASSAULT);

        // Drops the civilian from the manager's civilian list before the rescue bookkeeping below.
        Singleton<CharacterManager>.instance.CivilList.Remove(this);

        switch (Singleton<StageManager>.instance.CurrentStageType)
        {
            case StageManager.StageType.NORMAL_RESCUE:
                Singleton<CharacterManager>.instance.Player.RemoveFollower(this);
                Singleton<StageManager>.instance.CurrentStage.EscapePointInfo.RemoveRescueCivil(this);
                break;
            case StageManager.StageType.SITIN_RESCUE:
                Singleton<StageManager>.instance.CurrentStage.EscapePointInfo.RemoveRescueCivil(this);
                // In sit-in rescue the stage is lost when the last civilian in the escape point's
                // rescue list dies.
                if (Singleton<StageManager>.instance.CurrentStage.EscapePointInfo.RescueList.Count <= 0)
                {
                    Singleton<GameManager>.instance.GameEnd(false);
                }
                break;
            case StageManager.StageType.SCROLL_RESCUE:
                break;
        }
        
        // DeadEffect() puts the zombie in place and removes this character before the death voice
        // plays.
        DeadEffect();

        if (characterAttr.isMale)
        {
            PlayAudio(AudioManager.CivilianVoice.MaleDead_1, true, 4);
        }
        else
        {
            PlayAudio(AudioManager.CivilianVoice.FemaleDead_1, true, 4);
        }
    }

    /// <summary>
    /// 죽음 이펙트
    /// </summary>
    protected override void DeadEffect()
    {
        // && binds before ||, so variation 8 gives a giant for either sex and variation 7 only for
        // males. CharacterCougher.Init() never rolls these two cases.
        if (characterAttr.isMale && characterAttr.variations == 7 || characterAttr.variations == 8)
        {
            // The zombie takes the civilian's facing and CharacterAttribute, so it looks like the
            // infected form of the same person.
            CharacterGiant zombie = Singleton<CharacterManager>.instance.CreateCharacter(TYPE.GIANT_ZOMBIE, cachedTransform.position) as CharacterGiant;
            zombie.SetLastDirection(lastMoveDirection);
            zombie.SetStyle(characterAttr);
        }
        else
        {
            var zombie = Singleton<CharacterManager>.instance.CreateCharacter(TYPE.NORMAL_ZOMBIE, cachedTransform.position) as CharacterCougher;
            zombie.SetLastDirection(lastMoveDirection);
            zombie.SetStyle(characterAttr);
        }

        if (m_linker != null)
        {
            ObjectPool.Recycle("@Linker", m_linker);
            m_linker = null;
        }

        if (civilUI != null)
        {
            ObjectPool.Recycle("@CivilianUI", civilUI.gameObject);
            civilUI = null;
        }

        // Each civilian death is counted through GameManager as a new cougher.
        Singleton<GameManager>.instance.InCougherCount();
        base.DeadEffect();
        Singleton<CharacterManager>.instance.RemoveCharacter(this);
    }

    /// <summary>
    /// 스타일 결정
    /// </summary>
    /// <param name="attr"></param>
    public override void SetStyle(CharacterAttribute attr)
    {
        base.SetStyle(attr);

        // The animation key is the sex prefix plus the variation number, for example "Female 4".
        spriteAnimation.curAnimationKind = characterAttr.isMale ? "Male " + characterAttr.variations : "Female " + characterAttr.variations;
        spriteAnimation.init();
    }
    #region Event

    /// <summary>
    /// 기침 브로드캐스트 이벤트
    /// </summary>
    /// <param name="args"></param>
    void BroadcastEvent_COUGH(object[] args)
    {
        Vector3 position = (Vector3)args[0];
        if (((Vector2)(cachedTransform.position - position)).sqrMagnitude > 5 * 5)
            return;
    }

    /// <summary>
    /// Flees a nearby assault. It looks for a point 4 units from the assault position, starting
    /// straight away from it, then turning by 5 degrees at a time to each side, and takes the first
    /// point whose path is not blocked by a wall.
    /// </summary>
    public void BroadcastEvent_ASSAULT(object[] args)
    {
        Vector2 myPosition = cachedTransform.position;
        Vector2 targetPosition = (Vector3)args[0];
        Vector2 vecDistance = myPosition - targetPosition;
        // Reacts only within 3 units, comparing squared distances (9).
        if (vecDistance.sqrMagnitude < 3 * 3)
        {
            // The fleeing step uses double speed.
            _moveSpeed = MoveSpeed * 2;
            Vector2 vecTargetPos = Vector2.zero;
            // Angle from the assault position toward this civilian, so i = 0 tries the point
            // straight away from it.
            float fGoalAngle = Mathf.Atan2(vecDistance.y, vecDistance.x);

            // Tries +i then -i for i = 0, 5, …, 175. If every path hits a wall, the last try, at
            // -175 degrees, is used.
            for (int i = 0; i < 180; i += 5)
            {
                Vector2 vecAngle = new Vector2(Mathf.Cos(fGoalAngle + (i * Mathf.Deg2Rad)), Mathf.Sin(fGoalAngle + (i * Mathf.Deg2Rad)));
                // Kept relative to this civilian, so it is both the ray direction and the step for
                // MoveBy. With the threat at (0,0) and the civilian at (2,0), the first try is
                // (4,0) and the step is (2,0).
                vecTargetPos = targetPosition + vecAngle * 4 - myPosition;

                RaycastHit2D hit2d = Physics2D.Raycast(myPosition, vecTargetPos, Mathf.Sqrt(vecTargetPos.sqrMagnitude), 1 << LayerMask.NameToLayer("Wall"));
                if (!hit2d)
                {
                    break;
                }

                vecAngle = new Vector2(Mathf.Cos(fGoalAngle - (i * Mathf.Deg2Rad)), Mathf.Sin(fGoalAngle - (i * Mathf.Deg2Rad)));
                vecTargetPos = targetPosition + vecAngle * 4 - myPosition;

                hit2d = Physics2D.Raycast(myPosition, vecTargetPos, Mathf.Sqrt(vecTargetPos.sqrMagnitude), 1 << LayerMask.NameToLayer("Wall"));
                if (!hit2d)
                {
                    break;
                }
            }
            
            MoveBy(vecTargetPos);
            // Zeroing the wander timer lets the idle logic take over as soon as the flee step
            // ends.
            timer = 0;

            Singleton<TextBalloonManager>.instance.CreateBalloon(CharacterManager.GetScript("CIVILIAN1_ASSAULT"), cachedTransform, 1f, false);
        }
    }

    #endregion Event

    /// <summary>
    /// Searches again only when the current target is lost or dead, looking for the nearest player
    /// within 40 units.
    /// </summary>
    void findTarget()
    {
        if (TargetTrans == null || targetCharacter == null || targetCharacter.isDead())
        {
            targetCharacter = Singleton<CharacterManager>.instance.GetCharacterNearest(TYPE.PLAYER, cachedTransform.position, 40f);
            if (targetCharacter != null)
            {
                TargetTrans = targetCharacter.cachedTransform;
            }
        }
    }


    /// <summary>
    /// Steers a follower away from a threat. The point opposite the threat is mirrored through the
    /// civilian, and the follow direction becomes the unit vector from the player to that point.
    /// </summary>
    void escape(Vector2 position)
    {
        if (_stance == STANCE.FOLLOW)
        {
            if (TargetTrans != null)
            {
                if (targetCharacter != null)
                {
                    // Example: civilian at (1,0) and threat at (0,0) give the mirrored point
                    // (2,0). With the player at (0,0), the direction is (1,0).
                    Vector2 vecTargetPos = (Vector2)cachedTransform.position - position;
                    Vector2 vecResultPos = (Vector2)cachedTransform.position + vecTargetPos;

                    vecTargetPos = vecResultPos - (Vector2)TargetTrans.position;
                    m_vecDirection = vecTargetPos.normalized;
                    // m_fOffsetAngle % 30 keeps the sign in C#: -100 gives -10, so the offset
                    // turns 10 degrees clockwise.
                    float fRadian = Mathf.Atan2(vecTargetPos.y, vecTargetPos.x) + (m_fOffsetAngle % 30) * Mathf.Deg2Rad;
                    // The offset length is |m_fOffsetAngle| / 90, from 0 to 2; -100 gives about
                    // 1.11.
                    m_vecOffset = new Vector2(Mathf.Cos(fRadian), Mathf.Sin(fRadian)).normalized * (Mathf.Abs(m_fOffsetAngle) / 90);

                    m_isEscape = true;
                }
            }

            // The 5 second countdown is set for any follower, even without a target.
            m_escapeTimer = 5.0f;
        }
    }

    /// <summary>
    /// Runs every frame for a touched civilian: a one-time save effect bounce, then a walk to 1
    /// unit past the left edge of the view, then removal once it is past that edge.
    /// </summary>
    void OnPlayerTouch()
    {
        // World point at the left middle of the view, taken again on each call; the tween callback
        // keeps the value from its first call.
        Vector2 vecWorldLB = Camera.main.ViewportToWorldPoint(new Vector3(0, 0.5f));

        // The effect field stays set after the tween recycles it, so this setup runs once.
        if (m_saveEffect == null)
        {
            m_saveEffect = ObjectPool.Spawn("@SaveEffect", new Vector3(0, 1.4f, 0), cachedTransform);
            // The effect rises to local y 2 over 0.3 s and comes back (2 yoyo loops, 0.6 s in
            // all); only then does the civilian drop collision and start walking.
            m_saveEffect.transform.DOLocalMoveY(2.0f, 0.3f).SetLoops(2, LoopType.Yoyo).OnComplete(() => {
                _isIgnoreColision = true; Vector2 targetPos = cachedTransform.position; targetPos.x = vecWorldLB.x - 1;
                MoveTo(targetPos);
                ObjectPool.Recycle("@SaveEffect", m_saveEffect);
            });
        }

        // Once past the left edge the civilian is removed and its stance stops further calls.
        if (cachedTransform.position.x < vecWorldLB.x)
        {
            m_saveEffect = null;
            _stance = STANCE.LEAVE_STAGE;
            Singleton<CharacterManager>.instance.RemoveCharacter(this);
        }
        else if (_isIgnoreColision)
        {
            // The walk target is issued again each frame from the current edge, so it follows
            // camera movement.
            Vector2 targetPos = cachedTransform.position; targetPos.x = vecWorldLB.x - 1;
            MoveTo(targetPos);
        }
    }

    protected override void Update()
    {
        base.Update();

        // Keeps the linker as a line from the civilian to its target: placed at the civilian,
        // turned toward the target, and stretched along local x to the distance.
        if (m_linker != null && TargetTrans != null)
        {
            m_linker.transform.position = cachedTransform.position;
            Vector2 toTarget = TargetTrans.position - m_linker.transform.position;

            float angle = Mathf.Atan2(toTarget.y, toTarget.x) * Mathf.Rad2Deg;
            m_linker.transform.localRotation = Quaternion.Euler(Vector3.forward * angle);
            float distance = Vector2.Distance(m_linker.transform.position, TargetTrans.position);

            // x scale is the distance and y is a fixed 0.05 thickness; a target 3 units away gives
            // (3, 0.05, 0).
            m_linker.transform.localScale = new Vector3(distance, 0.05f, 0);
        }
    }
}
