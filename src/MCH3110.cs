/*
 * Match message with an error code, a start flag, the opponent's details and the Lobby member
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MCH3110
{
	public int error;
	public int is_start;
	public int mid;
	public string enemy_name;
	public int enemy_job_id;
	public int enemy_job_lv;
	public int enemy_point;
	public int enemy_ranking;
	public List<Lobby> lobby;

}
