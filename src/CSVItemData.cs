/*
 * Serializable item row, with item_type kept as a string and num_max as an int, listed in a
 * ScriptableObject asset.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ItemData
{
	public int item_id;
	public string name;
	public string sum;
	public string image;
	public string item_type;
	public int num_max;
}

public class CSVItemData : ScriptableObject
{
    public List<ItemData> itemData;
}
