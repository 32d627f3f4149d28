/*
 * Turns a world-map stage button on or off by comparing its theme number, read from the object's
 * name, with the highest theme reached so far. On click it stores that theme as the selected one.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StageButton : MonoBehaviour
{
    public Image ImageMap;
    public Sprite[] CureSprites;

    int m_themeNumber;

    Button m_cachedButton;


    void Awake()
    {
        // 캐쉬
        m_cachedButton = GetComponent<Button>();
    }

    void OnEnable()
    {
        int theme_pref = NSPlayerPrefs.GetInt("Max_Theme", 1);

        // The theme number is the text after the first underscore, so "Stage_3" gives 3. A name
        // with no underscore or a non-numeric part throws here.
        m_themeNumber = int.Parse(name.Split('_')[1]);

        if (m_themeNumber <= theme_pref)
        {
            m_cachedButton.interactable = true;
        }
        else
        {
            m_cachedButton.interactable = false;
        }

        // With Max_Theme 2: theme 1 is clickable with sprite 1, theme 2 is clickable with sprite
        // 0, and theme 3 is locked with sprite 0. Only themes below the maximum get sprite 1.
        if (m_themeNumber < theme_pref)
        {
            ImageMap.sprite = CureSprites[1];
        }
        else
        {
            ImageMap.sprite = CureSprites[0];
        }
    }

    public void startStage()
    {
        NSPlayerPrefs.SetInt("Selected_Theme", m_themeNumber);
        Singleton<WorldmapUI>.instance.Reload();
        UIWindow.Get("StageSelect UI").open();
    }
}
