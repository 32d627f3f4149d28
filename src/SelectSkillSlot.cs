/*
 * One of three skill slots saved as a comma list under "Skill_Slot", where 0 means empty. OnEnable
 * shows the stored skill's icon or the empty icon. setSlot puts the window's chosen skill into
 * this slot and refreshes all slots.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectSkillSlot : MonoBehaviour
{
    public Image iconImage;
    public Sprite emptyIcon;
    public int skillIndex;
    public int slotIndex;

    void OnEnable()
    {
        string temp = NSPlayerPrefs.GetString("Skill_Slot", "0,0,0");
        string[] Strings = temp.Split(',');
        skillIndex = int.Parse(Strings[slotIndex]);

        if (skillIndex != 0)
            iconImage.sprite = Singleton<StatManager>.instance.getSkillData(skillIndex).sprite;
        else
            iconImage.sprite = emptyIcon;
    }

    public void setSlot()
    {
        skillIndex = UIWindowSetSkill.instance.cachedSkilIndex;

        string temp = NSPlayerPrefs.GetString("Skill_Slot", "0,0,0");
        // The text replace clears the id wherever it already sits: choosing 205 for slot 2 turns
        // "205,0,0" into "0,0,205".
        temp = temp.Replace(skillIndex.ToString(), "0");

        string[] Strings = temp.Split(',');

        Strings[slotIndex] = skillIndex.ToString();

        string str = Strings[0] + "," + Strings[1] + "," + Strings[2];

        NSPlayerPrefs.SetString("Skill_Slot", str);
        UIWindowSetSkill.instance.refeshSlots();
    }
}
