/*
 * Serializable wrapper whose payload holds only a result code and the user card list.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CRD1240
{
	public NodeHead node_head;
    public NodeDataCRD1240 node_data;
}

[Serializable]
public class NodeDataCRD1240
{
    public int result{ get; set; }
    public List<UserCardData> user_card_data { get; set; }
}
