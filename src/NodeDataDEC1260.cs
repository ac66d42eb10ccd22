/*
 * Serializable response body that carries only an integer result code.
 */
using UnityEngine;

[System.Serializable]
public class NodeDataDEC1260
{
    public int result { get; set; }
}
