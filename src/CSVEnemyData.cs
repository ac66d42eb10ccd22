using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 敵 (NPC) データ
/// カードは id 0 で空き、メッセージ・SE は "0" でなし
/// </summary>
[System.Serializable]
public class EnemyData
{
	public int enemy_id;
	public string name;
	public string image;		// "enemy" バンドルのバトル画像
	public string vs_image;		// "enemy" バンドルの VS 画像
	public int sp1;				// 必殺技 ID (0 はなし)
	public int turn;			// このターンを越えたら敵の負け (0 は無制限)
	public int card1_id;
	public int card1_lv;
	public int card2_id;
	public int card2_lv;
	public int card3_id;
	public int card3_lv;
	public int card4_id;
	public int card4_lv;
	public int card5_id;
	public int card5_lv;
	public string ai;			// AI スクリプト (BattleAI.BattleAIList)
	public string[] messageArray;	// AI のメッセージ番号 1～ で参照
	public string[] seArray;		// AI の SE 番号 1～ で参照
	public string winMessage;	// プレイヤー勝利時のセリフ
	public string winSE;
	public string loseMessage;	// プレイヤー敗北時のセリフ
	public string loseSE;
}

public class CSVEnemyData : ScriptableObject
{
	public List<EnemyData> enemyData;
}
