/// <summary>
/// Reply to rcp1210: the recipe code published for a deck.
/// </summary>
[System.Serializable]
public class NodeDataRCP1210
{
	public int result { get; set; }
	public string recipe_id { get; set; }
}
