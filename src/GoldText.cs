using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GoldText : ObjectBase
{
    private CanvasGroup m_cachedCanvasGroup;
    public Text goldCountText;

    private Vector2 m_targetPosition;

    void Awake()
    {
        m_cachedCanvasGroup = GetComponent<CanvasGroup>();
    }

    public void setGoldText(int gold, Vector2 target)
    {
        // The position is used once at the start; the text then drifts up on its own.
        m_targetPosition = target;
        m_cachedCanvasGroup.alpha = 1.0f;
        goldCountText.text = gold.ToString();
        StartCoroutine("recycleUpdate");
    }

    IEnumerator recycleUpdate()
    {
        float alpha = 1.0f;
        cachedTransform.position = m_targetPosition;

        while (true)
        {
            // The text fades in one second of unscaled game time and then goes back to the pool.
            alpha -= Time.deltaTime * 1.0f;
            m_cachedCanvasGroup.alpha = alpha;

            if(alpha <= 0)
            {
                ObjectPool.Recycle("@GoldText", cachedGameObject);
                break;
            }

            Vector2 position = cachedTransform.position.ToVec2();
            // It rises 4 units per second while fading.
            position.y += Time.deltaTime * 4.0f;
            cachedTransform.position = position;

            yield return null;
        }

    }
}
