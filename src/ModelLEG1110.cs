/*
 * Serializable data shapes: a NodeHead paired with a body holding a result, rank and rankup_win as
 * strings, one league reward entry, a list of matching entries with a battle status each, and an
 * integer is_matching flag.
 */
using System.Collections.Generic;

[System.Serializable]
public sealed class Leg1110
{
    public NodeHead node_head;
    public NodeDataLEG1110 node_data;
}
 
[System.Serializable]
public sealed class NodeDataLEG1110
{
    public int result;
    public string rank;
    public string rankup_win;
    public LeagueRewardInfoLEG1110 league_reward_info;
    public List<MatchingListLEG1110> matching_list;
    public int is_matching;
}
 
[System.Serializable]
public sealed class LeagueRewardInfoLEG1110
{
    public int league_item_num;
    public int league_item_id;
    public int received;
}
 
[System.Serializable]
public sealed class MatchingListLEG1110
{
    public int number;
    public string name;
    public int battle_status;
}
