/*
 * Draws one skill row of the upgrade list and handles its upgrade and equip buttons. OnDraw turns
 * the row index into a fixed skill id from the saved hero style. SetData fills the icon, localized
 * texts, saved level, price and button states from StatManager and NSPlayerPrefs. OnClickUpgrade
 * spends gold, raises the saved level by one and redraws the row. While enabled, the cell listens
 * for language changes and redraws itself with the same id.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollSkillCell : ScrollCell
{
    public Image imageIcon;
    public Text textSkillName;
    public Text textSkillDescription;
    public Text textSkillEffect;
    public Text textLevel;
    public GameObject lockIcon;
    public Image buttonImage;
    public Sprite[] buttonSprites;
    public Text textLevelUp;
    public Text textPrice;
    public GameObject upgradeObj;
    public Shadow shadow;
    public Button equipButton;
    public Text	 equipText;
	public Sprite[] equipSprites;
	public GameObject equipButtonGameObject;
    public GameObject lockObj;

    /// <summary>
    /// Taken from buttonImage in OnEnable; SetData enables or disables it, so SetData depends on
    /// OnEnable having run.
    /// </summary>
    Button m_upgradeButton;

    float m_unlockLevel;
    bool isActive = false;
    /// <summary>
    /// Fixed skill id of the row, shaped as (style + 1) * 100 + row; it keys the saved level and is
    /// cast to StatManager.SkillName.
    /// </summary>
    int m_fixedIdx;
    StatManager.SkillData skilldata;

    void OnEnable()
	{
		// Subscribing here and removing in OnDisable keeps the static event from redrawing, or
		// holding on to, cells that are disabled.
		UII18NLabel.OnNotifyLanguageChanged += OnNotifyLanguageChanged;
        m_upgradeButton = buttonImage.GetComponent<Button>();
    }

    void OnDisable()
	{
		UII18NLabel.OnNotifyLanguageChanged -= OnNotifyLanguageChanged;
	}

    void Awake()
    {
        // Each of the three labels is registered with TextManager once, when the cell wakes.
        Singleton<TextManager>.instance.addTextData(textSkillName);
        Singleton<TextManager>.instance.addTextData(textSkillDescription);
        Singleton<TextManager>.instance.addTextData(textSkillEffect);
    }

    public override void OnDraw(int idx)
    {
        base.OnDraw(idx);
        // Style 1 and row 3 give (1 + 1) * 100 + 3 = 203.
        SetData((NSPlayerPrefs.GetInt("PlayerSelectedStyle", 0) + 1) * 100 + idx);
    }

    public void SetData(int fixedIdx)
    {
        m_fixedIdx = fixedIdx;
        skilldata = Singleton<StatManager>.instance.getSkillData(m_fixedIdx);

        imageIcon.sprite = skilldata.sprite;
		textSkillName.text = I18NTexts.Get(skilldata.name);
		// Recomputes the label's preferred width for the new text so the layout can size it.
		textSkillName.CalculateLayoutInputHorizontal();
		textSkillDescription.text = I18NTexts.Get(skilldata.description);

		// The equip button is shown only for skills flagged active.
		equipButtonGameObject.gameObject.SetActive(skilldata.active);

        // Read once here; the equip button state at the end uses this value, not the one written
        // below.
        var skillLevel = NSPlayerPrefs.GetInt("PlayerSkillLevel" + m_fixedIdx, 0);
        // A skill is unlocked when the hero level reaches its lockLevel; otherwise the row is
        // drawn locked with upgrading disabled.
        if (Singleton<LevelManager>.instance.getHeroLevel() >= skilldata.lockLevel)
        {
            m_upgradeButton.enabled = true;
            if (skillLevel == 0)
            {
                NSPlayerPrefs.SetInt("PlayerSkillLevel" + m_fixedIdx, 0);
            }

			textSkillEffect.color = Color.yellow;
			lockIcon.SetActive(false);
			upgradeObj.SetActive(true);
            lockObj.SetActive(false);
            textSkillEffect.text = returnExplaination(skilldata.effect);

            textLevel.gameObject.SetActive(true);
            textLevel.text = "LV."+NSPlayerPrefs.GetInt("PlayerSkillLevel" + m_fixedIdx, 0);
            // Price of the next single level; the code treats -5 as the marker that the skill is
            // already at its last level.
            var price = Singleton<StatManager>.instance.getUpgradePrice((StatManager.SkillName)m_fixedIdx, 1);

            if (price != -5)
                textPrice.text = price.ToString();
            else
                textPrice.text = "MAX LEVEL";

            // Button sprite index 0 means affordable, 1 means short of gold or at the last level,
            // and 2 means locked.
            if (price != -5 && Singleton<GameManager>.instance.Gold >= price)
			{
				buttonImage.sprite = buttonSprites[0];
				textLevelUp.color = new Color(0.7294f,0.2705f,0.2313f);
				textPrice.color = Color.white;
				shadow.enabled = false;
			}
			else
			{
				buttonImage.sprite = buttonSprites[1];
				textLevelUp.color = new Color(0.6235f,0.4313f,0.5882f);
				textPrice.color = new Color(0.4941f, 0.3176f, 0.4627f);
				shadow.enabled = true;
			}
        }
        else
        {
            m_upgradeButton.enabled = false;
            buttonImage.sprite = buttonSprites[2];
			lockIcon.SetActive(true);
			upgradeObj.SetActive(false);
            lockObj.SetActive(true);
			textLevel.gameObject.SetActive(false);
			textSkillEffect.color = Color.red;
			// NEED_LEVEL is a format string whose first placeholder receives the required hero
			// level.
			textSkillEffect.text = string.Format(I18NTexts.Get("NEED_LEVEL"), skilldata.lockLevel);
		}

        // Equipping is allowed only when the saved level is nonzero, whether or not the row is
        // locked.
        if (skillLevel != 0)
        {
            equipButton.enabled = true;
            equipButton.image.sprite = equipSprites[0];
            equipText.color = Color.white;
        }
        else
        {
            equipButton.enabled = false;
            equipButton.image.sprite = equipSprites[1];
            equipText.color = Color.gray;
        }
    }

    /// <summary>
    /// Builds the effect text by formatting the localized template with values from
    /// StatManager.getValue. Most passive skills pass one float. Active skills read an
    /// ActiveSkillData and pass one or two skill values plus the cooldown, so each template's
    /// placeholders must match the argument count of its case. GoBunker and any type without a case
    /// yield an empty string.
    /// </summary>
    string returnExplaination(string i18nExplaination)
    {
        string explanation = string.Empty;

        // The switch compares the enum with the fixed id itself, so each case's enum value has to
        // equal a (style + 1) * 100 + row id.
        var skillTypeLocal = (StatManager.SkillName)m_fixedIdx;


        switch (skillTypeLocal)
        {

            case StatManager.SkillName.Strike:
                explanation = string.Format(I18NTexts.Get(i18nExplaination), (float)Singleton<StatManager>.instance.getValue(skillTypeLocal));
                break;

            case StatManager.SkillName.HundredPalms:
                explanation = string.Format(I18NTexts.Get(i18nExplaination), (float)Singleton<StatManager>.instance.getValue(skillTypeLocal));
                break;

            case StatManager.SkillName.Charge:
                // This case and the other ActiveSkillData cases rely on getValue yielding an
                // ActiveSkillData for that skill.
                StatManager.ActiveSkillData temp = (StatManager.ActiveSkillData)Singleton<StatManager>.instance.getValue(skillTypeLocal);
                explanation = string.Format(I18NTexts.Get(i18nExplaination), temp.skillValue1, temp.coolTime);
                break;

            case StatManager.SkillName.Evasion:
                explanation = string.Format(I18NTexts.Get(i18nExplaination), (float)Singleton<StatManager>.instance.getValue(skillTypeLocal));
                break;

            case StatManager.SkillName.Thor:
                temp = (StatManager.ActiveSkillData)Singleton<StatManager>.instance.getValue(skillTypeLocal);
                explanation = string.Format(I18NTexts.Get(i18nExplaination), temp.skillValue1, temp.skillValue2, temp.coolTime);
                break;

            case StatManager.SkillName.BeatDown:
                explanation = string.Format(I18NTexts.Get(i18nExplaination), (float)Singleton<StatManager>.instance.getValue(skillTypeLocal));
                break;

            case StatManager.SkillName.FalconPunch:
                explanation = string.Format(I18NTexts.Get(i18nExplaination), (float)Singleton<StatManager>.instance.getValue(skillTypeLocal));
                break;

            case StatManager.SkillName.Splash:
                explanation = string.Format(I18NTexts.Get(i18nExplaination), (float)Singleton<StatManager>.instance.getValue(skillTypeLocal));
                break;

            case StatManager.SkillName.Bombing:
                temp = (StatManager.ActiveSkillData)Singleton<StatManager>.instance.getValue(skillTypeLocal);
                explanation = string.Format(I18NTexts.Get(i18nExplaination), temp.skillValue1, temp.skillValue2, temp.coolTime);
                break;

            case StatManager.SkillName.Aegis:
                explanation = string.Format(I18NTexts.Get(i18nExplaination), (float)Singleton<StatManager>.instance.getValue(skillTypeLocal));
                break;

            case StatManager.SkillName.Sanctuary:
                explanation = string.Format(I18NTexts.Get(i18nExplaination), (float)Singleton<StatManager>.instance.getValue(skillTypeLocal));
                break;

            case StatManager.SkillName.Heal:
                temp = (StatManager.ActiveSkillData)Singleton<StatManager>.instance.getValue(skillTypeLocal);
                explanation = string.Format(I18NTexts.Get(i18nExplaination), temp.skillValue1, temp.coolTime);
                break;

            case StatManager.SkillName.BunkerGuardian:
                explanation = string.Format(I18NTexts.Get(i18nExplaination), (float)Singleton<StatManager>.instance.getValue(skillTypeLocal));
                break;

            case StatManager.SkillName.BunkerBurst:
                // The second argument is a tenth of the same value: 40 gives 40 and 4.
                explanation = string.Format(I18NTexts.Get(i18nExplaination), (float)Singleton<StatManager>.instance.getValue(skillTypeLocal), (float)Singleton<StatManager>.instance.getValue(skillTypeLocal) * 0.1f);
                break;

            case StatManager.SkillName.Warp:
                temp = (StatManager.ActiveSkillData)Singleton<StatManager>.instance.getValue(skillTypeLocal);
                explanation = string.Format(I18NTexts.Get(i18nExplaination), temp.coolTime);
                break;

            case StatManager.SkillName.Fort:
                explanation = string.Format(I18NTexts.Get(i18nExplaination), (float)Singleton<StatManager>.instance.getValue(skillTypeLocal));
                break;

            case StatManager.SkillName.Spike:
                explanation = string.Format(I18NTexts.Get(i18nExplaination), (float)Singleton<StatManager>.instance.getValue(skillTypeLocal));
                break;

            case StatManager.SkillName.GetOut:
                temp = (StatManager.ActiveSkillData)Singleton<StatManager>.instance.getValue(skillTypeLocal);
                explanation = string.Format(I18NTexts.Get(i18nExplaination), temp.skillValue1, temp.skillValue2, temp.coolTime);
                break;

            case StatManager.SkillName.FastEvasion:
                explanation = string.Format(I18NTexts.Get(i18nExplaination), (float)Singleton<StatManager>.instance.getValue(skillTypeLocal));
                break;

            case StatManager.SkillName.TheBrave:
                // The same value fills both placeholders.
                explanation = string.Format(I18NTexts.Get(i18nExplaination), (float)Singleton<StatManager>.instance.getValue(skillTypeLocal), (float)Singleton<StatManager>.instance.getValue(skillTypeLocal));
                break;


            case StatManager.SkillName.Thanks:
                explanation = string.Format(I18NTexts.Get(i18nExplaination), (float)Singleton<StatManager>.instance.getValue(skillTypeLocal));
                break;

            case StatManager.SkillName.MyMoney:
                explanation = string.Format(I18NTexts.Get(i18nExplaination), (float)Singleton<StatManager>.instance.getValue(skillTypeLocal));
                break;

            case StatManager.SkillName.Slowly:
                // Turns a multiplier into a percentage: 1.25 becomes 25.
                explanation = string.Format(I18NTexts.Get(i18nExplaination), (((float)Singleton<StatManager>.instance.getValue(skillTypeLocal) - 1) * 100));
                break;

            case StatManager.SkillName.Stun:
                // Scaled by 10 instead: 1.5 becomes 5.
                explanation = string.Format(I18NTexts.Get(i18nExplaination), (((float)Singleton<StatManager>.instance.getValue(skillTypeLocal) - 1) * 10));
                break;


            case StatManager.SkillName.GoBunker:
                explanation = "";
                break;

            case StatManager.SkillName.Invincible:
                temp = (StatManager.ActiveSkillData)Singleton<StatManager>.instance.getValue(skillTypeLocal);
                explanation = string.Format(I18NTexts.Get(i18nExplaination), temp.skillValue1, temp.coolTime);
                break;

            case StatManager.SkillName.StunAll:
                temp = (StatManager.ActiveSkillData)Singleton<StatManager>.instance.getValue(skillTypeLocal);
                explanation = string.Format(I18NTexts.Get(i18nExplaination), temp.skillValue1, temp.coolTime);
                break;
        }
        return explanation;
    }

    public void openSettingActiveSkill()
    {
        // Hands this row's fixed id and current icon to the skill-setting window.
        UIWindowSetSkill.instance.openSetSkill(m_fixedIdx, imageIcon.sprite);
    }

    public void OnClickUpgrade()
    {
        // The price is fetched again at click time, not taken from the drawn label.
        var price = Singleton<StatManager>.instance.getUpgradePrice((StatManager.SkillName)m_fixedIdx, 1);

        if (price == -5) {
            return;
        }

        // Unlock and gold are checked again here regardless of how the button was drawn, so a
        // locked or unaffordable click does nothing.
        if (Singleton<LevelManager>.instance.getHeroLevel() >= skilldata.lockLevel && Singleton<GameManager>.instance.Gold >= price)
        {
            AudioManager.Instance.Play(AudioManager.ButtonEffectSoundType.ButtonUpgrade, false, 0, false, false, 1f, 1f, false);
            Singleton<GameManager>.instance.Gold -= price;
            // Raises the saved level by one, e.g. from 2 to 3; a missing key counts as 0.
            NSPlayerPrefs.SetInt("PlayerSkillLevel" + m_fixedIdx, NSPlayerPrefs.GetInt("PlayerSkillLevel" + m_fixedIdx, 0) + 1);

            // Redrawing through OnDraw recomputes the fixed id from the current style and
            // refreshes the level, price and buttons; ReloadUpgrade then updates the outgame
            // window.
            OnDraw(idx);
            UIWindowOutgame.Instance.ReloadUpgrade();
        }
    }

	public void OnNotifyLanguageChanged()
	{
		// Redraws with the stored id so the texts come back in the new language.
		SetData(m_fixedIdx);
	}
}
