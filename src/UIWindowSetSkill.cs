/*
 * Shows a skill's icon in a window and stores its index, exposing the most recently awakened
 * window through a static instance so other code can open it or refresh its slots.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIWindowSetSkill : UIWindow
{
	public static UIWindowSetSkill instance;
    
    public int cachedSkilIndex;
   
	public Image skillIconImage;
    public GameObject[] slots;	

    public override void Awake()
    {
        instance = this;
        base.Awake();
    }

    public void openSetSkill(int skillIndex, Sprite skillIcon)
    {
        this.skillIconImage.sprite = skillIcon;
        // Stored so later code can read which skill was chosen after the window opens.
        this.cachedSkilIndex = skillIndex;
        this.open();
    }

    public void refeshSlots()
    {
        for (int i = 0; i < slots.Length; i++)
        {
            // Deactivating then reactivating each slot makes Unity call OnDisable and OnEnable on
            // its components, so they run their enable-time setup again.
            slots[i].SetActive(false);
            slots[i].SetActive(true);
        }
    }
}
