/*
 * Serializable data shape holding a result code, a total count and a list of ranking entries with
 * per-player details.
 */
using System.Collections.Generic;

[System.Serializable]
public class NodeDataCHL1130
{
	public int result;
	public int total_num;
	public List<ChallengeRankingCHL1130> challenge_ranking;
}
[System.Serializable]
public class ChallengeRankingCHL1130
{
	public int ranking;
	public int point;
	public string name;
	public int lv;
	public int job_id;
	public int own_type;
}
