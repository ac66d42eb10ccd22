/*
 * Serializable enemy deck row with ten card slots, each stored as a pair of card_idN and card_lvN
 * fields numbered 0 to 9. Its ScriptableObject holds a list of these rows.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EnemyDeckData
{
	public int enemy_id;
	/// <summary>
	/// Slots are separate fields rather than an array, so reading every slot means naming each
	/// field.
	/// </summary>
	public int card_id0;
	public int card_lv0;
	public int card_id1;
	public int card_lv1;
	public int card_id2;
	public int card_lv2;
	public int card_id3;
	public int card_lv3;
	public int card_id4;
	public int card_lv4;
	public int card_id5;
	public int card_lv5;
	public int card_id6;
	public int card_lv6;
	public int card_id7;
	public int card_lv7;
	public int card_id8;
	public int card_lv8;
	public int card_id9;
	public int card_lv9;
}

public class CSVEnemyDeckData : ScriptableObject
{
    public List<EnemyDeckData> enemyDeckData;
}
