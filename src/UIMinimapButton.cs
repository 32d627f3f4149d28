/*
 * Minimap toggle. The map starts shown, so the first click tweens the button to 130×110 over 0.3
 * seconds and hides the map image, and the next click restores 310×155.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIMinimapButton : ObjectBase
{
	public RectTransform ButtonTrans;
	public RawImage MapImage;

	private bool IsMapActive = true;


	public void OnClickMinimapButton()
	{
		IsMapActive = !IsMapActive;
		
		if (IsMapActive)
		{
			ButtonTrans.DOSizeDelta(new Vector2(310f, 155f), 0.3f);
			MapImage.enabled = true;
		}
		else
		{
			ButtonTrans.DOSizeDelta(new Vector2(130f, 110f), 0.3f);
			MapImage.enabled = false;
		}
	}


}
