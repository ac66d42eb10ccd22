/*
 * Serializable pair of string key and string value, listed in a ScriptableObject asset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ValueData
{
	public string key;
	public string value;
}

public class CSVValueData : ScriptableObject
{
    public List<ValueData> valueData;
}
