/*
 * Data shapes for a challenge response. CHL1110 pairs a NodeHeadCHL1110 header, which carries the
 * request status and the player's resource counters, with a NodeDataCHL1110 body. The body lists
 * ChallengeList entries and BattleRecordListChallenge records. Each ChallengeList entry has an
 * EventInfoCHL1110 that nests ranking-band rewards and clear-count rewards, and both end in
 * RewardCHL1110 items.
 */
using System.Collections.Generic;

/// <summary>
///チャレンジ一覧
/// </summary>
[System.Serializable]
public class CHL1110
{
	public NodeHeadCHL1110 node_head { get; set; }
	public NodeDataCHL1110 node_data { get; set; }
}
 
[System.Serializable]
public class NodeHeadCHL1110
{
    /// <summary>
    /// The header's result is a string while the body's result is an int, so the two cannot be
    /// compared directly.
    /// </summary>
    public string result { get; set; }
	public string time { get; set; }
	public int qid { get; set; }
	public int error { get; set; }
	public int appli { get; set; }
	public int help { get; set; }
	public int m_status { get; set; }
	public int maintenance { get; set; }
	public int a_point { get; set; }
	public int a_point_max { get; set; }
	public int a_point_gain_time { get; set; }
	public int crystal { get; set; }
	public int crystal_free { get; set; }
	public int gold { get; set; }
}

[System.Serializable]
public class NodeDataCHL1110
{
	/// <summary>
	/// The body and challenge classes declare public fields while the header and battle records use
	/// auto-properties; Unity's own serializer fills fields but not properties, so the two styles
	/// behave differently under it.
	/// </summary>
	public int result;
	public List<ChallengeList> challenge_list;
	public List<BattleRecordListChallenge> battle_record_list;
}

[System.Serializable]
public class ChallengeList
{
	public int			 challenge_id;
	public int			 challenge_type;
	public int			 spshop_id;
	public int			 event_item_id;
	public int			 event_web_id;
	public string		 name;
	public string		 explain;
	public string		 summary;
	public string		 banner_image;
	/// <summary>
	/// Dates are strings here rather than numbers, so ordering or countdown logic has to parse them
	/// first.
	/// </summary>
	public string		 open_date;
	public string 		 close_date;
	public int			 day;
	public int			 time_limit;
	public EventInfoCHL1110	 event_info;
}

[System.Serializable]
public class EventInfoCHL1110
{
	public int				   event_item_num;
	public int				   ranking;
	public int				   ranking_point;
	public int				   advance_quest_id;
	public int				   advance_clear_num;
	public List<RankingRewardsCHL1110>  ranking_rewards;
	public List<ClearNumRewardsCHL1110> clear_num_rewards;
	public int				   record_clear_num;
}

[System.Serializable]
public class RankingRewardsCHL1110
{
	/// <summary>
	/// Band bounds arrive as strings, as in RankingReward, and must be parsed before being compared
	/// with a ranking number.
	/// </summary>
	public string upper;
	public string lower;
	public List<RewardCHL1110> reward;
}

[System.Serializable]
public class ClearNumRewardsCHL1110
{
	/// <summary>
	/// Each entry pairs a clear count with the rewards tied to it.
	/// </summary>
	public int				 clear_num;
	public List<RewardCHL1110> reward;
}

[System.Serializable]
public class RewardCHL1110
{
	public string type;
	public int    id;
	public int    num;
	public int    status;
}


[System.Serializable]
public class BattleRecordListChallenge
{
    public int challenge_id { get; set; }
    public int quest_id { get; set; }
    public int status { get; set; }
    public int index { get; set; }
    public string name { get; set; }
    public string sum { get; set; }
}
