/*
 * Room message with wsid, room, a start flag and the members. Lobby describes one member and is
 * reused by MCH1110 and MCH3110.
 */
using System.Collections.Generic;


[System.Serializable]
public class MCH2210
{
	public string	 wsid;
	public string	 room;
	public int		 is_start;
	public List<Lobby>	 lobby;
}

[System.Serializable]
public class Lobby
{
	public string guid { get; set; }
	public string name { get; set; }
	public int lv { get; set; }
	public int job_id { get; set; }
	public int is_host { get; set; }
	public int is_ok { get; set; }
}
