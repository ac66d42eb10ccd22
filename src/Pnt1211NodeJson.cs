/// <summary>
/// Response wrapper with a shared NodeHead and a body carrying only an integer result.
/// </summary>
[System.Serializable]
public class PNT1211
{
	public NodeHead node_head;
	public NodeDataPNT1211 node_data;
}

[System.Serializable]
public class NodeDataPNT1211
{

	public int result { get; set; }

}
