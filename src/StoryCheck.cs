/*
 * Sets up episode selection for one map symbol. Init points the back button to quest select,
 * builds the reached quests and difficulty rows for the symbol, and shows the mode and area name.
 * It then passes both lists as arrays to EpisodeSelect. Each list keeps quests with QUEST_ID no
 * more than one past the last cleared quest of the current mode, sorted highest first.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class StoryCheck : MonoBehaviour
{
    [SerializeField]
    private Text AreaName;
    [SerializeField]
    private EpisodeSelect Episodeselect;

    [SerializeField]
    private Text DifficulityText;


    QuestMainController controller;

    List<QuestData> qstDataLst = new List<QuestData>();
    List<QuestDifficulityData> qstDiffDataLst = new List<QuestDifficulityData>();

    public void Init(int symbleID , QuestMainController qstController){

        controller = qstController;
        controller.SetBackBtnType(BackBtnType.QuestSelect);

        SingletonMonoBehaviour<Header>.Instance.Initalize(SingletonMonoBehaviour<UserData>.Instance.Nodehead  , string.Empty);

        CrerateQstDataLst (symbleID);
        CreateQstDiffDataLst (symbleID);

        // After the descending sort, index 0 is the highest reached quest; the list needs at least
        // one entry for this line to succeed.
        controller.NowPageID = qstDataLst[0].PAGE_ID;

        DifficulityText.text = SingletonMonoBehaviour<UserData>.Instance.IsHard ? "Hard" : "Normal";

        AreaName.text = MAPSTATUS.MapDic[symbleID].NAME;

        Episodeselect.SetController = controller;

        Episodeselect.Init (qstDataLst.ToArray () , qstDiffDataLst.ToArray ());

    }

    void CreateQstDiffDataLst (int symbleID)
    {
        qstDiffDataLst.Clear ();

        foreach (QuestDifficulityData data in QUESTDIFFICULITYSTATUS.QuestDic.Values)
        {
            int index = 0;
            int difficulityCnst = 0;

            if (SingletonMonoBehaviour<UserData>.Instance.IsHard)
            {
                // Allows the next unplayed quest as well; for example, ClearQuestIDHard 12 admits
                // quests up to 13.
                index = SingletonMonoBehaviour<UserData>.Instance.ClearQuestIDHard + 1;
                difficulityCnst  = 1;
            }
            
            else
            {
                index = SingletonMonoBehaviour<UserData>.Instance.ClearQuestID + 1;
                difficulityCnst  = 0;
            }
            

            // The difficulty rows are also filtered to DIFFICULITY_ID 1 in hard mode and 0 in
            // normal mode, while the QuestData list applies no such filter.
            if (data.SYMBOL_ID == symbleID && data.DIFFICULITY_ID == difficulityCnst && data.QUEST_ID <= index)
            {
                qstDiffDataLst.Add (data);
            }
            
        }
        
        qstDiffDataLst.Sort ((data1 , data2)=>{

            // Subtracting the ids gives a descending order; for example, 13 sorts before 12.
            return data2.QUEST_ID - data1.QUEST_ID;

        });
    }

    void CrerateQstDataLst (int symbleID)
    {
        qstDataLst.Clear ();

        foreach (QuestData data in QUESTSTATUS.QuestDic.Values)
        {
            


            int index = 0;

            if (SingletonMonoBehaviour<UserData>.Instance.IsHard)
            {
                index = SingletonMonoBehaviour<UserData>.Instance.ClearQuestIDHard + 1;
                
            }
            else
            {
                index = SingletonMonoBehaviour<UserData>.Instance.ClearQuestID + 1;
            }
            

            if (data.SYMBOL_ID == symbleID && data.QUEST_ID <= index)
            {
                qstDataLst.Add (data);
            }
        }
        qstDataLst.Sort ((data1 , data2)=>{
            return data2.QUEST_ID - data1.QUEST_ID;
        });
    }
}
