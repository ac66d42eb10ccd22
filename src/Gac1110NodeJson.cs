using System.Collections.Generic;

/// <summary>
/// gac1110 reply: the gachas open now.
/// </summary>
[System.Serializable]
public class NodeDataGAC1110
{
	public int result { get; set; }
	public List<GachaList> gacha_list { get; set; }
}

/// <summary>
/// One gacha: period_type 0 permanent, 1 limited; price_type "CRYSTAL", "G_TICKET" or "GOLD";
/// price_paid the daily draw's cost in paid gems, price_daily 1 while that draw is still open today.
/// </summary>
[System.Serializable]
public class GachaList
{
	public int gacha_id { get; set; }
	public int period_type { get; set; }
	public string price_type { get; set; }
	public string banner_url { get; set; }
	public string url { get; set; }
	public int price { get; set; }
	public int price_10 { get; set; }
	public int price_paid { get; set; }
	public int price_daily { get; set; }
}
