/*
 * Response body with a result, the cleared quest and difficulty ids, gold, job data, a
 * RewardQST1220 reward, battle records and card data.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class NodeDataQST1220
{

    public int result { get; set; }
    public int clear_quest_id { get; set; }
    public int clear_difficulty_id { get; set; }
    public int gold { get; set; }
    public List<UserJobData> user_job_data { get; set; }
    public RewardQST1220 reward { get; set; }
    public List<BattleRecordList> battle_record_list { get; set; }
    public List<UserCardData> user_card_data { get; set; }

}
