/*
 * Response wrapper whose body holds an integer result plus name and support_code strings, the same
 * fields as USR1240.
 */
using System;

[System.Serializable]
public class NodeDataUSR1241
{
	public int result { get; set; }
	public string name { get; set; }
	public string support_code { get; set; }
}

[System.Serializable]
public class USR1241
{
	public NodeHead node_head;
	public NodeDataUSR1241 node_data;
}
