/*
 * Serializable row pairing memory_id with a genre string and a name, listed in the
 * ScriptableObject that WORLDMEMORYSTATUS loads.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MemoryWorldData
{
	public int memory_id;
	public string genre_type;
	public string memory_name;
}

public class CSVMemoryWorldData : ScriptableObject
{
    public List<MemoryWorldData> memoryworldData;
}
