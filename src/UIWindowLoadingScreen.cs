/*
 * Runs a door-style transition between UI windows. A Loading overload stores the windows to close,
 * either one window or an array to open, and an optional callback, then opens this screen.
 * Enabling the screen fires the CloseDoor trigger. ChangeShow closes and opens the stored windows
 * and starts CloseCheck, which runs the callback, then polls every 0.05 seconds until every
 * closing window's object is inactive before firing OpenDoor. ChangeShow reads the stored arrays,
 * so it must follow a Loading call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///     다음 씬 로딩 화면입니다.
/// </summary>
public class UIWindowLoadingScreen : UIWindow
{
    public delegate void LoadingAction();

    public Animator DoorAnim;
    private UIWindow[] m_closewindows;
    private UIWindow[] m_openwindows;

    private UIWindow m_openwindow;
    private LoadingAction m_loadingAction;

    public void Loading(UIWindow openUI, params UIWindow[] closeUI)
    {
        // The object is deactivated first so that any later activation raises OnEnable and its
        // CloseDoor trigger.
        gameObject.SetActive(false);
        // Each overload clears all stored fields before setting its own, so nothing from an
        // earlier transition carries over.
        this.m_closewindows = closeUI;
        this.m_openwindows = null;
        this.m_openwindow = null;
        this.m_loadingAction = null;
        this.m_openwindow = openUI;
        open();
    }

    public void Loading(UIWindow openUI, LoadingAction loading, params UIWindow[] closeUI)
    {
        gameObject.SetActive(false);
        this.m_closewindows = closeUI;
        this.m_openwindows = null;
        this.m_openwindow = null;
        this.m_loadingAction = null;
        this.m_loadingAction = loading;
        this.m_openwindow = openUI;
        open();
    }

    /// <summary>
    /// Unlike the other overloads, closeUI is not params here, so the windows to close must be
    /// passed as an array.
    /// </summary>
    public void Loading(UIWindow[] openUI, UIWindow[] closeUI)
    {
        gameObject.SetActive(false);
        this.m_closewindows = closeUI;
        this.m_openwindows = null;
        this.m_openwindow = null;
        this.m_loadingAction = null;
        this.m_openwindows = openUI;
        open();

    }

    public void Loading(UIWindow[] openUI, LoadingAction loading, params UIWindow[] closeUI)
    {
        gameObject.SetActive(false);
        this.m_closewindows = closeUI;
        this.m_openwindows = null;
        this.m_openwindow = null;
        this.m_loadingAction = null;
        this.m_loadingAction = loading;
        this.m_openwindows = openUI;
        open();
    }

    public override void OnAfterOpen()
    {
        AudioManager.Instance.Play(AudioManager.BackgroundEffectSoundType.StartGame);
        base.OnAfterOpen();
    }


    void OnEnable()
    {
        DoorAnim.SetTrigger("CloseDoor");
    }

    public void ChangeShow()
    {
        // When no close windows were passed, params supplies an empty array and this loop does
        // nothing.
        for (int i = 0; i < m_closewindows.Length; i++)
            m_closewindows[i].close();

        // A non-empty array takes precedence; otherwise the single stored window is opened.
        if (m_openwindows != null && m_openwindows.Length > 0)
        {
            for (int i = 0; i < m_openwindows.Length; i++)
                m_openwindows[i].open();
        }
        else
        {
            m_openwindow.open();
        }

        StartCoroutine("CloseCheck");
    }

    private IEnumerator CloseCheck()
    {
        // The callback runs once, before polling starts.
        if (m_loadingAction != null)
            m_loadingAction();

        while (true)
        {
            bool Allclose = true;

            for (int i = 0; i < m_closewindows.Length; i++)
                if (m_closewindows[i].cachedGameObject.activeSelf) Allclose = false;

            // With an empty close list this is true on the first pass, so the door opens at once.
            if (Allclose)
            {
                DoorAnim.SetTrigger("OpenDoor");
                StopCoroutine("CloseCheck");
            }

            yield return new WaitForSeconds(0.05f);
        }
    }

    public void LoadingEnd()
    {
        close();
    }
}
