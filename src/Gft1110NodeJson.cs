/*
 * Response wrapper pairing a shared NodeHead with a body that holds an integer result code and a
 * list of PresentData entries.
 */
using System.Collections.Generic;

[System.Serializable]
public class GFT1110
{
	public NodeHead node_head;
	public NodeDataGFT1110 node_data;
}

[System.Serializable]
public class NodeDataGFT1110
{
	public int result { get; set; }
	public List<PresentData> list { get; set; }
}
