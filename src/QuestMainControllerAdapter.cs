/*
 * Adapts a story quest to the play-style screen's interface. Name and ID come from the quest data,
 * while cost and clear conditions come from its difficulty data. Difficulty is never empty, so the
 * screen always shows it. The episode number and the title are both taken from the quest NAME
 * through QuestMainController's static helpers.
 */
using UnityEngine;

public class QuestMainControllerAdapter :  IQuestMainAdapter
{  
    private readonly QuestMainController questmaincontroller;
    private int someCompleteFlag;
    private QuestData questdata;
    private QuestDifficulityData questdifficulitydata;
    
    public QuestMainControllerAdapter(QuestMainController questMainController,int someCompleteFlag, QuestData qstData, QuestDifficulityData qstDiffData)
    {
        questmaincontroller = questMainController;
        this.someCompleteFlag = someCompleteFlag;
        questdata = qstData;
        questdifficulitydata = qstDiffData;
    }

    public int QuestID => questdata.QUEST_ID;
    public string Difficulty => SingletonMonoBehaviour<UserData>.Instance.IsHard ? "Hard" : "Normal";
    public string EpisodeNumber => QuestMainController.GetEpisodeNumber(questdata.NAME);
    public string QuestName => QuestMainController.GetEpisodeText(questdata.NAME);
    public int LPCost => questdifficulitydata.COST;
    public string ClearConditions => questdifficulitydata.SUM;
    public int MissionStatus => someCompleteFlag;
    /// <summary>
    /// The background is the map sprite of the controller's current page, looked up by NowPageID.
    /// </summary>
    public Sprite GetBgSprite() => questmaincontroller.GetPageMapDataDic[questmaincontroller.NowPageID].GetMapSprite;
    
    public void StartBattle()
    {
        SingletonMonoBehaviour<UserData>.Instance.StageName = questdata.NAME;
        //クリアしていない状態に挑戦する場合
        SingletonMonoBehaviour<UserData>.Instance.LastClearChallengeID = 0;

        // The connect call below reads this quest ID back from the user data, so it must be
        // written first.
        SingletonMonoBehaviour<UserData>.Instance.LastClearQuestID = questdata.QUEST_ID;
        questmaincontroller.ConnectQst1210(SingletonMonoBehaviour<UserData>.Instance.NowSelectDeckID, SingletonMonoBehaviour<UserData>.Instance.LastClearQuestID, SelectQuestMode.Battle);
    }

    public void InitQuestBatlleDetail(QuestBatlleDetail detailPopUp)
    {
        detailPopUp.Init(questdifficulitydata,questdata.QUEST_ID,questmaincontroller.Battlerecordlist);
    }
}
