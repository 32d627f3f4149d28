/*
 * One selectable skill icon in a hero style's row. Reload derives the fixed id, draws the locked
 * or unlocked state and the "level/5" text. When this row is the saved selection, Reload
 * highlights it and, for active skills, marks it as pending in UIWindowOutgame.activeBridge.
 * Select only saves a new selection; drawing waits for the next Reload.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillSelectItem : MonoBehaviour
{
    public Image ButtonBg;
    public Sprite[] SpriteBg;

    public Image ActiveBg;
    public Sprite[] SpriteActive;

    public Image SkillIcon;

    public GameObject LockSkill;

    public Text TextLevel;

    public int skillStyle;
    public int LevelLock;
    public int fixedIdx;

    public bool isActive = false;
    bool isSelected = false;
    bool isLock = false;

    public void Reload(int idx)
    {
        // Only items that have an ActiveBg image count as active skills.
        isActive = ActiveBg != null;

        if (NSPlayerPrefs.GetInt("PlayerSelectedSkill", 0) == idx)
        {
            Singleton<StatManager>.instance.currentSkillIdx = idx;
        }


        // Style 0 and row 2 give (0 + 1) * 100 + 2 = 102.
        fixedIdx = (skillStyle + 1) * 100 + idx;

        RectTransform bgRect = ButtonBg.GetComponent<RectTransform>();

        if (Singleton<LevelManager>.instance.getHeroLevel() >= LevelLock)
        {
            LockSkill.SetActive(false);
            isLock = false;
            TextLevel.color = Color.white;
            SkillIcon.color = Color.white;

            // An unlocked skill is raised to level 1 the first time, so the text below reads at
            // least 1/5.
            if (NSPlayerPrefs.GetInt("PlayerSkillLevel" + fixedIdx, 0) == 0) {
                NSPlayerPrefs.SetInt("PlayerSkillLevel" + fixedIdx, 1);
            }
        }
        else
        {
            LockSkill.SetActive(true);
            isLock = true;
			TextLevel.color = Color.red;
			SkillIcon.color = new Color(0.3176f,0.3176f,0.3176f,0.7176f);
        }
        TextLevel.text = NSPlayerPrefs.GetInt("PlayerSkillLevel" + fixedIdx, 0).ToString()+"/5";

        if (NSPlayerPrefs.GetInt("PlayerSelectedSkill", 0) == idx)
        {
			PlayerPrefs.SetInt("PlayerSelectedSkill", idx);

			ButtonBg.sprite = SpriteBg[1];

			if (isActive)
			{
				// Shows SpriteActive[2] if any of the three active slots holds this id, otherwise
				// [1].
				for (int i = 0; i < 3; i++)
				{
					if (NSPlayerPrefs.GetInt("PlayerActiveSkill" + i, 0) == fixedIdx)
					{
						ActiveBg.sprite = SpriteActive[2];
						break;
					}
					else
					{
						ActiveBg.sprite = SpriteActive[1];
					}
				}
			}
			// Selected items grow to 40 by 40; the others are 36 by 36.
			bgRect.sizeDelta = new Vector2(40f, 40f);



			isSelected = true;

			string nameLocal = string.Empty;
            string descLocal = string.Empty;

            nameLocal = Singleton<StatManager>.instance.getSkillData(fixedIdx).name;
            descLocal = Singleton<StatManager>.instance.getSkillData(fixedIdx).description;

			if (isActive) // 액티브 스킬일 경우
			{
				// A selected active skill becomes the item that SkillSelectActive places on its
				// next click.
				UIWindowOutgame.Instance.activeBridge = this;
			}
		}
		else
		{
            if(isActive)
			    ActiveBg.sprite = SpriteActive[0];
			ButtonBg.sprite = SpriteBg[0];
			ButtonBg.GetComponent<RectTransform>().sizeDelta = new Vector2(36f, 36f);
			isSelected = false;
		}
	}

	public void Select(int idx)
    {
        // Reselecting the current item or picking a locked one changes nothing.
        if (NSPlayerPrefs.GetInt("PlayerSelectedSkill", 0) == idx || isLock)
            return;

        PlayerPrefs.SetInt("PlayerSelectedSkill", idx);
    }

    public void IconUpdate(Sprite icon)
    {
        SkillIcon.sprite = icon;
    }
}
