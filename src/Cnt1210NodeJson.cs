/// <summary>
/// Response wrapper: a shared NodeHead plus a body with an integer result code and a
/// contract_detail string.
/// </summary>
[System.Serializable]
public class Cnt1210
{
	public NodeHead node_head;
	public NodeDataCNT1210 node_data;
}

[System.Serializable]
public class NodeDataCNT1210
{
	public int result {get;set;}

	public string contract_detail {get;set;}
}
