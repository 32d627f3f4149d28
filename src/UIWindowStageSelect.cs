/*
 * Stage selection for one theme of ten stages. OnBeforeOpen reads the saved Selected_Theme
 * (default 1) and sets the localized title and description, the character animation for themes 1
 * and 2, and a clear-progress percentage. It then reloads each stage button, places or hides the
 * TargetStage marker, chooses selectedStage, and rebuilds the preview from ResourcesManager's
 * previewCache. clearLevel and MaxReadyTheme are both fixed at 5 here, so every theme below 5
 * hides the marker and selects its first stage.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///     스테이지를 선택하는 UI 입니다.
/// </summary>
public class UIWindowStageSelect : UIWindow
{
    #region public - Variable
    public TypingText worldDesc;

    public Text titleText;

    public UIButtonStage[] StageButtonList;
    public Text TextPercent;

    public RectTransform TargetStage;

    public int selectedStage; // 선택된 스테이지

    public Transform PreviewParent;

    #endregion

    #region private - Variable

    #region - Const Variable

    #endregion

    #region - Read Only Variable

    #endregion

    #region - Static Variable

    #endregion

    int clearLevel;
    public SpriteAnimation stageCharacter;
    #endregion

    #region public - Function

    public override bool OnBeforeOpen()
    {
        int themaIndex = NSPlayerPrefs.GetInt("Selected_Theme", 1);
        int MaxReadyTheme = 5;
        clearLevel = 5;

        // Text keys are zero-based: theme 1 reads THEME_NAME_0.
        titleText.text = I18NTexts.Get("THEME_NAME_" + (themaIndex - 1));
        worldDesc.text = I18NTexts.Get("THEME_DESCRIPTION_" + (themaIndex - 1));

        // Theme n shows (clearLevel - 10(n-1)) × 10 percent while clearLevel is inside that
        // theme's ten stages, and 100% otherwise. With clearLevel 5, theme 1 shows 50% and themes
        // 2 to 4 show 100%. Themes outside 1 to 4 leave the text unchanged.
        switch (themaIndex)
        {
            case 1:
                stageCharacter.changeAnimationKind("Female 2");
                if (clearLevel < 10)
                {
                    TextPercent.text = clearLevel * 10 + "%";
                }
                else
                {
                    TextPercent.text = "100%";
                }
                break;
            case 2:
                stageCharacter.changeAnimationKind("Male 3");
                if (clearLevel >= 10 && clearLevel < 20)
                {
                    TextPercent.text = (clearLevel - 10) * 10 + "%";
                }
                else
                {
                    TextPercent.text = "100%";
                }
                break;
            case 3:
                if (clearLevel >= 20 && clearLevel < 30)
                {
                    TextPercent.text = (clearLevel - 20) * 10 + "%";
                }
                else
                {
                    TextPercent.text = "100%";
                }
                break;
            case 4:
                if (clearLevel >= 30 && clearLevel < 40)
                {
                    TextPercent.text = (clearLevel - 30) * 10 + "%";
                }
                else
                {
                    TextPercent.text = "100%";
                }
                break;
        }

        for (int i = 0; i < StageButtonList.Length; i++)
        {
            StageButtonList[i].Reload();
        }

        if (themaIndex < MaxReadyTheme)
        {
            TargetStage.gameObject.SetActive(false);
        }
        else
        {
            // For theme 5 with clearLevel 5, |5 - 40| = 35 is clamped to 9. The clamp keeps the
            // index between 0 and 9, so StageButtonList needs at least ten buttons.
            int buttonIndex = Mathf.Abs(clearLevel - (themaIndex - 1) * 10);
            buttonIndex = Mathf.Clamp(buttonIndex, 0, 9);
            // SetParent keeps the world transform, hence the scale and position reset that
            // follows.
            TargetStage.SetParent(StageButtonList[buttonIndex].transform);
            TargetStage.localScale = Vector3.one;
            TargetStage.anchoredPosition = new Vector2(-1,35);
            TargetStage.gameObject.SetActive(true);
        }

        if (themaIndex < MaxReadyTheme)
        {
            // Picks the theme's first stage: theme 3 gives 21.
            selectedStage = ((themaIndex - 1) * 10) + 1;
        }
        else
        {
            // The stage after the last cleared one: clearLevel 5 gives 6.
            selectedStage = clearLevel + 1;
        }

        RefreshPreview();

        return base.OnBeforeOpen();
    }

    public override bool OnBeforeClose()
    {
        // Stops the keyboard sound so it does not carry on after the window closes.
        AudioManager.Instance.Stop(AudioManager.BackgroundEffectSoundType.SE_Keyboard);
        return base.OnBeforeClose();
    }
    #region -  Event Function

    public void RefreshPreview()
    {
        // Destroy is deferred to the end of the frame, so childCount stays stable during this
        // loop, and the old previews remain alongside the new one until then.
        for (int i = 0; i < PreviewParent.childCount; i++)
        {
            Destroy(PreviewParent.GetChild(i).gameObject);
        }

        int maxThemaIndex = NSPlayerPrefs.GetInt("Max_Theme", 1);
        int themaIndex = NSPlayerPrefs.GetInt("Selected_Theme", 1);

        // selectedStage is 1-based, so stage 21 uses previewCache[20].
        GameObject preview = Instantiate(Singleton<ResourcesManager>.instance.previewCache[selectedStage-1]);
        if (preview != null)
        {
            preview.transform.SetParent(PreviewParent);
            preview.transform.localPosition = Vector3.zero;
            preview.transform.localScale = Vector3.one;
        }
    }
    #endregion

    #region - RenturnCheck
    #endregion
    #endregion

    #region private - Function

    #endregion
}
