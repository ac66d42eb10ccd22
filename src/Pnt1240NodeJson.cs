/// <summary>
/// Response wrapper with a shared NodeHead and a body carrying only an integer result.
/// </summary>
[System.Serializable]
public class PNT1240
{
	public NodeHead node_head;
	public NodeDataPNT1240 node_data;
}

public class NodeDataPNT1240
{
	public int result { get; set; }

}
