/*
 * Serializable wrapper that pairs a NodeHead header with a payload of a result code, a craft_point
 * value and a user card list.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CFT1210
{
	public NodeHead node_head;
	public NodeDataCFT1210 node_data;
}

[Serializable]
public class NodeDataCFT1210
{
	public int result{ get; set; }
	public int craft_point{ get; set; }
	public List<UserCardData> user_card_data { get; set; }
}
