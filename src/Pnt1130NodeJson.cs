/// <summary>
/// Response wrapper whose body holds an integer result and an AgeInfo with age, purchase_limit and
/// total_purchase integers.
/// </summary>
[System.Serializable]
public class PNT1130
{
	public NodeHead node_head;
	public NodeDataPNT1130 node_data;
}

[System.Serializable]
public class NodeDataPNT1130
{
	public int result { get; set; }
	public AgeInfo age_info { get; set; }
	
}
public class AgeInfo
{
	public int age { get; set; }
	public int purchase_limit { get; set; }
	public int total_purchase { get; set; }
}
