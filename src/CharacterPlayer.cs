/*
 * Controls the player unit. Each frame it reads the joystick to move within the camera bounds, and
 * it turns attack input into either an item pickup or a melee skill. Init derives speed and damage
 * from StatManager values, spawns or reuses a pooled PlayerUI, and sets follow mode by stage type.
 * In scroll rescue stages, AI scans nearby colliders for equippable items, and Attack then picks
 * one into the first free slot via emptySlotIdx. The AttackReady and BeatDelay coroutines track
 * charge time and a combo counter that unlocks a stronger punch.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 플레이어 유닛의 동작을 정의합니다.
/// </summary>
public class CharacterPlayer : Character
{
    public JoyStickController controller;
    public ParticleSystem KiEffect;
    public ParticleSystem WarpEffect;
    /// <summary>
    /// Seconds spent charging in AttackReady, capped at 1.5.
    /// </summary>
    public float kiTimer;
    /// <summary>
    /// Scaled time since BeatDelay started. It must stay under 0.1 for a hit to count toward the
    /// combo.
    /// </summary>
    private float beatTimer;
    private float m_attackDelay;
    private float m_statSpeed;
    /// <summary>
    /// Set by BeatDelay when the combo reaches its limit. While it is true, Attack casts
    /// SkillMegaFist instead of the normal attack.
    /// </summary>
    private bool m_falcon;
    public bool canMove = true;
    private PlayerUI playerUI;
    /// <summary>
    /// One SkillAttack instance is reused for every normal attack, while the mega fist is created
    /// fresh each time.
    /// </summary>
    private Skill m_SkillAttack = new SkillAttack();
    public bool IsFollowOn;
    public List<CharacterCivilian> FollowerList = new List<CharacterCivilian>();
    /// <summary>
    /// True while AI has found an equippable item in reach. Together with targetObject, it diverts
    /// Attack to picking the item up.
    /// </summary>
    private bool OnItem;
    private InteractionObject targetObject;

    /// <summary>
    /// Index of the free item slot that Attack chooses for PickItem. A value of -1 means no slot is
    /// chosen.
    /// </summary>
    private int emptySlotIdx = -1;

    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// 캐릭터를 초기화합니다.
    /// </summary>
    public override void Init()
    {
        _team = TEAM.ALLY;
        _type = TYPE.PLAYER;

        cachedGameObject.SetActive(true);
        Singleton<CharacterManager>.instance.AddCharacter(this);

        // An Evasion value of 3 gives a speed of 8. Strike adds to a base damage of 25.
        m_statSpeed = (float)Singleton<StatManager>.instance.getValue(StatManager.SkillName.Evasion) + 5.0f;
        fixedDamage = (float)Singleton<StatManager>.instance.getValue(StatManager.SkillName.Strike) + 25.0f;
        canMove = true;

        MaxHP = 500;
        // MaxHP is set before base.Init and MoveSpeed after it, so the stat speed replaces
        // whatever base.Init leaves.
        base.Init();

        MoveSpeed = m_statSpeed;

        // The pooled UI is spawned once and reused on later Init calls until OnRemove recycles it.
        if (playerUI == null)
        {
            playerUI = ObjectPool.Spawn("@PlayerUI", Vector3.zero, Singleton<GameManager>.instance.ingameFieldTransform).GetComponent<PlayerUI>();
        }

        playerUI.Init(this);

        playerUI.setTarget(cachedTransform);
        playerUI.Reload();

        // Normal rescue starts with followers enabled. The other two types start without them, and
        // scroll rescue also clears the item flag.
        switch (Singleton<StageManager>.instance.CurrentStage.SheetData.Type)
        {
            case StageManager.StageType.NORMAL_RESCUE:
                SetFollowState(true);
                break;
            case StageManager.StageType.SITIN_RESCUE:
                SetFollowState(false);
                break;
            case StageManager.StageType.SCROLL_RESCUE:
                SetFollowState(false);
                OnItem = false;
                break;
        }
    }

    /// <summary>
    /// 주변에 주울 수 있는 아이템이 있는지 검사합니다.
    /// </summary>
    protected override void AI()
    {
        switch (Singleton<StageManager>.instance.CurrentStageType)
        {
            case StageManager.StageType.NORMAL_RESCUE:
                break;
            case StageManager.StageType.SITIN_RESCUE:
                break;
            case StageManager.StageType.SCROLL_RESCUE:
                {
                    // Looks for colliders in a 2 by 2 area around the player on each tick.
                    List<IQuadTreeObject> tmpList = Singleton<CollisionManager>.instance.GetCollisionList(cachedTransform.position, Vector2.one * 2.0f, false);
                    if (tmpList != null)
                    {
                        // State is reset first so the button reverts to attack when no item
                        // remains. The first EQUIP object found wins and ends the loop.
                        OnItem = false;
                        targetObject = null;
                        Singleton<GameManager>.instance.WindowInGame.SetAttackButtonImage(UIWindowGame.AttackButtonType.ATTACK);
                        for (int i = 0; i < tmpList.Count; ++i)
                        {
                            if (tmpList[i] is InteractionObject)
                            {
                                if (((InteractionObject)tmpList[i]).InterType == InteractionObject.InteractionType.EQUIP)
                                {
                                    OnItem = true;
                                    targetObject = (InteractionObject)tmpList[i];
                                    Singleton<GameManager>.instance.WindowInGame.SetAttackButtonImage(UIWindowGame.AttackButtonType.ONITEM);
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        OnItem = false;
                        targetObject = null;
                        Singleton<GameManager>.instance.WindowInGame.SetAttackButtonImage(UIWindowGame.AttackButtonType.ATTACK);
                    }
                    break;
                }
        }
        // The base AI runs after the item scan for every stage type.
        base.AI();
    }

    /// <summary>
    ///  데미지를 입었을때에 체력을 다는 함수입니다. 
    /// </summary>
    public override void DecHP(float dec, float sternTime = 0.3f)
    {
        // The damage animation starts before HP is reduced, and the UI is refreshed afterwards so
        // it shows the new HP.
        PlayAnimation("Damage", false, 0.1f);

        base.DecHP(dec, sternTime);

        if (playerUI != null)
        {
            playerUI.Reload();
        }
    }

    public void PickItem(InteractionObject obj)
    {
        // Expects emptySlotIdx to hold the slot that Attack found. The index is reset to -1 once
        // the item is placed.
        targetObject = null;
        UIButtonItem[] itemButtons = Singleton<GameManager>.instance.WindowInGame.ItemButtons;
        itemButtons[emptySlotIdx].SetItem(obj);
        emptySlotIdx = -1;
        Singleton<GameManager>.instance.WindowInGame.SetAttackButtonImage(UIWindowGame.AttackButtonType.ATTACK);
    }

    /// <summary>
    /// 캐릭터가 지정한 방향으로 공격합니다.
    /// </summary>
    public void Attack()
    {
        if (OnItem == true && targetObject != null)
        {
            UIButtonItem[] itemButtons = Singleton<GameManager>.instance.WindowInGame.ItemButtons;
            // Finds the first slot with no item. Each filled slot resets the index, so it ends as
            // -1 only when every slot is full.
            for (int i = 0; i < itemButtons.Length; ++i)
            {
                if (itemButtons[i].PickItem == null)
                {
                    emptySlotIdx = i;
                    break;
                }
                else
                {
                    emptySlotIdx = -1;
                }
            }

            // With a free slot, the item's Interact runs. With none, the item is moved onto the
            // player and bounces once with a 0.5 jump over 0.3 seconds. Either way the call
            // returns without attacking.
            if (emptySlotIdx > -1)
            {
                targetObject.Interact();
                OnItem = false;
            }
            else
            {
                targetObject.transform.position = cachedTransform.position;
                targetObject.transform.DOKill(false);
                targetObject.transform.DOLocalJump(targetObject.transform.localPosition, 0.5f, 1, 0.3f, false);
            }
            return;
        }

        // Attacks start only from ATTACKREADY, IDLE or MOVE.
        if ((GetState() == STATE.ATTACKREADY) || (GetState() == STATE.IDLE) || (GetState() == STATE.MOVE))
        {
            if (GetState() != STATE.ATTACK)
            {
                spriteAnimation.forceStopAnimation(false);
                KiEffect.Stop();

                Vector3 scale = spriteAnimation.transform.localScale;
                // Facing follows the sign of the joystick's x value by flipping the sprite's x
                // scale. A zero x keeps the current facing.
                if (controller.GetAnalog().x < 0)
                {
                    scale.x = -Mathf.Abs(scale.x);
                    spriteAnimation.transform.localScale = scale;
                    _direction = -1;
                }
                else if (controller.GetAnalog().x > 0)
                {
                    scale.x = Mathf.Abs(scale.x);
                    spriteAnimation.transform.localScale = scale;
                    _direction = 1;
                }

                // The falcon flag from BeatDelay upgrades this swing to the mega fist.
                if (m_falcon == true)
                {
                    CastSkill(new SkillMegaFist());
                }
                else
                {
                    CastSkill(m_SkillAttack);
                }
            }
        }
    }

    /// <summary>
    /// 제거합니다.
    /// </summary>
    public override void OnRemove()
    {
        if (playerUI != null)
        {
            // The UI goes back to the pool, so the next Init spawns one again.
            ObjectPool.Recycle("@PlayerUI", playerUI.gameObject);
            playerUI = null;
        }

        FollowerList.Clear();
        base.OnRemove();
    }

    protected override void DeadEffect()
    {
        base.DeadEffect();
        FollowerList.Clear();
        // Followers are cleared first, then the player's death calls GameEnd with false.
        Singleton<GameManager>.instance.GameEnd(false);
    }

    protected override void Update()
    {
        base.Update();
        // Movement and the keyboard attack are read only while the player is not attacking.
        if (GetState() != STATE.ATTACK)
        {
            Vector2 inputState = controller.GetAnalog();

            // With the camera fixed, input is dropped if the next step would leave the view on
            // either side. With the camera following, only the left edge blocks, so a player at
            // the left edge pushing left gets zero input.
            if (!Singleton<CameraFollow>.instance.FollowEnable)
            {
                Vector2 pos = (Vector2)cachedTransform.position + inputState;
                Vector2 topRightPos = Camera.main.ViewportToWorldPoint(Vector2.one);
                Vector2 bottomLeftPos = Camera.main.ViewportToWorldPoint(Vector2.zero);
                if (pos.x > topRightPos.x || pos.x < bottomLeftPos.x)
                {
                    inputState = Vector2.zero;
                }
            }

            if (Singleton<CameraFollow>.instance.FollowEnable)
            {
                Vector2 pos = (Vector2)cachedTransform.position + inputState;
                Vector2 bottomLeftPos = Camera.main.ViewportToWorldPoint(Vector2.zero);
                if (pos.x < bottomLeftPos.x)
                {
                    inputState = Vector2.zero;
                }
            }

            // Input under 0.1 in magnitude (0.01 squared) counts as released, and a moving player
            // then stops at its current position.
            if (inputState.sqrMagnitude > 0.01f)
            {
                if (canMove == true)
                {
                    // The destination is one input vector scaled by MoveSpeed ahead, and it is
                    // refreshed each frame.
                    MoveTo((Vector2)cachedTransform.position + inputState * MoveSpeed);
                }
            }
            else if (GetState() == STATE.MOVE)
            {
                SetDestPosition(cachedTransform.position);
            }

            // Releasing the A key triggers the same Attack as the button.
            if (Input.GetKeyUp(KeyCode.A))
            {
                Attack();
            }
        }

        switch (Singleton<StageManager>.instance.CurrentStageType)
        {
            case StageManager.StageType.NORMAL_RESCUE:
                break;
            case StageManager.StageType.SITIN_RESCUE:
                {
                    // In sit-in stages the fog receives the player's viewport position each frame.
                    FogCamera fog = Singleton<CameraFollow>.instance.Fog;
                    Vector2 playerPos = Singleton<CameraFollow>.instance.targetCamera.WorldToViewportPoint(cachedTransform.position);
                    fog.SetCharacterPos(playerPos);
                    break;
                }
            case StageManager.StageType.SCROLL_RESCUE:
                break;
        }
    }

    protected override void LateUpdate()
    {
        base.LateUpdate();
        // Runs after all Updates, so the overlap test uses this frame's render bounds and height.
        StageObject.CheckOverlap(spriteAnimation.targetRenderer.bounds, cachedTransform.position.y);
    }

    IEnumerator AttackReady()
    {
        SetState(STATE.ATTACKREADY);
        kiTimer = 0.0f;
        // Charging only happens when Charge has been learned; kiTimer is capped at 1.5 seconds.
        if (Singleton<StatManager>.instance.getSkillLevel((int)StatManager.SkillName.Charge) > 0.0f)
        {
            if (GetState() == STATE.ATTACKREADY)
            {
                KiEffect.startColor = Color.white;
                KiEffect.Play();
                PlayAnimation("Charge", false, 0.1f);
            }
            // Loops until something else moves the state out of ATTACKREADY, then stops the
            // effect.
            while (GetState() == STATE.ATTACKREADY)
            {
                yield return null;
                kiTimer += Time.deltaTime * GameManager.timeScale;
                kiTimer = Mathf.Min(kiTimer, 1.5f);
            }
            KiEffect.Stop();
        }
    }

    /// <summary>
    /// 공격 연타시 유연한 베기 획득을 위한 시간 지연.
    /// </summary>
    IEnumerator BeatDelay()
    {
        // beat is the combo length taken from the BeatDown value, truncated to an int.
        int beat = (int)(float)Singleton<StatManager>.instance.getValue(StatManager.SkillName.BeatDown);

        // Waits until 0.1 seconds of scaled time have passed or the player re-enters ATTACKREADY,
        // whichever comes first.
        while ((beatTimer < 0.1f) && (GetState() != STATE.ATTACKREADY))
        {
            beatTimer += Time.deltaTime * GameManager.timeScale;
            yield return null;
        }

        // A quick follow-up raises beatCount until it reaches beat. One more quick hit then sets
        // m_falcon, unless the FalconPunch value is exactly 100. A slow hit, or a quick hit while
        // falcon is already set, resets to beat 1. With beat 3 the sequence is 1, 2, 3, falcon,
        // then reset.
        if ((beatTimer < 0.1f) && (GetState() == STATE.ATTACKREADY) &&
            (beatCount < beat))
        {
            beatCount++;
        }
        else if ((beatTimer < 0.1f) && (GetState() == STATE.ATTACKREADY) &&
            (beatCount == beat) && (m_falcon == false) && ((float)Singleton<StatManager>.instance.getValue(StatManager.SkillName.FalconPunch) != 100f))
        {
            m_falcon = true;
        }
        else
        {
            m_falcon = false;
            beatCount = 1;
        }
        // Timers are cleared so the next BeatDelay starts from zero.
        m_attackDelay = 0.0f;
        beatTimer = 0.0f;
    }

    /// <summary>
    /// 따라오는 생존자가 있는지 여부를 설정합니다.
    /// </summary>
    public void SetFollowState(bool isOn)
    {
        IsFollowOn = isOn;

        if (playerUI != null)
        {
            playerUI.FollowOnImage.gameObject.SetActive(isOn);
        }

        // Turning follow off releases every follower to the AROUND stance and empties the list.
        if (!isOn)
        {
            for (int i = 0; i < FollowerList.Count; ++i)
            {
                FollowerList[i]._stance = CharacterCivilian.STANCE.AROUND;
            }
            FollowerList.Clear();
        }
    }

    public void RemoveFollower(CharacterCivilian follower)
    {
        // Removing a follower that is not in the list does nothing.
        if (FollowerList.Contains(follower))
        {
            FollowerList.Remove(follower);
        }
    }
}
