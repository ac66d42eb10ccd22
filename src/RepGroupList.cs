/*
 * Serializable record of a group number, last_hp and its RepPlayerList entries.
 */
using System.Collections.Generic;

[System.Serializable]
public class RepGroupList
{
    public int group {get;set;}
    public int last_hp {get;set;}
    public List<RepPlayerList> player_list {get;set;}
}
