/*
 * Serializable data shapes: a NodeHead paired with a body holding a result, win and lose counts,
 * rank, rank_up, user item data, and a reward split into lw_reward and lr_reward arrays.
 */
using System.Collections.Generic;

[System.Serializable]
public sealed class Leg1230
{
    public NodeHead node_head;
    public NodeDataLEG1230 node_data;
}
 
[System.Serializable]
public sealed class NodeDataLEG1230
{
    public int result;
    public LeagueBattleResultLEG1230 league_battle_result;
    public int rank;
    public int rank_up;
    public RewardLEG1230 reward;
    public List<UserItemData> user_item_data;
}

[System.Serializable]
public sealed class LeagueBattleResultLEG1230
{
    public int win;
    public int lose;
}
 
[System.Serializable]
public sealed class RewardLEG1230
{
    public LwRewardLEG1230[] lw_reward;
    public LrRewardLEG1230[] lr_reward;
}
 
[System.Serializable]
public sealed class LwRewardLEG1230
{
    public string reward_type;
    public int reward_count;
    public int reward_id;
    public int reward_status;
}
 
/// <summary>
/// Unlike LwRewardLEG1230, every field here is a string, so readers must parse id, count and status
/// themselves.
/// </summary>
[System.Serializable]
public sealed class LrRewardLEG1230
{
    public string reward_id;
    public string reward_type;
    public string reward_count;
    public string reward_status;

}
