/*
 * Response wrapper whose body describes a single special shop: name, message, banner URL, a list
 * of SPShopData trade entries and the player's UserItemData holdings. Each trade entry pairs what
 * is spent, given by trade type, count and id, with what is granted, given by reward type, count,
 * id and status.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class SHP1110
{
	public NodeHead node_head;
	public NodeDataSHP1110 node_data;
}

[System.Serializable]
public class NodeDataSHP1110
{

	public int result { get; set; }
	public string name { get; set; }
	public string message { get; set; }

	public string banner_url { get; set; }
	public List<SPShopData> item_list { get; set; }
	public List<UserItemData> user_item_data { get; set; }

	//ショップアイテム内の個々のデータ
	public class SPShopData
	{
		/// <summary>
		/// Stock and limits are plain integers with no checks here; any comparison between num,
		/// limit and trade_count is left to the caller.
		/// </summary>
		public int spshop_id { get; set; }
		public int object_id { get; set; }
		public int limit { get; set; }
		public int num { get; set; }
		public string trade_type { get; set; }
		public int trade_count { get; set; }
		public int trade_id { get; set; }
		public string reward_type { get; set; }
		public int reward_count { get; set; }
		public int reward_id { get; set; }
		public int reward_status { get; set; }
	}

	//プレイヤー所持のアイテム一覧
	public class UserItemData
	{
		/// <summary>
		/// Because this class is nested, user_item_data in this body resolves to this nested type,
		/// not to any top-level UserItemData type used by other responses.
		/// </summary>
		public int item_id { get; set; }
		public int num { get; set; }
		public string name { get; set; }
		public string image { get; set; }
	}
}
