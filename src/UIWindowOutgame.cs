/*
 * Shows the hero's out-of-game screen: the experience bar and percentage from LevelManager, the
 * level and three stat lines from StatManager, and which style entry matches the saved
 * PlayerSelectedStyle. refresh runs on every enable. Awake publishes the most recently awakened
 * instance through the static Instance. Opening initialises the hero animation before the window
 * opens and plays it afterwards.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///     인게임 밖에서 영웅 정보를 표시하는 UI 입니다.
/// </summary>
public class UIWindowOutgame : UIWindow
{
    #region public - Variable
    public Text CharacterName;
    public Image SkillImage;
    public Text GoldText;

    public Text[] HeroStatus;
    public SkillSelectStyle[] HeroStyleList;

    public SpriteAnimation HeroAnim;
    public UIButtonUpgrade HeroLevelUp;
    public ScrollContent HeroSkillContents;

    public GameObject newSkill;

    public Image expFull;
    public Text expText;

    [HideInInspector]
    public SkillSelectItem activeBridge;
    public bool isActiveSelect;

    public Animator skillSelectController;
    #endregion

    #region private - Variable
    static UIWindowOutgame m_instance;
    #endregion

    #region property

    public static UIWindowOutgame Instance
    {
        get { return m_instance; }
    }

    #endregion

    void OnEnable()
    {
        refresh();
    }

    public void refresh()
    {
        // For example, 250 of 1000 experience fills the bar to 0.25 and the label reads 25.0%.
        expFull.fillAmount = Singleton<LevelManager>.instance.getCurExp() / Singleton<LevelManager>.instance.getMaxExp();
        expText.text = (Singleton<LevelManager>.instance.getCurExp() / Singleton<LevelManager>.instance.getMaxExp() * 100f).ToString("f1") + "%";

        int selectedStage = NSPlayerPrefs.GetInt("Current_Stage");

        int selectedThema = NSPlayerPrefs.GetInt("Selected_World");

        ReloadUpgrade();
        ReloadStyle();
    }

    #region implemented abstract members of UIWindow

    public override void Awake()
    {
        m_instance = this;
        base.Awake();
    }

    public override void OnAfterOpen()
    {
        HeroAnim.PlayAwake();
        base.OnAfterOpen();
    }
    public override bool OnBeforeOpen()
    {
        HeroAnim.init();

        return base.OnBeforeOpen();
    }
    private void ReloadStyle()
    {
        for (int i = 0; i < HeroStyleList.Length; i++)
        {
            // Only the entry whose index equals the saved style is selected; a saved value outside
            // the list leaves every entry unselected.
            if (NSPlayerPrefs.GetInt("PlayerSelectedStyle") == i)
                HeroStyleList[i].SelectStyle(i);
            else
                HeroStyleList[i].UnSelectStyle();

        }
    }
    public void ReloadUpgrade()
    {
        int lv = Singleton<LevelManager>.instance.getHeroLevel();

        HeroStatus[0].text = "LV." + lv;

        // Each line is a stat plus a fixed base: Strike plus 25, HundredPalms plus 2.8, Evasion
        // plus 5, so a Strike value of 10 shows 35. Only indexes 0 and 3 are written, so
        // HeroStatus needs at least four entries.
        HeroStatus[3].text = ((float)Singleton<StatManager>.instance.getValue(StatManager.SkillName.Strike) + 25f) + "\n" + ((float)Singleton<StatManager>.instance.getValue(StatManager.SkillName.HundredPalms) + 2.8f) + "\n" + ((float)Singleton<StatManager>.instance.getValue(StatManager.SkillName.Evasion) + 5f);
    }

    public void OpenSkillSelect()
    {
        skillSelectController.SetTrigger("Open");
    }

    public void CloseSkillSelect()
    {
        skillSelectController.SetTrigger("Close");
    }

    #endregion
}
