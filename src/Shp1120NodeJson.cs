/*
 * Response wrapper whose body lists special shops as SPShopList records, along with the user's
 * item counts. Each record's close_data feeds the remaining-time label set in
 * MenuSpecialShopSelectScrollItemPrefab.Init, which subtracts the current Unix time from it.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class SHP1120
{
	public NodeHead node_head;
	public NodeDataSHP1120 node_data;
}

[System.Serializable]
public class NodeDataSHP1120
{
	public int result { get; set; }
	public List<SPShopList> shop_list { get; set; }
	/// <summary>
	/// No nested UserItemData exists in this class, so this list uses the outer type, unlike
	/// NodeDataSHP1110, whose list uses its own nested class.
	/// </summary>
	public List<UserItemData> user_item_data {get; set; }    // 所持アイテムカウント用 ( NodeCmmUserItemData を流用 )

	//--------------------------------------------------------
	public class SPShopList
	{
		public int spshop_id { get; set; }            // 交換所ID
		public string name { get; set; }              // 名称
		public string message { get; set; }           // 本文
		public string banner_url { get; set; }        // バナーURL
		public string banner_web_id { get; set; }     // バナーWEBID
		public long open_data { get; set; }           // 開催開始日
		/// <summary>
		/// If this is earlier than now, the shop prefab shows it as having no time limit.
		/// </summary>
		public long close_data { get; set; }          // 開催終了日
		public string trade_type { get; set; }        // 消費アイテムの種類
		public int trade_id { get; set; }             // 消費アイテムのマスターID
	}
}
