/*
 * Holds quest rows loaded from the "quest" asset in the "csv" bundle, and builds a static lookup
 * keyed by QUEST_ID on first access. ReleaseDic drops the lookup, so the next access loads it
 * again.
 */
using UnityEngine;
using System.Collections.Generic;
using Rect = UnityEngine.Rect;
using System;

#region QuestData
[System.Serializable]
public class QuestData {
	public int QUEST_ID;//クエストID
	public int OPEN_ID;//メニューで表示されるID
	public int SYMBOL_ID;//マップのマーク番号
	public int PAGE_ID;//どのマップページに属するか
	public string NAME;//クエスト名

	public QuestData() { }
}
#endregion

#region CSVQuestData
public class CSVQuestData : ScriptableObject {

	public List<QuestData> questData;

	public CSVQuestData() { }

}
#endregion

public class QUESTSTATUS {
	public QUESTSTATUS() { }
	private static Dictionary<int, QuestData> _questDic = null;
	public static Dictionary<int, QuestData> QuestDic {
		get {
			// The dictionary is built once and reused until ReleaseDic clears it.
			if (_questDic == null) {
				_questDic = new Dictionary<int, QuestData>();
				CSVQuestData questData = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<CSVQuestData>("csv", "quest");

				foreach (var data in questData.questData) {
					int key = data.QUEST_ID;
					// Dictionary.Add throws on a repeated QUEST_ID, so each row must have a unique
					// ID.
					_questDic.Add(key, data);
				}
			}

			return _questDic;
		}
	}

    /// <summary>
    /// close
    /// </summary>
	public static void ReleaseDic() {
		_questDic = null;
	}
}
