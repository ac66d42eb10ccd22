using System.Collections.Generic;

/// <summary>
/// gac1210 reply: the cards drawn, and the player's cards after the draw.
/// </summary>
[System.Serializable]
public class NodeDataGAC1210
{
	public int result { get; set; }
	public List<GachaResultCardData> card_list { get; set; }
	public List<UserCardData> user_card_data { get; set; }
}

[System.Serializable]
public class GachaResultCardData
{
	public int card_id { get; set; }
	public int premiun { get; set; }
}
