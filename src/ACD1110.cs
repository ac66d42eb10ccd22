/*
 * Plain data shapes for one response body. NodeDataACD1110 carries a result, the player's grade,
 * points, ranking, open and close times and a Reward. Reward groups four lists: one of
 * RewardDefault items directly, two of GradeReward entries and one of RankingReward bands, and
 * each entry in turn holds RewardDefault items.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class NodeDataACD1110
{

    public int result { get; set; }
    public int event_status { get; set; }
    public int grade { get; set; }
    public int point { get; set; }
    public int point_l { get; set; }
    public int ranking { get; set; }
    public int open_date { get; set; }
    /// <summary>
    /// close_date is a long while open_date is an int, so the two cannot be compared without a
    /// widening conversion.
    /// </summary>
    public long close_date { get; set; }
    public Reward reward { get; set; }

}

public class Reward
{

    public List<RewardDefault> ng_reward { get; set; }
    public List<GradeReward> g_reward { get; set; }
    public List<GradeReward> gr_reward { get; set; }
    public List<RankingReward> r_reward { get; set; }

}



public class RewardDefault
{

    public string type { get; set; }
    public int id { get; set; }
    public int num { get; set; }
    public int status { get; set; }

}

public class GradeReward
{

    public int grade { get; set; }
    public string grade_name { get; set; }
    public List<RewardDefault> reward { get; set; }

}

public class RankingReward
{

    /// <summary>
    /// The band bounds are strings, so any numeric comparison against a ranking must parse them
    /// first.
    /// </summary>
    public string upper { get; set; }
    public string lower { get; set; }
    public List<RewardDefault> reward { get; set; }

}
