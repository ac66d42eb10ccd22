/*
 * Serializable challenge quest row and the ScriptableObject list that CHALLENGEQUESTSTATUS copies
 * into its static list on first access.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ChallengeQuestData
{
	public int CHALLENGE_ID;
	public int QUEST_ID;
	public string NAME;
	public string SUM;
	public int COST;
	public int ENEMY_ID;
	public int ADVANCE;
	public int JOB_EXP;
	public int GOLD;
}

public class CSVChallengeQuestData : ScriptableObject
{
    public List<ChallengeQuestData> challengeQuestData;
}
