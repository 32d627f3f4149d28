/*
 * World map window whose child Buttons are gathered once in Awake, in hierarchy order. On every
 * enable, only the button whose index equals the saved Max_Stage is interactable.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///     월드맵 UI 입니다.
/// </summary>
public class UIWindowWorldMap : UIWindow
{
    #region public - Variable

    public Transform worldMap;

    #endregion

    #region private - Variable
    #region - Const Variable

    #endregion

    #region - Read Only Variable

    #endregion

    #region - Static Variable

    #endregion

    private Button[] m_stageButtons;
    #endregion

    #region public - Function
    public override void Awake()
    {
        m_stageButtons = worldMap.GetComponentsInChildren<Button>();
        base.Awake();
    }

    #region -  Event Function

    void OnEnable()
    {
        int maxStage = NSPlayerPrefs.GetInt("Max_Stage");
        for (int i = 0; i < m_stageButtons.Length; i++)
        {
            // Max_Stage 2 enables only the third button; a value outside the array range leaves
            // every button disabled.
            if (maxStage == i) m_stageButtons[i].interactable = true;
            else
                m_stageButtons[i].interactable = false;
        }
    }

    #endregion

    #region - RenturnCheck

    #endregion
    #endregion

    #region private - Function

    #endregion
}
