/*
 * Serializable wrapper whose payload returns a result code and a gold amount along with both the
 * user's card list and item list.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CRD1220
{
	public NodeHead node_head;
    public NodeDataCRD1220 node_data;
}

[Serializable]
public class NodeDataCRD1220
{
    public int result{ get; set; }
    public int gold{ get; set; }
    public List<UserCardData> user_card_data { get; set; }
    public List<UserItemData> user_item_data { get; set; }
}
