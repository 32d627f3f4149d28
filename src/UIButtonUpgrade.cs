/*
 * Upgrade button that restyles itself by whether the player's gold covers the given price. When it
 * is affordable, including exactly equal gold, it uses the first sprite with shadowed text;
 * otherwise it uses the second sprite, other fixed colors and no shadow.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIButtonUpgrade : MonoBehaviour
{
	public Image ButtonBg;
	public Sprite[] ButtonSprites;

	public Graphic GfxLevelUp;
	public Graphic GfxPrice;
	public Shadow TxtShadow;


	public void Reload(int price)
	{
		if (Singleton<GameManager>.instance.Gold >= price)
		{
			ButtonBg.sprite = ButtonSprites[0];
			GfxLevelUp.color = new Color(0.7294f, 0.2705f, 0.2313f);
			GfxPrice.color = Color.white;
			TxtShadow.enabled = true;
		}
		else
		{
			ButtonBg.sprite = ButtonSprites[1];
			GfxLevelUp.color = new Color(0.6235f, 0.4313f, 0.5882f);
			GfxPrice.color = new Color(0.4941f, 0.3176f, 0.4627f);
			TxtShadow.enabled = false;
		}
	}


}
