/*
 * Response body shape holding a result, challenge data, gold, job data, a RewardQST1220 reward,
 * members, battle records and item data.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class NodeDataCHL1220
{
    public int result { get; set; }
    public List<UserChallengeData> user_challenge_data { get; set; }
    public int gold { get; set; }
    public List<UserJobData> user_job_data { get; set; }
    public RewardQST1220 reward { get; set; }
    public List<Member> member { get; set; }
    public List<BattleRecordList> battle_record_list { get; set; }
    public List<UserItemData> user_item_data { get; set; }
}
