/*
 * Serializable room message with start and readiness flags, room and quest identifiers, and the
 * Lobby member list.
 */
using System.Collections.Generic;

[System.Serializable]
public class MCH1110
{
	public int result;
	public int is_all_ok;
	public int is_start;
	public int room_type;
	public int condition_exists;
	public int room_num;
	public int challenge_id;
	public int quest_id;
	public string quest_name;
	public string quest_sum;
	public List<Lobby> lobby;
}
