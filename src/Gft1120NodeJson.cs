/*
 * Response wrapper with a shared NodeHead and a body holding an integer result and a PresentData
 * list, the same shape as GFT1110.
 */
using System.Collections.Generic;

[System.Serializable]
public class GFT1120
{
    public NodeHead node_head;
    public NodeDataGFT1120 node_data;
}

[System.Serializable]
public class NodeDataGFT1120
{
    public int result { get; set; }
    public List<PresentData> list { get; set; }
}
