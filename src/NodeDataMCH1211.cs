/*
 * Serializable response body whose single member is an integer result code.
 */
using UnityEngine;

[System.Serializable]
public class NodeDataMCH1211
{

    public int result { get; set; }

}
