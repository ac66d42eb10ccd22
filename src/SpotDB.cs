/*
 * Holds quest difficulty rows from a CSV asset and a lazily built static lookup over them.
 * QuestDic loads the "quest_difficulty" asset from the "csv" bundle on first access and caches it.
 * ReleaseDic drops the cache, so the next access loads the asset again.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class QuestDifficulityData
{
    public int    QUEST_ID;
    public int    DIFFICULITY_ID;
    public string NAME;
    public string SUM;
    public int    COST;
    public int    SYMBOL_ID;
    public int    STORY;
    public int    ENEMY_ID;
    public int    TURN_ATTACK;
    public int    TA_REWARD_SET_ID;
    public int    MULTI_LOTTERY_SET_ID;
    public int    MULTI_REWARD_SET_ID;
    public int    EXP;
    public int    JOB_EXP;
    public int    GOLD;
}

public class CSVQuestDifficulityData : ScriptableObject
{
    public List<QuestDifficulityData> questDifficulityData;
}

public class QUESTDIFFICULITYSTATUS
{
    static Dictionary<int, QuestDifficulityData> _questDifficulityDic = null;
    public static Dictionary<int, QuestDifficulityData> QuestDic
    {
        get
        {
            if (_questDifficulityDic == null)
            {
                _questDifficulityDic = new Dictionary<int, QuestDifficulityData>();
                var obj = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<CSVQuestDifficulityData>("csv", "quest_difficulty");
                for (int i = 0; i < obj.questDifficulityData.Count; ++i)
                {
                    var index = i;
                    // The key is the row's position in the asset list, not its QUEST_ID; for
                    // example, the third row is stored under key 2.
                    _questDifficulityDic.Add(index, obj.questDifficulityData[i]);
                }
            }
            return _questDifficulityDic;
        }
    }

    public static void ReleaseDic()
    {
        _questDifficulityDic = null;
    }
}
