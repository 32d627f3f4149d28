/*
 * Keeps an enemy health bar at its target's position plus an offset set in the inspector, updating
 * after each frame's movement once setTarget has been given a transform.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyHP : ObjectBase 
{
    public Image enemyHPFull;
    public CanvasGroup cachedCanvasGroup;

    Transform m_target;

    public Vector3 offset;

    public void setTarget(Transform target)
    {
        m_target = target;
    }

    void LateUpdate()
    {
        if(m_target != null)
        {
            cachedTransform.position = m_target.position + offset;
        }
    }
}
