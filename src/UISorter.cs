/*
 * Copies sortingLayer and orderInLayer onto cachedRenderer, writing each only when it differs from
 * the value last applied, then disables itself so the check runs once per enable.
 */
using UnityEngine;

public class UISorter : MonoBehaviour
{
    public string sortingLayer;
    public Renderer cachedRenderer;

    string m_sortingLayerApplied;
    public int orderInLayer;
    public int prevOder;
    void Update()
    {
        if (m_sortingLayerApplied != sortingLayer)
        {
            m_sortingLayerApplied = sortingLayer;
            cachedRenderer.sortingLayerName = sortingLayer;
        }

        if (prevOder != orderInLayer)
        {
            cachedRenderer.sortingOrder = orderInLayer;
            prevOder = orderInLayer;
        }
        enabled = false;
    }
}
