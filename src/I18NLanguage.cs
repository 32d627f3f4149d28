/// <summary>
/// Languages the texts can be shown in. The value is saved as an int under "Selected_Language"
/// and used as an index into UIWindowSetting.rtLanguages (0 Korean, 1 English), and -1 in the
/// prefs means no choice yet, so None is -1.
/// </summary>
public enum I18NLanguage
{
    None = -1,
    Korean,
    English,
    Italian
}
