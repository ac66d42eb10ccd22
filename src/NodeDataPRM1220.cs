/*
 * Serializable record of result, is_start, room_num and a list of PRMLobby entries.
 */
using System.Collections.Generic;


[System.Serializable]
public class NodeDataPRM1220
{
    public int result {get;set;}
    public int is_start {get;set;}
    public int room_num {get;set;}
    public List<PRMLobby> lobby {get;set;}
}
