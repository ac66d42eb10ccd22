/*
 * Response body shape with a result, BattleRecordList entries and MemoryUnreadList entries, each
 * of which holds one content id. BattleRecordList is also used by the NodeDataQST1220 and
 * NodeDataCHL1220 bodies.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class NodeDataQST1110
{
    public int result { get; set; }
    public List<BattleRecordList> battle_record_list { get; set; }
    public List<MemoryUnreadList> memory_unread_list { get; set; }
}



[System.Serializable]
public class BattleRecordList
{
    public int quest_id { get; set; }
    public int difficulty_id { get; set; }
    public int status { get; set; }
    public int index { get; set; }
    public string name { get; set; }
    public string sum { get; set; }
}

[System.Serializable]
public class MemoryUnreadList
{
    public int content_id { get; set; }
}
