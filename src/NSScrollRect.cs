using UnityEngine;

/// <summary>
///     스크롤 영역입니다.
/// Moves its content by velocity (slowing down over time) or straight to a position. When the
/// view is switched off the content goes back to where it started, so a reopened view starts
/// from the top.
/// </summary>
public class NSScrollRect : MonoBehaviour
{
    #region public - Variable
    public RectTransform content;
    public Vector2 velocity;
    // Part of the velocity kept after one second.
    public float decelerationRate = 0.135f;
    #endregion

    #region private - Variable
    private Vector2 m_startPosition;
    #endregion

    #region property
    public Vector2 ContentCurrentPosition
    {
        get { return cachedContent.anchoredPosition; }
    }

    RectTransform cachedContent
    {
        get
        {
            if (content == null)
            {
                content = GetComponent<RectTransform>();
            }
            return content;
        }
    }
    #endregion

    #region public - Function
    public void SetPosition(Vector2 position)
    {
        cachedContent.anchoredPosition = position;
    }

    public void SetPosition(Vector3 position)
    {
        SetPosition(new Vector2(position.x, position.y));
    }
    #endregion

    #region private - Function
    void Awake()
    {
        m_startPosition = cachedContent.anchoredPosition;
    }

    void OnDisable()
    {
        velocity = Vector2.zero;
        SetPosition(m_startPosition);
    }

    void Update()
    {
        if (velocity == Vector2.zero)
        {
            return;
        }

        float dt = Time.unscaledDeltaTime;
        SetPosition(ContentCurrentPosition + velocity * dt);
        velocity *= Mathf.Pow(decelerationRate, dt);
        if (velocity.sqrMagnitude < 1f)
        {
            velocity = Vector2.zero;
        }
    }
    #endregion
}
