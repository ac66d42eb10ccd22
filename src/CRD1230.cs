/*
 * Serializable wrapper whose payload carries a result code, gold, craft_point plus three numbered
 * craft_point fields, and the user card list.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CRD1230
{
	public NodeHead node_head;
    public NodeDataCRD1230 node_data;
}

[Serializable]
public class NodeDataCRD1230
{
    public int result{ get; set; }
    public int gold{ get; set; }
    public int craft_point{ get; set; }
    public int craft_point_1{ get; set; }
    public int craft_point_2{ get; set; }
    public int craft_point_3{ get; set; }
    public List<UserCardData> user_card_data { get; set; }
}
