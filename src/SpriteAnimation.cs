using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///     스프라이트 프레임 애니메이션입니다.
/// Frames come from ResourcesManager.GetAnimation(curAnimationKind), a set such as "Male 3". A clip
/// is the frames of that set named "clip_0", "clip_1", ... (or just "clip"), in number order; an
/// empty clip name plays the whole set. Frames go to targetRenderer, or targetImage for UI.
/// </summary>
public class SpriteAnimation : MonoBehaviour
{
    #region public - Variable
    public SpriteRenderer targetRenderer;
    public Image targetImage;

    public string curAnimationKind;

    // Clip started by PlayAwake; empty plays the whole set (effects).
    public string awakeAnimation = "";
    public float awakeFrameTime = 0.1f;
    public bool awakeLoop = true;
    #endregion

    #region private - Variable
    private Sprite[] m_frames = new Sprite[0];
    private string m_clip;
    private float m_frameTime;
    private bool m_loop;
    private int m_frame;
    private float m_timer;
    private bool m_isPlaying;
    private bool m_isForceStop;
    #endregion

    #region public - Function
    /// <summary>
    /// Resets the playback state; pooled objects call this on every reuse instead of relying on
    /// Awake.
    /// </summary>
    public void init()
    {
        if (targetRenderer == null && targetImage == null)
        {
            targetRenderer = GetComponent<SpriteRenderer>();
            if (targetRenderer == null)
            {
                targetImage = GetComponent<Image>();
            }
        }

        m_isPlaying = false;
        m_isForceStop = false;
        m_frame = 0;
        m_timer = 0f;
    }

    public void PlayAwake()
    {
        playAnimation(awakeAnimation, awakeFrameTime, awakeLoop);
    }

    /// <summary>
    /// Starts clip from its first frame; each frame lasts frameTime seconds of game time. A clip
    /// that does not loop stays on its last frame.
    /// </summary>
    public void playAnimation(string clip, float frameTime, bool loop)
    {
        m_clip = clip;
        m_frameTime = frameTime;
        m_loop = loop;
        m_frames = getFrames(clip);
        m_frame = 0;
        m_timer = 0f;
        m_isPlaying = true;
        showFrame();
    }

    /// <summary>
    /// true freezes the current frame until it is called with false.
    /// </summary>
    public void forceStopAnimation(bool stop)
    {
        m_isForceStop = stop;
    }

    /// <summary>
    /// Switches to another frame set and keeps playing the same clip at the same frame.
    /// </summary>
    public void changeAnimationKind(string kind)
    {
        curAnimationKind = kind;
        if (m_clip != null)
        {
            m_frames = getFrames(m_clip);
            if (m_frame >= m_frames.Length) m_frame = 0;
            showFrame();
        }
    }

    public Color GetColor()
    {
        if (targetRenderer != null) return targetRenderer.color;
        if (targetImage != null) return targetImage.color;
        return Color.white;
    }

    public void SetColor(Color color)
    {
        if (targetRenderer != null) targetRenderer.color = color;
        if (targetImage != null) targetImage.color = color;
    }
    #endregion

    #region private - Function
    void Awake()
    {
        init();
        PlayAwake();
    }

    void Update()
    {
        if (!m_isPlaying || m_isForceStop || m_frames.Length == 0)
        {
            return;
        }

        m_timer += GameManager.deltaTime;
        if (m_frameTime <= 0f || m_timer < m_frameTime)
        {
            return;
        }

        while (m_timer >= m_frameTime)
        {
            m_timer -= m_frameTime;
            if (m_frame + 1 < m_frames.Length)
            {
                m_frame++;
            }
            else if (m_loop)
            {
                m_frame = 0;
            }
            else
            {
                m_isPlaying = false;
                break;
            }
        }
        showFrame();
    }

    void showFrame()
    {
        if (m_frames.Length == 0)
        {
            return;
        }

        Sprite sprite = m_frames[m_frame];
        if (targetRenderer != null) targetRenderer.sprite = sprite;
        if (targetImage != null) targetImage.sprite = sprite;
    }

    Sprite[] getFrames(string clip)
    {
        Sprite[] all = string.IsNullOrEmpty(curAnimationKind) ? null : Singleton<ResourcesManager>.instance.GetAnimation(curAnimationKind);
        if (all == null)
        {
            return new Sprite[0];
        }
        if (string.IsNullOrEmpty(clip))
        {
            return all;
        }

        List<Sprite> frames = new List<Sprite>();
        List<int> numbers = new List<int>();
        for (int i = 0; i < all.Length; i++)
        {
            if (all[i] == null) continue;
            string spriteName = all[i].name;
            int number = 0;
            if (spriteName == clip || (spriteName.StartsWith(clip + "_") && int.TryParse(spriteName.Substring(clip.Length + 1), out number)))
            {
                // Insertion keeps the frames in number order.
                int at = numbers.Count;
                while (at > 0 && numbers[at - 1] > number) at--;
                frames.Insert(at, all[i]);
                numbers.Insert(at, number);
            }
        }
        return frames.ToArray();
    }
    #endregion
}
