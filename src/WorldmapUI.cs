/*
 * Theme selection on the world map. Each StageClient animation sits under a Button, and these are
 * gathered on every enable. Reload reads the saved Max_Theme, marks that theme with TargetObj and
 * plays its Idle animation. It then unlocks every theme up to that one and greys out and stops the
 * later ones.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
///     월드맵에서 맵 이동을 위한 UI 오브젝트 입니다.
/// </summary>
public class WorldmapUI : Singleton<WorldmapUI> 
{
    public RectTransform TargetObj;
    public RectTransform[] StageObj;
    public SpriteAnimation[] StageClient;

    Button[] m_themeSelectButtons;

    void OnEnable()
    {
        m_themeSelectButtons = new Button[StageClient.Length];
        
        for (int i = 0; i < m_themeSelectButtons.Length; i++)
        {
            m_themeSelectButtons[i] = StageClient[i].transform.parent.GetComponent<Button>();
        }

        Reload();
    }

    public void Reload( )
    {
        // Max_Theme is 1-based, with a default of 1; theme 3 maps to index 2, which must lie
        // within StageClient.
        int maxThemeIndex = NSPlayerPrefs.GetInt("Max_Theme", 1) - 1;

        // SetParent keeps the world transform, so scale and position are reset to place the marker
        // above the client.
        TargetObj.SetParent(StageClient[maxThemeIndex].transform);
        TargetObj.localScale = Vector3.one;
        TargetObj.anchoredPosition = new Vector2(0, 39);

        Sprite[] sprites = Singleton<ResourcesManager>.instance.GetAnimation("Idle");
        StageClient[maxThemeIndex].playAnimation("Idle", 0.1f, true);
        // Reload Stage Object List
        for (int i = 0; i < StageClient.Length; i++)
        {
            if (i <= maxThemeIndex)
            {
                StageClient[i].forceStopAnimation(false);
                StageClient[i].targetImage.color = Color.white;
                m_themeSelectButtons[i].interactable = true;
            }
            else
            {
                StageClient[i].forceStopAnimation(true);
                StageClient[i].targetImage.color = Color.gray;
                m_themeSelectButtons[i].interactable = false;
            }
        }
    }
}
