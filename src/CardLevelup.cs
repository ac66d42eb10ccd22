/*
 * Loads the level-up rows from the "cardlevelup" asset in the "csv" bundle into a static
 * dictionary on first access. GetData and GetMaxLevel look rows up by rarity and level. ReleaseDic
 * drops the dictionary so the next access reloads it.
 */
using UnityEngine;
using System.Collections.Generic;

public static class CardLevelup
{
	// Dictionaryをメンバではなく、プロパティにすることで、初回起動時のみ内部構築が動くようにしている
	public static Dictionary<string, CardLevelupData> CardLevelupDic
	{
		get
		{
			if (_cardLevelupDic == null) {
				_cardLevelupDic = new Dictionary<string, CardLevelupData>();
				CSVCardLevelup	levelupList = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<CSVCardLevelup>("csv", "cardlevelup");
				foreach(var data in levelupList.cardLevelupData) {
					// A later row with the same rarity and level overwrites an earlier one.
					_cardLevelupDic[getKey(data.rarity, data.level)] = data;
				}
			}
			return _cardLevelupDic;
		}
	}

	public static void ReleaseDic()
	{
		_cardLevelupDic = null;
	}

	/// <summary>
	/// カードレベルアップの必要結晶量をゲットする
	/// </summary>
	/// <returns>The data.</returns>
	/// <param name="rarity">Rarity.</param>
	/// <param name="level">Level.</param>
	public static CardLevelupData GetData(int rarity, int level)
	{
		CardLevelupData	data;
		// 現在のレベルを指定して、該当データが無ければnull
		if (CardLevelupDic.TryGetValue(getKey(rarity, level), out data)) {
			return data;
		} else {
			return null;
		}
	}


	/// <summary>
	/// そのレアリティの上限レベルを求める。データの無い最小のレベルを返す。
	/// </summary>
	/// <returns>The level.</returns>
	/// <param name="rarity">Rarity.</param>
	public static int GetMaxLevel(int rarity)
	{
		// Counts up from 1 to the first missing level: rows for levels 1 to 4 give 5, and no rows
		// at all give 1.
		int lv = 1;
		while (GetData(rarity, lv) != null) {
			lv++;
		}
		return lv;
	}

	
	/// <summary>
	/// Rarity 3, level 2 gives "3-2".
	/// </summary>
	static string getKey(int rarity, int level)
	{
		return string.Format("{0}-{1}", rarity, level);
	}



	static Dictionary<string, CardLevelupData>	_cardLevelupDic = null;
}
