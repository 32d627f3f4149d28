/*
 * Shows one player's status widgets above a world target. Init binds the player, hides the
 * durability widget, resets scale and fills the health bar, and Reload refreshes that fill later.
 * LateUpdate keeps the panel at the transform given to setTarget plus offset.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerUI : ObjectBase
{
    public Text playerLevel;
    public Image playerHP;
    public Image playerExp;
    public Image weaponDurability;
    public Image FollowOnImage;
    public GameObject durabilityObject;
    public CanvasGroup cachedCanvasGroup;

    private CharacterPlayer m_player;
    public Vector3 offset;
    private Transform m_target;

    public void Init(CharacterPlayer player)
    {
        m_player = player;
        durabilityObject.SetActive(false);
		cachedTransform.localScale = Vector3.one;
        playerHP.fillAmount = m_player.GetHP() / m_player.GetMaxHP();
    }

    public void Reload()
    {
        if (m_player != null)
        {
            playerHP.fillAmount = m_player.GetHP() / m_player.GetMaxHP();
        }
    }

    public void setTarget(Transform target)
    {
        m_target = target;
    }

    void LateUpdate()
    {
        // LateUpdate runs after every Update call, so the panel uses the target's position for
        // this frame.
        if (m_target != null)
            cachedTransform.position = m_target.position + offset;
    }
}
