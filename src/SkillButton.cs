/*
 * Drives one HUD skill slot. OnEnable reads the slot's skill index from the comma list stored
 * under Skill_Slot, loads that skill, its data and icon, and resets the cooldown. Pointer down
 * marks the press and pointer up calls useSkill. A cast needs an assigned skill, a finished
 * cooldown and an idle or moving player; it then starts coolTimeTimer, which counts down and
 * re-arms the slot. For Charge, pointer down locks movement and starts the player's AttackReady,
 * and pointer up unlocks movement. Leaving the button drops a charging player back to IDLE without
 * casting.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
/// <summary>
/// Cooldown button for one skill slot. A press fires the skill on release. Charge is charged
/// while the button is held.
/// </summary>
public class SkillButton : ObjectBase, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    /// <summary>
    /// Position in the comma list saved under Skill_Slot: slot 1 of "3,5,0" reads skill 5.
    /// </summary>
    public int slotIndex = 0;
    public int cachedSkillIndex;
    private Skill m_cachedSkill;

    public Image cooltimeImage;
    public Image skillIcon;

    public Sprite emptySprite;

    public GameObject coolTimeObject;

    public Text coolTimeCountText;
    public float maxCoolTime;
    public float curCoolTime;

    private CharacterPlayer m_cachedPlayer;
    /// <summary>
    /// False from a cast until coolTimeTimer finishes.
    /// </summary>
    private bool m_isCanUseSkill = false;
    private StatManager.ActiveSkillData m_cachedActiveSkillData;

    private Button m_cachedButton;

    /// <summary>
    /// Set on pointer down and cleared on release or exit, so a press dragged off the button never
    /// casts.
    /// </summary>
    private bool m_isDowned = false;

    void Awake()
    {
        m_cachedButton = GetComponent<Button>();
        m_cachedPlayer = Singleton<CharacterManager>.instance.Player;
    }

    void OnEnable()
    {
        m_isCanUseSkill = true;

        // Stopping coroutines here cancels any cooldown still counting, so a re-enabled slot is
        // ready at once.
        StopAllCoroutines();

        cooltimeImage.fillAmount = 0;
        coolTimeObject.SetActive(false);

        // With no saved value the default "0,0,0" leaves every slot at index 0, which means empty.
        cachedSkillIndex = int.Parse(NSPlayerPrefs.GetString("Skill_Slot", "0,0,0").Split(',')[slotIndex]);

        if (cachedSkillIndex != 0)
        {
            this.m_cachedSkill = SkillManager.GetSkill(cachedSkillIndex);
            this.m_cachedActiveSkillData = (StatManager.ActiveSkillData)Singleton<StatManager>.instance.getValue((StatManager.SkillName)cachedSkillIndex);

            skillIcon.sprite = Singleton<StatManager>.instance.getSkillData(cachedSkillIndex).sprite;
            m_cachedButton.enabled = true;

        }
        else
        {
            skillIcon.sprite = emptySprite;
            m_cachedButton.enabled = false;
        }

        this.maxCoolTime = this.m_cachedActiveSkillData.coolTime;
        this.curCoolTime = 0;
    }


    public void useSkill()
    {
        if (m_isDowned)
        {
            if (cachedSkillIndex != 0 && m_isCanUseSkill)
            {
                // Charge can also fire from ATTACKREADY, the state its charge puts the player
                // in.
                if (m_cachedPlayer.GetState() == Character.STATE.IDLE || m_cachedPlayer.GetState() == Character.STATE.MOVE || (cachedSkillIndex == (int)StatManager.SkillName.Charge && m_cachedPlayer.GetState() == Character.STATE.ATTACKREADY))
                {
                    coolTimeObject.SetActive(true);
                    m_isCanUseSkill = false;
                    m_cachedPlayer.CastSkill(this.m_cachedSkill);
                    // Started by name, so it can also be stopped by name.
                    StartCoroutine("coolTimeTimer");
                }
            }
            m_isDowned = false;
        }
    }

    IEnumerator coolTimeTimer()
    {
        curCoolTime = maxCoolTime;

        while (true)
        {
            if (!GameManager.isPause)
            {
                // Counts with Time.deltaTime alone, not GameManager.timeScale, so skill slow-downs
                // don't stretch cooldowns; only GameManager.isPause halts the count.
                curCoolTime -= Time.deltaTime;
                this.cooltimeImage.fillAmount = curCoolTime / maxCoolTime;
                // f0 rounds, so 2.6 seconds left shows as 3.
                this.coolTimeCountText.text = curCoolTime.ToString("f0");

                if (curCoolTime <= 0)
                {
                    this.coolTimeObject.SetActive(false);

                    curCoolTime = 0;
                    this.cooltimeImage.fillAmount = 0;
                    this.m_isCanUseSkill = true;
                    break;
                }
            }
            yield return (null);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (cachedSkillIndex == (int)StatManager.SkillName.Charge)
        {
            // The player cannot move while Charge is held.
            Singleton<CharacterManager>.instance.Player.canMove = false;
        }
        if (m_isCanUseSkill)
        {
            if (cachedSkillIndex == (int)StatManager.SkillName.Charge)
            {
                // The charge pose starts only from IDLE or MOVE, and only when the slot is off
                // cooldown.
                if (m_cachedPlayer.GetState() == Character.STATE.IDLE || m_cachedPlayer.GetState() == Character.STATE.MOVE)
                {
                    Singleton<CharacterManager>.instance.Player.StartCoroutine("AttackReady");
                }
            }
        }

        this.m_isDowned = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (cachedSkillIndex == (int)StatManager.SkillName.Charge)
        {
            Singleton<CharacterManager>.instance.Player.canMove = true;
        }
        StopCoroutine("ChargeTimer");
        useSkill();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        this.m_isDowned = false;

        StopCoroutine("ChargeTimer");

        // Cancels a held Charge: m_isDowned is already false, so the later pointer up won't cast,
        // and the player leaves ATTACKREADY.
        if (cachedSkillIndex == (int)StatManager.SkillName.Charge && m_cachedPlayer.GetState() == Character.STATE.ATTACKREADY)
        {
            m_cachedPlayer._state = Character.STATE.IDLE;
        }
    }

    /// <summary>
    /// Counts a hold time in game time, then releases the button as if the pointer were lifted.
    /// </summary>
    IEnumerator ChargeTimer(float timer)
    {
        while (timer >= 0)
        {
            yield return null;
            timer -= Time.deltaTime * GameManager.timeScale;
        }
        // OnPointerUp never reads its event argument, so null is passed.
        OnPointerUp(null);
    }
}
