/*
 * Pooled label that prints one damage value and stays 1.5 units above its target until recycle
 * returns it to the "@DamageText" pool.
 */
using UnityEngine;
using UnityEngine.UI;

public class DamageText : ObjectBase
{
    public Text damageText;

    private Transform m_target;

    private Vector2 m_offset;

    void Awake()
    {
        m_offset = new Vector2(0, 1.5f);
    }

    public void setDamage(float damage, Transform target)
    {
        // The "f0" format rounds to a whole number, so 12.6 shows as "13".
        damageText.text = damage.ToString("f0");
        m_target = target;
    }

    public void recycle()
    {
        ObjectPool.Recycle("@DamageText", cachedGameObject);
    }

    void LateUpdate()
    {
        // The result is a Vector2 sum written into a 3D position, so the label's z becomes 0 each
        // frame.
        cachedTransform.position = m_target.position.ToVec2() + m_offset;
    }
}
