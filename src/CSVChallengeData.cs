/*
 * Serializable challenge row and its ScriptableObject list, which CHALLENGESTATUS loads from the
 * "challenge" asset and keys by CHALLENGE_ID.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ChallengeData
{
	public int CHALLENGE_ID;
	public int CHALLENGE_TYPE;
	public int SPSHOP_ID;
	public int EVENT_ITEM_ID;
	public int EVENT_WEB_ID;
	public string NAME;
	public string EXPLAIN;
	public string SUMMARY;
	public string BANNER_IMAGE;
	/// <summary>
	/// Open and close dates are kept as raw strings; nothing here parses them.
	/// </summary>
	public string OPEN_DATE;
	public string CLOSE_DATE;
	public int DAY;
}

public class CSVChallengeData : ScriptableObject
{
    public List<ChallengeData> challengeData;
}
