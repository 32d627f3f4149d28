/*
 * Keeps one shared combo counter on screen that shows the new count on each hit and hides when the
 * combo resets.
 */
using UnityEngine;
using UnityEngine.UI;

public class ComboText : ObjectBase
{
    public static ComboText instance;

    public int combo;
    public Text countText;

    void Awake()
    {
        instance = this;
        cachedGameObject.SetActive(false);
    }

    public void increaseCombo()
    {
        combo++;
        // Switching off and back on runs the object's disable and enable callbacks, so anything
        // started on enable replays for every hit.
        cachedGameObject.SetActive(false);
        countText.text = combo.ToString();
        cachedGameObject.SetActive(true);
    }

    public void resetCombo()
    {
        combo = 0;
        cachedGameObject.SetActive(false);
    }
}
