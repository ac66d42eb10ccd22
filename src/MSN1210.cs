/*
 * NodeDataMSN1210 is a response body holding mission entries, a clear count and a list of
 * RewardData items. It also carries one more reward described by four flat fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class NodeDataMSN1210
{
    public int result { get; set; }
    public List<UserMissionData> user_mission_data { get; set; }
    public int user_mission_clear_num { get; set; }
    public List<RewardData> reward_data { get; set; }

    /// <summary>
    /// These flat fields hold the same four values as a RewardData item: type, id, count and
    /// status.
    /// </summary>
    public string reward_type { get; set; }
    public int reward_id { get; set; }
    public int reward_count { get; set; }
    public int reward_status { get; set; }
}

[Serializable]
public class RewardData
{
    public string type { get; set; }
    public int id { get; set; }
    public int num { get; set; }
    public int status { get; set; }
}
