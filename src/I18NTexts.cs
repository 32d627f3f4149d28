/*
 * Looks up a localized string by key, either for the game's current language or for a language
 * given by the caller. An empty key or a key that is not found gives an empty string.
 */
using UnityEngine;

public class I18NTexts
{
    public static string Get(string id)
    {
        I18NLanguage language = Singleton<GameManager>.instance.getLanguage();
        
        // The empty-key check comes before the language check, so an empty key returns empty even
        // when no language is set.
        if (string.IsNullOrEmpty(id))
        {
            return string.Empty;
        }

        if (language == I18NLanguage.None)
        {
            throw new System.Exception("[I18NLabel] 언어설정이 안되어있음");
        }

        string text = string.Empty;
        I18NCSVParser.LanguageData languages;
        if (I18NCSVParser.LanguageBag.TryGetValue(id, out languages))
        {
            switch (language)
            {
                case I18NLanguage.Korean:
                    text = languages.korean;
                    // Each lookup also sets the shared text size, 0.8 for Korean and 1.0 for
                    // English, so the last string fetched decides the size.
                    Singleton<TextManager>.instance.setTextSize(0.8f);
                    break;
                case I18NLanguage.English:
                    text = languages.english;
                    Singleton<TextManager>.instance.setTextSize(1.0f);
                    break;
                // Any other current language throws, but only when the key exists; a key that is
                // not found returns empty before the language matters.
                default:
                    throw new System.Exception();
            }
        }

        return text;
    }

    /// <summary>
    /// Uses the language passed in and leaves the text size as it is.
    /// </summary>
    public static string GetSelectLanguage(string id, I18NLanguage language)
    {
        if (string.IsNullOrEmpty(id))
        {
            return string.Empty;
        }

        string text = string.Empty;
        I18NCSVParser.LanguageData languages;
        if (I18NCSVParser.LanguageBag.TryGetValue(id, out languages))
        {
            switch (language)
            {
                case I18NLanguage.Korean:
                    text = languages.korean;
                    break;
                case I18NLanguage.English:
                    text = languages.english;
                    break;
                case I18NLanguage.Italian:
                    text = languages.japanese;
                    break;
                default:
                    throw new System.Exception();
            }
        }

        return text;
    }
}
