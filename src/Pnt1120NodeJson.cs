/*
 * Response wrapper whose body holds an integer result and a list of purchase records. Each record
 * gives a crystal count, a free crystal count and a purchase_date stored as a long.
 */
using System.Collections.Generic;

[System.Serializable]
public class PNT1120
{
	public NodeHead node_head;
	public NodeDataPNT1120 node_data;
}

[System.Serializable]
public class NodeDataPNT1120
{

	public int result { get; set; }
	public List<purchaseList> list { get; set; }

	public class purchaseList
	{
		public int crystal { get; set; }
		public int crystal_free { get; set; }
		public long purchase_date { get; set; }
	}
}
