/*
 * Parses the item table text into ItemData records keyed by ItemID and spawns item objects from
 * the pool by item name. SetData must run before any lookup. GetItemData logs and returns null
 * when an ID is missing.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class ItemManager : Singleton<ItemManager> {
    public enum ItemType
    {
        EQUIPED_WEAPON, MOUNTED_ITEM, THROWING_ITEM, LENGTH
    }

    Dictionary<int, ItemData> itemInfoDic = new Dictionary<int, ItemData>();
    public void SetData(string content) {
        // Expects tab-separated lines with a header row. Carriage returns are stripped first so
        // the last column still parses, and line breaks at the end make no blank last row.
        if (!string.IsNullOrEmpty(content))
        {            
            string[] lines = content.TrimEnd('\r', '\n').Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                lines[i] = lines[i].Replace("\r", string.Empty);
            }
            
            for (int i = 1; i < lines.Length; i++)
            {
                string[] row = lines[i].Split('\t');


                ItemData itemInfo = new ItemData();
                // The columns are ID, name, type and a slash-separated stats cell. A later row
                // with the same ID replaces the earlier one.
                itemInfo.ItemID = int.Parse(row[0]);
                itemInfo.ItemName = row[1];
                itemInfo.Type = row[2].ToEnum(ItemType.EQUIPED_WEAPON);

                string[] splitStr2 = row[3].Split('/');
                // The stats cell holds damage, range and radius in that order: "10/2.5/1" gives
                // 10, 2.5 and 1.
                float[] applyData = splitStr2.Select(a => float.Parse(a, CultureInfo.InvariantCulture)).ToArray();
                itemInfo.Damage = applyData[0];
                itemInfo.Range = applyData[1];

                itemInfo.Radius = applyData[2];

                itemInfoDic[itemInfo.ItemID] = itemInfo;
            }
        }
    }

    public void Init()
    {
        
    }

    public ItemData GetItemData(int id) {
        if (itemInfoDic.ContainsKey(id))
        {
            return itemInfoDic[id];
        }

        Debug.Log("no item data");
        return null;
    }

    public ItemBase CreateItem(int id, Vector2 pos) {
        ItemData data = GetItemData(id);

        // The pool key is the item name with an "@" prefix.
        string itemName = "@"+data.ItemName;

        // The item is spawned at the origin under the current stage's transform, then moved to
        // pos.
        ItemBase returnValue = ObjectPool.Spawn(itemName, Vector3.zero, StageManager.Instance.CurrentStage.cachedTransform).GetComponent<ItemBase>();
        
        returnValue.cachedTransform.position = pos;
        
        return returnValue;
    }
}
