/*
 * Fades scenery sprites to 60% opacity while a given box overlaps them from above, and fades them
 * back when it no longer does. Each enabled instance is registered in a static list, and
 * CheckOverlap runs the test on all of them. The object also exposes its position and a color for
 * debug drawing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StageObject : MonoBehaviour, IQuadTreeObject
{
    /// <summary>
    /// Only enabled objects are in the list, because enabling adds an object and disabling removes
    /// it.
    /// </summary>
    static List<StageObject> _instanceList = new List<StageObject>();

    SpriteRenderer[] m_sprites;

    bool m_isChecked = false;

    Transform m_cachedTransform;

    float m_fAlpha = 1f;

    public Color ColliderColor = Color.green;

    void Awake()
    {
        m_cachedTransform = transform;
        m_sprites = GetComponentsInChildren<SpriteRenderer>();
    }

    void OnEnable()
    {
        _instanceList.Add(this);
    }

    void OnDisable()
    {
        _instanceList.Remove(this);
    }

    void overlap(Bounds bounds, float positionY)
    {
        // The query box and each sprite box go through ToVec2 so they are compared the same way.
        // The query box is also shrunk to 35% of its size, so 2 by 4 becomes 0.7 by 1.4.
        bounds.center = bounds.center.ToVec2();
        bounds.size = bounds.size.ToVec2() * 0.35f;

        for (int i = 0; i < m_sprites.Length; ++i)
        {
            Bounds spriteBounds = m_sprites[i].bounds;
            spriteBounds.center = spriteBounds.center.ToVec2();
            spriteBounds.size = spriteBounds.size.ToVec2();

            // A sprite only counts when positionY is above this object's y. The first sprite that
            // qualifies is enough to fade and return.
            if (positionY > m_cachedTransform.position.y)
            {
                if (spriteBounds.Intersects(bounds))
                {
                    // m_isChecked tracks whether the object is faded, so the fade starts only on a
                    // change and not on every call.
                    if (!m_isChecked)
                    {
                        m_isChecked = true;
                        StopCoroutine("ChangeAlpha");
                        StartCoroutine("ChangeAlpha", m_isChecked);
                    }
                    return;
                }
            }
        }

        if (m_isChecked)
        {
            m_isChecked = false;
            StopCoroutine("ChangeAlpha");
            StartCoroutine("ChangeAlpha", m_isChecked);
        }
    }

    IEnumerator ChangeAlpha(bool check)
    {
        Color color = Color.white;

        float prev;
        while (true)
        {
            prev = m_fAlpha;

            if (check)
            {
                // The alpha moves 2 per second, scaled by GameManager.timeScale. Going from 1 to
                // 0.6 takes 0.2 s at a scale of 1.
                m_fAlpha -= Time.deltaTime * GameManager.timeScale * 2f;
                if (m_fAlpha <= 0.6f)
                {
                    m_fAlpha = 0.6f;
                    break;
                }
            }
            else if (!check)
            {
                m_fAlpha += Time.deltaTime * GameManager.timeScale * 2f;
                if (m_fAlpha >= 1f)
                {
                    m_fAlpha = 1f;
                    break;
                }
            }

            for (int i = 0; i < m_sprites.Length; ++i)
            {
                color = m_sprites[i].color;
                // Dividing by the previously applied alpha and multiplying by the new one keeps
                // each sprite's own opacity in proportion. For example, a sprite at 0.5 becomes
                // 0.4 when the shared alpha goes from 1 to 0.8.
                color.a /= prev;
                color.a *= m_fAlpha;
                m_sprites[i].color = color;
            }

            yield return null;
        }


        // After the break, prev still holds the last applied value, so this pass applies the
        // clamped end value with the same ratio.
        for (int i = 0; i < m_sprites.Length; ++i)
        {
            color = m_sprites[i].color;
            color.a /= prev;
            color.a *= m_fAlpha;
            m_sprites[i].color = color;
        }
    }

    /// <summary>
    /// Called from outside with the box to test; each registered object decides on its own whether
    /// to fade.
    /// </summary>
    public static void CheckOverlap(Bounds bounds, float positionY)
    {
        for (int i = 0; i < _instanceList.Count; ++i)
        {
            _instanceList[i].overlap(bounds, positionY);
        }
    }

    public Vector2 GetPosition()
    {
        return m_cachedTransform.position;
    }

    public Color GetColliderColor()
    {
        return ColliderColor;
    }

    public void SetColliderColor(Color color)
    {
        ColliderColor = color;
    }
}
