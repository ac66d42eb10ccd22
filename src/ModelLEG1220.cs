/// <summary>
/// Serializable shape pairing a NodeHead with a body holding only a result.
/// </summary>
[System.Serializable]
public sealed class Leg1220
{
    public NodeHead node_head;
    public NodeDataLEG1220 node_data;
}
 
[System.Serializable]
public sealed class NodeDataLEG1220
{
    public int result;
}
