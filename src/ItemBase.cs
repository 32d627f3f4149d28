/*
 * ItemData holds one item's values, and ItemBase is an object that carries that data along with a
 * callback stored through SetCallback.
 */
using UnityEngine;
using UnityEngine.Events;

public class ItemData
{
    public int ItemID;
    public string ItemName;
    public ItemManager.ItemType Type;
    public float Damage;
    public float Range;
    public float Radius;
}

public class ItemBase : ObjectBase {

    public ItemData ItemInfo;

    UnityAction callback;

    public void SetCallback(UnityAction _action)
    {
        callback = _action;
    }
}
