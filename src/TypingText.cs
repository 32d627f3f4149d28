/*
 * The text setter only resets the counters and blanks the Text. Each Update then adds the frame
 * time, reveals as many letters as whole letterTime periods have passed, and writes that prefix.
 * It starts the keyboard sound on the first such frame and stops it once the whole string shows.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///     글자를 한 자씩 찍어 보여주는 텍스트입니다.
/// Setting text clears the Text and shows the new string one letter every letterTime seconds,
/// with the keyboard sound looping while it types.
/// </summary>
public class TypingText : MonoBehaviour
{
    #region public - Variable
    public Text targetText;
    public float letterTime = 0.05f;
    #endregion

    #region private - Variable
    private string m_text = string.Empty;
    private int m_shown;
    private float m_timer;
    private bool m_isTyping;
    #endregion

    #region property
    public string text
    {
        get { return m_text; }
        set
        {
            // A null value becomes empty, so the Length checks in Update never throw. An empty
            // string makes Update return at once, so no sound plays.
            m_text = value ?? string.Empty;
            m_shown = 0;
            m_timer = 0f;
            m_isTyping = false;
            cachedText.text = string.Empty;
        }
    }

    Text cachedText
    {
        get
        {
            if (targetText == null)
            {
                targetText = GetComponent<Text>();
            }
            return targetText;
        }
    }
    #endregion

    #region private - Function
    void Update()
    {
        if (m_shown >= m_text.Length)
        {
            return;
        }

        if (!m_isTyping)
        {
            m_isTyping = true;
            if (AudioManager.Instance != null)
                AudioManager.Instance.Play(AudioManager.BackgroundEffectSoundType.SE_Keyboard, false, 0, true);
        }

        m_timer += Time.deltaTime;
        // Several letters can appear in one frame. With letterTime 0.05 and a 0.12 s frame, two
        // letters show and 0.02 s carries over. A letterTime of zero or less reveals the rest at
        // once.
        while (m_shown < m_text.Length && (letterTime <= 0f || m_timer >= letterTime))
        {
            m_timer -= letterTime;
            m_shown++;
        }
        cachedText.text = m_text.Substring(0, m_shown);

        if (m_shown >= m_text.Length && AudioManager.Instance != null)
        {
            AudioManager.Instance.Stop(AudioManager.BackgroundEffectSoundType.SE_Keyboard);
        }
    }
    #endregion
}
