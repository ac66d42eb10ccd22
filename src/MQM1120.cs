/*
 * NodeDataMQM1120 is a response body with readiness and start flags, room and quest identifiers
 * and a member list. LobbyMQM1120 repeats Lobby's six fields as its own type, and unlike Lobby it
 * carries no Serializable attribute.
 */
using System.Collections.Generic;

[System.Serializable]
public class NodeDataMQM1120
{
    public int result { get; set; }
    public int is_all_ok { get; set; }
    public int is_start { get; set; }
    public int room_type { get; set; }
    public int room_num { get; set; }
    public int challenge_id { get; set; }
    public int quest_id { get; set; }
    public string quest_name { get; set; }
    public string quest_sum { get; set; }
    public List<LobbyMQM1120> lobby { get; set; }
}

public class LobbyMQM1120
{

    public string guid { get; set; }
    public string name { get; set; }
    public int lv { get; set; }
    public int job_id { get; set; }
    public int is_host { get; set; }
    public int is_ok { get; set; }
}
