using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 敵 (NPC) データの辞書
/// BattleEnemy.EnemyDic[enemy_id]
/// </summary>
public static class BattleEnemy
{
	static Dictionary<int, EnemyData> _enemyDic = null;

	public static Dictionary<int, EnemyData> EnemyDic
	{
		get
		{
			// 初回参照で "csv" バンドルの "enemy" から作る
			if (_enemyDic == null)
			{
				_enemyDic = new Dictionary<int, EnemyData>();
				var csv = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<CSVEnemyData>("csv", "enemy");

				foreach (var item in csv.enemyData)
				{
					_enemyDic.Add(item.enemy_id, item);
				}
			}
			return _enemyDic;
		}
	}

	/// <summary>
	/// 辞書を解除 (次の参照で読み直す)
	/// </summary>
	public static void ReleaseDic()
	{
		_enemyDic = null;
	}
}
