/*
 * Plain data holders with get/set properties and no logic: NodeDataPrf1110 bundles scalar values
 * with one list of JobWinData and one list of MainDeckInCardData, and only NodeDataPrf1110 carries
 * the Serializable attribute.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class NodeDataPrf1110 {
    public int result { get; set; }
    public string name { get; set; }
    public string user_code { get; set; }
    public int grade { get; set; }
    public int point { get; set; }
    public int point_l { get; set; }
    public int win_num { get; set; }
    public int favorite_card_id { get; set; }
    public int favorite_card_lv { get; set; }
    /// <summary>
    /// Both lists stay null unless assigned, since nothing here initializes them.
    /// </summary>
    public System.Collections.Generic.List<JobWinData> total_win_job { get; set; }
    public System.Collections.Generic.List<MainDeckInCardData> card_map { get; set; }
    public int card_map_leader_id { get; set; }
}

public class JobWinData
{
    public string job_type { get; set; }
    public int win { get; set; }
    public int job_lv { get; set; }
}

public class MainDeckInCardData
{
    public int card_id { get; set; }
    public int card_lv { get; set; }
}
