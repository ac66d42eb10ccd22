/// <summary>
/// Response wrapper with a shared NodeHead and a body carrying only an integer result.
/// </summary>
[System.Serializable]
public class PNT1230
{
	public NodeHead node_head;
	public NodeDataPNT1230 node_data;
}

[System.Serializable]
public class NodeDataPNT1230
{

	public int result { get; set; }

}
