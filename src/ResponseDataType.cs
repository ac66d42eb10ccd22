/// <summary>
/// Kind of data behind a request/reply header (SolnoTo.NetworkData). Every body is one JSON
/// document with node_param, or node_head and node_data, at its root.
/// </summary>
public enum ResponseDataType
{
	NodeRoot = 1
}
