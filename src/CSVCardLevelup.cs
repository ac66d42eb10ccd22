/*
 * Serializable level-up row with rarity, level, gold and need_count, and the ScriptableObject that
 * holds a list of these rows.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CardLevelupData
{
	public int rarity;
	public int level;
	public int gold;
	public int need_count;
}

public class CSVCardLevelup : ScriptableObject
{
    public List<CardLevelupData> cardLevelupData;
}
