/*
 * Response wrapper with a shared NodeHead and a body holding an integer result and a list of
 * ShopData price entries.
 */
using System.Collections.Generic;
using System;

[System.Serializable]
public class PNT1110
{
	public NodeHead node_head;
	public NodeDataPNT1110 node_data;
}


[Serializable]
public class NodeDataPNT1110
{
	public int result { get; set; }
	public List<ShopData> price { get; set; }
}
