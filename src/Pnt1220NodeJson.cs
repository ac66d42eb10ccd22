/// <summary>
/// Response wrapper with a shared NodeHead and a body carrying only an integer result.
/// </summary>
[System.Serializable]
public class PNT1220
{
	public NodeHead node_head;
	public NodeDataPNT1220 node_data;
}

[System.Serializable]
public class NodeDataPNT1220
{
	public int result { get; set; }

}
