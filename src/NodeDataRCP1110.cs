using System.Collections.Generic;

/// <summary>
/// Reply to rcp1110: the deck a recipe code stands for, as its job and card ids (result 1), or
/// result 3 for a code that was never published.
/// </summary>
[System.Serializable]
public class NodeDataRCP1110
{
	public int result { get; set; }
	public int job_id { get; set; }
	public List<int> card_list { get; set; }
}
