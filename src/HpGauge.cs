/*
 * Fills an attached UI Image by the target character's HP fraction each frame; e.g. 30 of 120 HP
 * gives a fill of 0.25.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpGauge : MonoBehaviour
{
    public Character Target;
    private Image gauge;

    private void Awake()
    {
        gauge = GetComponent<Image>();
    }

    private void Update()
    {
        if (gauge != null)
        {
            gauge.fillAmount = Target.GetHP() / Target.GetMaxHP();
        }
    }
}
