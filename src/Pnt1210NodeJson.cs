/// <summary>
/// Response wrapper with a shared NodeHead and a body carrying only an integer result.
/// </summary>
[System.Serializable]
public class PNT1210
{
	public NodeHead node_head;
	public NodeDataPNT1210 node_data;
}

[System.Serializable]
public class NodeDataPNT1210
{
	public int result { get; set; }

}
