/*
 * Response wrapper: the shared NodeHead header plus a body that holds only a result.
 */
using UnityEngine;

[System.Serializable]
public class NodeDataDEC1250
{
    public int result;
}

[System.Serializable]
public class DEC1250
{
    public NodeHead node_head { get; set; }
    public NodeDataDEC1250 node_data { get; set; }
}
