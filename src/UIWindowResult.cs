/*
 * Shows either the end-of-run result or the pause screen, chosen in OnBeforeOpen from
 * GameManager's state. END swaps in the result animator controller, clears tempGold and shows the
 * first button sprite and text; any other state uses the pause controller. After opening, the
 * LineGraph coroutine spreads the in-game GoodList points across the graph, adds one per frame,
 * then animates the experience bar from level values captured before opening, rolling over levels
 * as it fills. Closing stops that coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///     인게임 결과 화면입니다.
/// </summary>
public class UIWindowResult : UIWindow
{
    #region public - Variable



    public RuntimeAnimatorController resultController;
    public RuntimeAnimatorController pauseController;
    public GameObject pauseTitle;
    public GameObject DonatePanel;
    public Image clearImage;
    public Image RankImage;
    public Sprite[] RankSprites;
    public Text TimeText;
    public Text CureText;
    public Text GoldText;
    public Text LevelText;
    public Image ExpFull;
    public Text ExpText;
    public UILineRenderer GoodGraph;

    public Image ImageButton;
    public Sprite[] SpritesButton;

    public GameObject[] ObjText;

    public bool isVictory;
    #endregion

    #region private - Variable
    #region - Const Variable

    #endregion

    #region - Read Only Variable

    #endregion

    #region - Static Variable

    #endregion

    private int m_rankType = 4;
    /// <summary>
    /// Starting at -1 makes the first victory rank always differ, so its sprite and animation play.
    /// The value persists between openings, so a repeat of the same rank does not replay the
    /// animation.
    /// </summary>
    private int m_prevRank = -1;
    private UIWindowGame ingameUI;
    private float animExp;
    private int animLevel;
    private float animCurExp;
    private float animMaxExp;

    public Sprite[] clearDefeatedSprites;
    #endregion

    #region public - Function
    public override bool OnBeforeOpen()
    {

        if (isVictory)
        {
            clearImage.sprite = clearDefeatedSprites[0];
        }
        else
        {
            clearImage.sprite = clearDefeatedSprites[1];
        }

        // These captured values are the bar's starting point; LineGraph then adds animExp on top
        // of them.
        animExp = Singleton<GameManager>.instance.cachedExp;
        animLevel = Singleton<LevelManager>.instance.getHeroLevel();
        animCurExp = Singleton<LevelManager>.instance.getCurExp();
        animMaxExp = Singleton<LevelManager>.instance.getMaxExp();
        //Text Refresh
        LevelText.text = "LV." + Singleton<LevelManager>.instance.getHeroLevel();
        ExpFull.fillAmount = Singleton<LevelManager>.instance.getCurExp() / Singleton<LevelManager>.instance.getMaxExp();
        ExpText.text = (Singleton<LevelManager>.instance.getCurExp() / Singleton<LevelManager>.instance.getMaxExp() * 100f).ToString("f1") + "%";

        GoldText.text = Singleton<GameManager>.instance.tempGold.ToString();

        ingameUI = Singleton<GameManager>.instance.WindowInGame;

        if (Singleton<GameManager>.instance.state == GameManager.STATE.END)
        {
            // Run gold is reset once the result of the run is shown; the pause screen keeps it.
            Singleton<GameManager>.instance.tempGold = 0;
            cachedAnimator.runtimeAnimatorController = resultController;
            pauseTitle.SetActive(false);
            ImageButton.sprite = SpritesButton[0];
            ObjText[0].SetActive(true);
            ObjText[1].SetActive(false);
        }
        else
        {
            pauseTitle.SetActive(true);
            cachedAnimator.runtimeAnimatorController = pauseController;
            ImageButton.sprite = SpritesButton[1];
            ObjText[0].SetActive(false);
            ObjText[1].SetActive(true);
        }

        // Emptying the graph on every opening lets LineGraph rebuild it point by point.
        GoodGraph.Points.Clear();
        GoodGraph.SetVerticesDirty();

        //Donate

        if(Singleton<GameManager>.instance.currentStageNumber == 5 )
            DonatePanel.SetActive(true);
        else
        {
            DonatePanel.SetActive(false);
        }

        return base.OnBeforeOpen();
    }

    public override void OnAfterOpen()
    {
        StartCoroutine("LineGraph");
        base.OnAfterOpen();
    }

    public override bool OnBeforeClose()
    {
        // Stopping by name halts the animation mid-way; the bar stays where it stopped.
        StopCoroutine("LineGraph");
        return base.OnBeforeClose();
    }

    private IEnumerator LineGraph()
    {
        // With zero points both loops are skipped and the step division never runs.
        int count = ingameUI.GoodList.Count;

        SetRank();
        // Points are spaced 165 / count apart starting at -50: for 5 points the x values are -50,
        // -17, 16, 49 and 82. The x values in ingameUI's GoodList are overwritten in place.
        float xPos = -50;
        for (int i = 0; i < count; i++)
        {
            ingameUI.GoodList[i] = new Vector2(xPos, ingameUI.GoodList[i].y);
            xPos += 165f / count;
        }

        for (int i = 0; i < count; i++)
        {
            // One point is added per frame, so the line draws itself over count frames.
            GoodGraph.Points.Add(ingameUI.GoodList[i]);
            GoodGraph.SetVerticesDirty();
            yield return null;
        }


        float addExp = 0f;

        // The bar gains 5 per frame, and overshoot is trimmed. For example, with animExp 12, the
        // totals go 5, 10, then 15 trimmed back to 12, so it takes three frames.
        while (addExp < animExp)
        {       
            addExp += 5;
            animCurExp += 5;

            if (addExp > animExp)
            {
                float overExp = addExp - animExp;
                addExp -= overExp;
                animCurExp -= overExp;
            }

            LevelText.text = "LV." + animLevel;
            ExpFull.fillAmount = animCurExp / animMaxExp;
            ExpText.text = (animCurExp / animMaxExp * 100f).ToString("f1") + "%";

            // The labels are written before this rollover, so on the frame the bar crosses its
            // maximum it shows the old level at 100% or more. The next maximum is 550 + level² ×
            // 0.85 × 37.5; level 2 gives 677.5.
            while (animCurExp >= animMaxExp)
            {
                animCurExp -= animMaxExp;
                animLevel++;
                animMaxExp = 550f + Mathf.Pow(animLevel, 2) * 0.85f *37.5f;
            }
            yield return null;
        }
    }

    private void SetRank()
    {
        // A defeat always sets rank 0 and replays its animation, even when the previous rank was
        // also 0.
        if (!isVictory)
        {
            m_rankType = 0;
            RankImage.sprite = RankSprites[m_rankType];
            RankImage.GetComponent<Animation>().Play();

            m_prevRank = m_rankType;

            return;
        }

        int rescurCount = Singleton<GameManager>.instance.RescueCount;
        int objCount = Singleton<StageManager>.instance.CurrentStage.SheetData.ObjectiveCount;
        int totalCount = Singleton<StageManager>.instance.CurrentStage.stageData.maxCitizenCount;

        int gift = rescurCount - objCount;
        // Rank 4 needs a rescue count exactly equal to maxCitizenCount; any other count gives 3.
        if (rescurCount == totalCount)
            m_rankType = 4;
        else
            m_rankType = 3;

        if (m_rankType != m_prevRank)
        {

            RankImage.sprite = RankSprites[m_rankType];
            RankImage.GetComponent<Animation>().Play();
            m_prevRank = m_rankType;
        }
    }

    /// <summary>
    /// Maps a score to a rank index by threshold; for example, 65 gives 3 and 45 gives 2. A
    /// negative score leaves the current rank. The sprite changes only when the rank differs from
    /// the last one shown.
    /// </summary>
    private void GetRank(float score)
    {
        if (score >= 80)
        {
            m_rankType = 4;
        }
        else if (score >= 60)
        {
            m_rankType = 3;
        }
        else if (score >= 40)
        {
            m_rankType = 2;
        }
        else if (score >= 40)
        {
            m_rankType = 1;
        }
        else if (score >= 0)
        {
            m_rankType = 0;
        }

        if (m_rankType != m_prevRank)
        {
            RankImage.sprite = RankSprites[m_rankType];
            RankImage.GetComponent<Animation>().Play();
            m_prevRank = m_rankType;
        }
    }
    #region -  Event Function

    #endregion

    #region - RenturnCheck




    public void OnClickDonate()
    {
        // The panel is hidden before the purchase request, so it does not stay up while the
        // purchase proceeds.
        DonatePanel.SetActive(false);
        Singleton<GameManager>.instance.AppPurchase.BuyProductID("donate_1");
    }

    public void OnClickNext()
    {
    }

    public void OnClickExit()
    {
    }

    #endregion
    #endregion

    #region private - Function

    #endregion
}
