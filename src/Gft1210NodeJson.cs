/*
 * Response wrapper whose body reports the result of a present receive call: the PresentData list
 * under gift, card and item lists, totals in Receive, and two id lists, receive_id and error_id.
 */
using System.Collections.Generic;

[System.Serializable]
public class GFT1210
{
	public NodeHead node_head;
	public NodeDataGFT1210 node_data;
}


[System.Serializable]
public class NodeDataGFT1210
{
	public int result { get; set; }
	public List<PresentData> gift { get; set; }
	public List<UserCardData> user_card_data { get; set; }
	public List<UserItemData> user_item_data { get; set; }

	public Receive receive { get; set; }
	public List<int> receive_id { get; set; }
	public List<int> error_id { get; set; }

	/// <summary>
	/// Per-resource counts in the reply; card and item are lists of object, so their elements have
	/// no fixed shape here and callers must cast or inspect them.
	/// </summary>
	public class Receive
	{
		public int shard_to_crystal { get; set; }
		public int crystal { get; set; }
		public int crystal_shard { get; set; }
		public int challenge_ticket { get; set; }
		public int gold { get; set; }
		public int craft_point { get; set; }
		public List<object> card { get; set; }
		public List<object> item { get; set; }
	}
}
