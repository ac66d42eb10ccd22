/*
 * Presents a rival from the adventurer matching list as a quest, so the play-style screen can show
 * and start it through the shared adapter interface. Most values are fixed: there is no LP cost,
 * no difficulty or episode text, and the mission status is -1, so the screen hides those parts.
 * Only the name comes from the rival info.
 */
using System;
using UnityEngine;

public class AdventurerSceneManagerAdapter : IQuestMainAdapter
{ 
    private readonly AdventurerSceneManager adventurerSceneManager;
    private readonly MatchingListLEG1110 rivalInfo;
    public AdventurerSceneManagerAdapter(AdventurerSceneManager adventurerSceneManager, MatchingListLEG1110 rivalInfo)
    {
        // Rejects a manager that tests false, such as null, because StartBattle calls it later.
        if (!adventurerSceneManager)
        {
            throw new ArgumentException();
        }
        
        this.adventurerSceneManager = adventurerSceneManager;
        this.rivalInfo = rivalInfo;
    }
    
    public int QuestID => 0;
    public string Difficulty => string.Empty;
    public string EpisodeNumber => string.Empty;
    public string QuestName => rivalInfo.name;
    public int LPCost => 0;
    public string ClearConditions => "敵のライフを0にする";
    public int MissionStatus => -1;
    public Sprite GetBgSprite() => SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("image", "challenge_bg_01");
    public void StartBattle()
    {
        string StageName = string.Empty;
        SingletonMonoBehaviour<UserData>.Instance.StageName = StageName;
        //クリアしていない状態
        SingletonMonoBehaviour<UserData>.Instance.LastClearChallengeID = 0;
        SingletonMonoBehaviour<UserData>.Instance.LastClearQuestID = 2;

        adventurerSceneManager.BattleStart(SingletonMonoBehaviour<UserData>.Instance.NowSelectDeckID, rivalInfo.number);
    }

    public void InitQuestBatlleDetail(QuestBatlleDetail detailPopUp)
    {
    }
}
