/*
 * Response wrapper with a shared NodeHead and a body holding an integer result and a ShopData
 * price list, the same shape as PNT1110.
 */
using System.Collections.Generic;

[System.Serializable]
public class PNT1112
{
	public NodeHead node_head;
	public NodeDataPNT1112 node_data;
}

[System.Serializable]
public class NodeDataPNT1112
{
	public int result { get; set; }
	public List<ShopData> price { get; set; }

}
