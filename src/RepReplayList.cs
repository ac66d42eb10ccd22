/*
 * Serializable replay record with id, battle_type, home_group and home_player, winner, a
 * start_date string, view_count and a RepGroupList list.
 */
using System.Collections.Generic;

[System.Serializable]
public class RepReplayList
{
    public int replay_id {get;set;}
    public int battle_type {get;set;}
    public int home_group {get;set;}
    public int home_player {get;set;}
    public int winner {get;set;}
    public string start_date {get;set;}
    public int view_count {get;set;}
    public List<RepGroupList> group_list {get;set;}
}
