/*
 * Button for an active-skill slot, saved under "PlayerActiveSkill" + idx. It works with
 * UIWindowOutgame.activeBridge, which holds a skill item waiting to be placed. With nothing
 * pending, Reload shows either an empty animated slot or the saved skill's icon, and a click
 * clears the slot. With an item pending, a click stores its id and icon here, clears the pending
 * item and stops the animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillSelectActive : ObjectBase
{
    public Image buttonImage;
    public Sprite[] buttonSprites;
    public Image iconIamge;

    public void Reload(int idx)
    {
        bool isActived = NSPlayerPrefs.GetInt("PlayerActiveSkill" + idx, 0) != 0;
        bool isRegistered = UIWindowOutgame.Instance.activeBridge != null;

        if (!isActived && !isRegistered)
        {
            buttonImage.sprite = buttonSprites[0];
            iconIamge.sprite = null;
            cachedAnimation.Play();
        }
        else if (isActived && !isRegistered)
        {
            float storedSkillIdx = NSPlayerPrefs.GetInt("PlayerActiveSkill" + idx, 0);

            // Decodes the stored id: 203 gives hero index (int)(2.03 % 10) - 1 = 1 and skill index
            // 3 - 1 = 2.
            int heroIdx = (int)((storedSkillIdx / 100f) % 10) - 1;
            int skillIdx = (int)(storedSkillIdx % 10) - 1;

            iconIamge.sprite = UIWindowOutgame.Instance.HeroStyleList[heroIdx].skillSprites[skillIdx];

            buttonImage.sprite = buttonSprites[1];
        }
    }

    public void OnClickSkill(int idx)
    {
        if (NSPlayerPrefs.GetInt("PlayerActiveSkill" + idx, 0) == 0 && UIWindowOutgame.Instance.activeBridge == null)
        {
            buttonImage.sprite = buttonSprites[0];
            iconIamge.sprite = null;
        }
        else if (NSPlayerPrefs.GetInt("PlayerActiveSkill" + idx, 0) != 0 && UIWindowOutgame.Instance.activeBridge == null)
        {
            buttonImage.sprite = buttonSprites[0];
            NSPlayerPrefs.SetInt("PlayerActiveSkill" + idx, 0);
            iconIamge.sprite = null;
        }
        else
        {
            SkillSelectItem pendingItem = UIWindowOutgame.Instance.activeBridge;

            buttonImage.sprite = buttonSprites[1];
            NSPlayerPrefs.SetInt("PlayerActiveSkill" + idx, pendingItem.fixedIdx);
            iconIamge.sprite = pendingItem.SkillIcon.sprite;

            UIWindowOutgame.Instance.activeBridge = null;
            cachedAnimation.Stop();
            // Also sets the slot's x to 250 and keeps its y.
            transform.localPosition = new Vector2(250f, transform.localPosition.y);
        }
    }
}
