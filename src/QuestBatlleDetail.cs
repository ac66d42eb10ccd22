/*
 * Fills the battle detail popup with the victory conditions and up to three mission rows, taken
 * from either challenge or normal quest records. Each overload filters the records for the quest
 * and takes the first three matches in list order. For each row it sets the crystal reward image,
 * the mission name and a medal that shows for non-zero status. Rows without a record have all
 * three parts hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// クエストのバトルの詳細
/// </summary>
public class QuestBatlleDetail : MonoBehaviour
{
    [SerializeField]
    private Text VictoryConditionsText = null;

    [SerializeField]
    private Text[] BattleRecord = null;

    [SerializeField]
    private Image[] BattleMedal = null;
    
    /// <summary>
    /// Defaults to three slots. The row loops index all three arrays from 0 to 2, so each array
    /// needs at least three entries.
    /// </summary>
    [SerializeField]
    private Image[] BattleReward = new Image[3];

    /// <summary>
    /// 情報初期化
    /// </summary>
    public void Init(ChallengeQuestData chlQstData,List<BattleRecordListChallenge> chlBtlRecordLst)
    {
        VictoryConditionsText.text = chlQstData.SUM;

        int cid = chlQstData.CHALLENGE_ID;
        int qid = chlQstData.QUEST_ID;

        // Advanced quests share the records of their challenge's ADVANCE 1 quest. For example, a
        // quest in challenge 5 with ADVANCE 2 filters by that base quest's ID, or keeps its own ID
        // if no base quest is found.
        if (chlQstData.ADVANCE > 0)
        {
            var baseQuest = CHALLENGEQUESTSTATUS.ChallengeQuest.FirstOrDefault(x => x.CHALLENGE_ID == cid && x.ADVANCE == 1);
            if (baseQuest != null)
            {
                qid = baseQuest.QUEST_ID;
            }
        }
        
        // ミッションごとの情報
        List<BattleRecordListChallenge> records = chlBtlRecordLst.FindAll(x => x.challenge_id == cid && x.quest_id == qid);
        
        for (int i = 0; i < 3; i++)
        {
            // Any matches past the third are ignored.
            BattleRecordListChallenge record = records.Count > i ? records[i] : null;

            if(record != null)
            {
                BattleReward[i].sprite = SingletonMonoBehaviour<ItemDataManager>.Instance.GetImage("CRYSTAL", 0);
                BattleRecord[i].text = record.name;
                bool medalValid = record.status != 0 ? true : false;
                BattleMedal[i].gameObject.SetActive(medalValid);
            }
            else
            {
                BattleReward[i].gameObject.SetActive(false);
                BattleRecord[i].gameObject.SetActive(false);
                BattleMedal[i].gameObject.SetActive(false);
            }
           
        }
    }

    public void Init(QuestDifficulityData qstDiffData, int qstID, List<BattleRecordList> btlRecordLst)
    {
        VictoryConditionsText.text = qstDiffData.SUM;

        // Records are kept per difficulty: 1 is used in hard mode and 0 otherwise.
        int diffID = SingletonMonoBehaviour<UserData>.Instance.IsHard ? 1 : 0;

        // ミッションごとの情報
        List<BattleRecordList> records = btlRecordLst.FindAll(x => x.quest_id == qstID && x.difficulty_id == diffID);
        for (int i = 0; i < 3; i++)
        {
            BattleRecordList record = records.Count > i ? records[i] : null;

            if(record != null)
            {
                BattleReward[i].sprite = SingletonMonoBehaviour<ItemDataManager>.Instance.GetImage("CRYSTAL", 0);
                BattleRecord[i].text = records[i].name;
                bool medalValid = records[i].status != 0 ? true : false;
                BattleMedal[i].gameObject.SetActive(medalValid);
            }
            else
            {
                BattleReward[i].gameObject.SetActive(false);
                BattleRecord[i].gameObject.SetActive(false);
                BattleMedal[i].gameObject.SetActive(false);
            }
        }
    }
}
