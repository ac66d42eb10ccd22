/*
 * Builds an id-to-ItemData table from the item sheet in the csv asset bundle on first access and
 * keeps it until ReleaseDic clears it, so the next access rebuilds it from whatever bundle is
 * loaded then.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Itemの使用
/// Item.ItemDic[item_id].name;
/// Item.ItemDic[item_id].description;
/// Item.ItemDic[item_id].GetSprite();
/// </summary>
public static class Item
{
    static Dictionary<int, ItemData> _itemDic = null;
    public static Dictionary<int, ItemData> ItemDic
    {
        get
        {
            if (_itemDic == null)
            {
                _itemDic = new Dictionary<int, ItemData>();
                var csv = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<CSVItemData>("csv", "item");

                foreach (var item in csv.itemData)
                {
                    // Indexer assignment, so a repeated item_id keeps the last row instead of
                    // throwing.
                    _itemDic[item.item_id] = item;
                }
            }
            return _itemDic;
        }
    }

    public static void ReleaseDic()
    {
        _itemDic = null;
    }

    public static Sprite GetSprite(this ItemData thiz)
    {
        return SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("image", thiz.image);
    }
}
