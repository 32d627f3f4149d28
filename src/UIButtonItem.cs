/*
 * Item slot that holds at most one picked item. SetItem fills an empty slot and shows a
 * placeholder sprite, and a click uses the item and empties the slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIButtonItem : ObjectBase
{
	public InteractionObject PickItem;
	public Image ItemImage;
	public Sprite TempItemImage;

	public void Init()
	{
		ItemImage.sprite = null;
		PickItem = null;
	}


	public void OnClickItemButton()
	{
		if (PickItem != null)
		{
			PickItem.UseItem();
			PickItem = null;
			ItemImage.sprite = null;
		}
	}

	public bool SetItem(InteractionObject item)
	{
		if (PickItem != null)
		{
			return false;
		}
		ItemImage.sprite = TempItemImage;
		PickItem = item;
		return true;
	}

}
