using System.Collections.Generic;
using UnityEngine;

/// <summary>
///     모든 UI 창의 기본 클래스입니다.
/// Windows are looked up by their object name and opened/closed through open() and close(). The
/// open windows are kept in the order they were opened, so the last one still open is the top.
/// </summary>
public class UIWindow : ObjectBase
{
    #region public - Variable
    public bool isAbleToCloseWithEsc;
    #endregion

    #region private - Variable
    private static Dictionary<string, UIWindow> m_windows = new Dictionary<string, UIWindow>();
    private static List<UIWindow> m_openWindows = new List<UIWindow>();

    private Animator m_cachedAnimator;
    #endregion

    #region property
    public Animator cachedAnimator
    {
        get
        {
            if (m_cachedAnimator == null)
            {
                m_cachedAnimator = GetComponent<Animator>();
            }
            return m_cachedAnimator;
        }
    }
    #endregion

    #region public - Function
    /// <summary>
    /// Registers the window under its object name, so Get finds it before it is ever opened.
    /// </summary>
    public virtual void Awake()
    {
        m_windows[cachedGameObject.name] = this;
    }

    /// <summary>
    /// Returning false keeps the window from opening.
    /// </summary>
    public virtual bool OnBeforeOpen()
    {
        return true;
    }

    public virtual void OnAfterOpen()
    {
    }

    /// <summary>
    /// Returning false keeps the window open.
    /// </summary>
    public virtual bool OnBeforeClose()
    {
        return true;
    }

    /// <summary>
    /// OnBeforeOpen runs at once, then the object is activated (its OnEnable runs), then
    /// OnAfterOpen, and the window becomes the top window.
    /// </summary>
    public void open()
    {
        if (!OnBeforeOpen())
        {
            return;
        }

        cachedGameObject.SetActive(true);
        OnAfterOpen();

        m_openWindows.Remove(this);
        m_openWindows.Add(this);
    }

    /// <summary>
    /// Deactivates the object at once when OnBeforeClose allows it; callers that wait for a window
    /// to close poll cachedGameObject.activeSelf.
    /// </summary>
    public void close()
    {
        if (!OnBeforeClose())
        {
            return;
        }

        m_openWindows.Remove(this);
        cachedGameObject.SetActive(false);
    }

    /// <summary>
    /// Finds a window by object name. Windows that start inactive never get Awake, so when the name
    /// is not registered every loaded window, inactive ones included, is searched.
    /// </summary>
    public static UIWindow Get(string name)
    {
        UIWindow window;
        if (m_windows.TryGetValue(name, out window) && window != null)
        {
            return window;
        }

        UIWindow[] windows = Resources.FindObjectsOfTypeAll<UIWindow>();
        for (int i = 0; i < windows.Length; i++)
        {
            if (windows[i] != null && windows[i].name == name)
            {
                m_windows[name] = windows[i];
                return windows[i];
            }
        }
        return null;
    }

    /// <summary>
    /// The most recently opened window that is still open, or null.
    /// </summary>
    public static UIWindow GetTopWindow()
    {
        for (int i = m_openWindows.Count - 1; i >= 0; i--)
        {
            UIWindow window = m_openWindows[i];
            // A window destroyed or switched off without close() no longer counts as open.
            if (window == null || !window.cachedGameObject.activeSelf)
            {
                m_openWindows.RemoveAt(i);
                continue;
            }
            return window;
        }
        return null;
    }
    #endregion
}
