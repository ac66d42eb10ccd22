/*
 * Serializable response body holding nothing but an integer result code.
 */
using UnityEngine;

[System.Serializable]
public class NodeDataMQM1210
{
    public int result { get; set; }
}
