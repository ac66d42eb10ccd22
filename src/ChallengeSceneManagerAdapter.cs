/*
 * Adapts a challenge quest to the play-style screen's interface. Cost, clear conditions and IDs
 * come from the challenge quest data, and the mission flag is passed through unchanged.
 * StartBattle records the stage and IDs in the user data before asking the challenge scene manager
 * to connect. The detail popup is filled from the quest data and the stored battle records.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChallengeSceneManagerAdapter : IQuestMainAdapter
{ 
    private readonly ChallengeSceneManager challengeSceneManager;
    private int someCompleteFlag;
    private ChallengeQuestData challengequestdata;
    private string questName;
    private List<BattleRecordListChallenge> battleRecords;
    public ChallengeSceneManagerAdapter(ChallengeSceneManager challengeSceneManager, int someCompleteFlag, ChallengeQuestData chlQstData,string questName,List<BattleRecordListChallenge> records)
    {
        this.challengeSceneManager = challengeSceneManager;
        this.someCompleteFlag = someCompleteFlag;
        challengequestdata = chlQstData;
        this.questName = questName;
        // A null list becomes an empty one, so the detail popup's filtering never receives null.
        battleRecords = records ?? new List<BattleRecordListChallenge>();
    }
    
    public int QuestID => challengequestdata.QUEST_ID;
    public string Difficulty => string.Empty;
    public string EpisodeNumber => string.Empty;
    /// <summary>
    /// A name given to the constructor wins; otherwise the quest data's NAME is shown.
    /// </summary>
    public string QuestName => questName ?? challengequestdata.NAME;
    public int LPCost => challengequestdata.COST;
    public string ClearConditions => challengequestdata.SUM;
    public int MissionStatus => someCompleteFlag;
    public Sprite GetBgSprite() => SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("image", "challenge_bg_01");

    public void StartBattle()
    {

        SingletonMonoBehaviour<UserData>.Instance.StageName = challengequestdata.NAME;
        SingletonMonoBehaviour<UserData>.Instance.LastClearChallengeID = challengequestdata.CHALLENGE_ID;
        SingletonMonoBehaviour<UserData>.Instance.LastClearQuestID = challengequestdata.QUEST_ID;
        // The IDs are read back from the user data just written, so the assignments above must
        // come first.
        challengeSceneManager.ConnectChl1210(SingletonMonoBehaviour<UserData>.Instance.LastClearChallengeID, SingletonMonoBehaviour<UserData>.Instance.LastClearQuestID, SingletonMonoBehaviour<UserData>.Instance.NowSelectDeckID, SelectQuestMode.Battle);
    }

    public void InitQuestBatlleDetail(QuestBatlleDetail detailPopUp)
    {
        detailPopUp.Init(challengequestdata,battleRecords);
    }
}
