/*
 * NodeDataMBT1240 holds a win value, gold and its limit, grade and promotion values, points,
 * ranking, streak, job data and a RewardMBT1240. RewardMBT1240 groups gold, point, a list of JExp
 * entries and six RewardDefault lists, which reuse the item shape from ACD1110.
 */
using System.Collections.Generic;
using UnityEngine;

public class NodeDataMBT1240
{
    public int result { get; set; }
    public int win { get; set; }
    public int gold { get; set; }
    public int gold_limit { get; set; }
    public int grade { get; set; }
    public int grade_promote { get; set; }
    public int grade_promotion_point { get; set; }
    public int point { get; set; }
    public int point_l { get; set; }
    public int ranking { get; set; }
    public int streak { get; set; }
    public List<UserJobData> user_job_data { get; set; }
    public RewardMBT1240 reward { get; set; }

}

public class RewardMBT1240
{

    public int gold { get; set; }
    public int point { get; set; }
    public List<JExp> j_exp { get; set; }
    public List<RewardDefault> j_reward { get; set; }
    public List<RewardDefault> w_reward { get; set; }
    public List<RewardDefault> s_reward { get; set; }
    public List<RewardDefault> p_reward { get; set; }
    public List<RewardDefault> g_reward { get; set; }
    public List<RewardDefault> dw_reward { get; set; }

}
