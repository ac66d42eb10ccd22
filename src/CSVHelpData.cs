/*
 * Serializable help row with an id, a title and content, listed in a ScriptableObject asset.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class HelpData
{
	public int id;
	public string title;
	public string content;
}

public class CSVHelpData : ScriptableObject
{
    public List<HelpData> helpData;
}
