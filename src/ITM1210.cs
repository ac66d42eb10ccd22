/*
 * Serializable wrapper whose payload holds a result code and the user item list.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ITM1210
{
	public NodeHead node_head;
    public NodeDataITM1210 node_data;
}

[Serializable]
public class NodeDataITM1210
{
    public int result{ get; set; }
    public List<UserItemData> user_item_data { get; set; }
}
