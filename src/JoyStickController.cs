using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
///     가상 조이스틱입니다.
/// The pointer held on the stick gives the analog value: its offset from the stick's centre
/// divided by the stick's radius (half its width), at most 1 long, and zero once released.
/// </summary>
public class JoyStickController : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    private Vector2 m_analog;

    public Vector2 GetAnalog()
    {
        return m_analog;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        OnDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        RectTransform rt = transform as RectTransform;
        float radius = rt != null ? rt.sizeDelta.x * 0.5f : 0f;
        if (radius <= 0f)
        {
            radius = 1f;
        }

        Vector2 offset = (eventData.position - (Vector2)transform.position) / radius;
        m_analog = Vector2.ClampMagnitude(offset, 1f);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        m_analog = Vector2.zero;
    }

    void OnDisable()
    {
        m_analog = Vector2.zero;
    }
}
