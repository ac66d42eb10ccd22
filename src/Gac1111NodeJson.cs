using System.Collections.Generic;

/// <summary>
/// gac1111 reply: the lotteries of the other gacha screen (GachaManagerVer4's).
/// </summary>
[System.Serializable]
public class NodeDataGAC1111
{
	public int result { get; set; }
	public List<GachaListGAC1111> gacha_list { get; set; }
}

/// <summary>
/// One lottery: its banners, pick-up cards, step-up and time limit (seconds left), its draw buttons and,
/// where it shows its shares, its rarity groups.
/// </summary>
[System.Serializable]
public class GachaListGAC1111
{
	public string left_banner_image { get; set; }
	public string title_banner_image { get; set; }
	public string step_banner_image { get; set; }
	public int[] pick_up_list { get; set; }
	public int is_step_up { get; set; }
	public int step { get; set; }
	public int play_count { get; set; }
	public int play_count_max { get; set; }
	public int is_time_limit { get; set; }
	public long time_limit { get; set; }
	public List<ButtonListGAC1111> button_list { get; set; }
	public List<LotteryGroupListGAC1111> product_list { get; set; }
}

/// <summary>
/// One draw button: what it costs ("CRYSTAL_YURYO" paid gems, "CRYSTAL", "GOLD", "ITEM" with its item), how many
/// cards it draws, its place among the lottery's buttons, its daily limit, and the store product of a paid-gem draw.
/// </summary>
[System.Serializable]
public class ButtonListGAC1111
{
	public string currency { get; set; }
	public int currency_item_id { get; set; }
	public int currency_item_num { get; set; }
	public int button_number { get; set; }
	public int price { get; set; }
	public int lottery_count { get; set; }
	public int play_count_max { get; set; }
	public int is_daily_reset { get; set; }
	public int active { get; set; }
	public string product_id { get; set; }
}

/// <summary>
/// A rarity's share of a lottery, in percent.
/// </summary>
[System.Serializable]
public class LotteryGroupListGAC1111
{
	public double probability { get; set; }
}

/// <summary>
/// A card's share within its rarity, in percent.
/// </summary>
[System.Serializable]
public class PrizeListGAC1111
{
	public int card_id { get; set; }
	public double probability { get; set; }
}
