/*
 * Settings screen with a language choice, shown by moving the rtSelected marker under one of the
 * rtLanguages slots, and sliders for background and effect volume. Opening restores the marker
 * from the saved Selected_Language index and the sliders from bgm_state and eff_state, which
 * default to 1. Slider changes are sent to AudioManager, and GameManager's static volumes are
 * saved back on close and on application quit.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///     세팅화면입니다. 여러가지 설정을 조정할 수 있습니다.
/// </summary>
public class UIWindowSetting : UIWindow
{
    #region public - Variable
    public RectTransform[] rtLanguages;
    public RectTransform rtSelected;

    public Slider BGMSlider;
    public Slider SFXSlider;

    #endregion

    #region private - Variable

    #region - Const Variable

    #endregion

    #region - Read Only Variable

    #endregion

    #region - Static Variable

    #endregion


    #endregion

    #region public - Function
    public override bool OnBeforeOpen()
    {
        // Assigning parent keeps the world transform, so local position and scale are reset to
        // centre the marker in its slot. The saved index must lie within rtLanguages; the click
        // handlers use 0 for Korean and 1 for English.
        rtSelected.parent = rtLanguages[NSPlayerPrefs.GetInt("Selected_Language")];
        rtSelected.localPosition = Vector3.zero;
        rtSelected.localScale = Vector3.one;

        BGMSlider.value = PlayerPrefs.GetFloat("bgm_state", 1.0f);
        SFXSlider.value = PlayerPrefs.GetFloat("eff_state", 1.0f);
        RefreshLanguage();
        return base.OnBeforeOpen();
    }

    public override bool OnBeforeClose()
    {
        // What is saved is GameManager's volume fields, not the slider values themselves.
        PlayerPrefs.SetFloat("bgm_state", GameManager.BgmVolume);
        PlayerPrefs.SetFloat("eff_state", GameManager.EffectVolume);
        return base.OnBeforeClose();
    }

    private void OnApplicationQuit()
    {
        PlayerPrefs.SetFloat("bgm_state", GameManager.BgmVolume);
        PlayerPrefs.SetFloat("eff_state", GameManager.EffectVolume);
    }

    #region -  Event Function

    public void OnClickLanguageLeft()
    {
        // Only the marker moves here; labels refresh through RefreshLanguage.
        Singleton<GameManager>.instance.setLanguage(I18NLanguage.Korean);
        rtSelected.parent = rtLanguages[0];
        rtSelected.localPosition = Vector3.zero;
        rtSelected.localScale = Vector3.one;
    }

    public void OnClickLanguageRight()
    {
        Singleton<GameManager>.instance.setLanguage(I18NLanguage.English);
        rtSelected.parent = rtLanguages[1];
        rtSelected.localPosition = Vector3.zero;
        rtSelected.localScale = Vector3.one;
    }

    public void RefreshLanguage()
    {
        // Tells every localized label to re-read its text for the current language.
        UII18NLabel.NotifyAll();
    }

    public void OnClickShowAchievement()
    {
    }

    public void OnClickHelp()
    {
        Application.OpenURL("https://support.example/cdn/qna");
    }

    public void OnClickUserIDCopy()
    {
        ClipboardManager.SetString("User Id", "None");
    }

    public void OnClickMoreGames()
    {
    }

    public void ReloadBGMSlider()
    {
        // Sends the slider's current value, within the slider's own min and max, to AudioManager.
        AudioManager.Instance.SetBGMSound(BGMSlider.value);
    }

    public void ReloadSFXSlider()
    {
        AudioManager.Instance.SetEffectSound(SFXSlider.value);
    }
    #endregion

    #region - RenturnCheck

    #endregion
    #endregion

    #region private - Function

    #endregion
}
