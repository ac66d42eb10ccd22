/*
 * Serializable row linking content_id to a memory_id with content_order and reward_group, listed
 * in the ScriptableObject that WORLDMEMORYCONTENTSTATUS loads.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MemoryWorldContentData
{
	public int content_id;
	public int memory_id;
	public int content_order;
	public int open_quest_id;
	public string content_detail;
	public int reward_group;
}

public class CSVMemoryWorldContentData : ScriptableObject
{
    public List<MemoryWorldContentData> memoryworldcontentData;
}
