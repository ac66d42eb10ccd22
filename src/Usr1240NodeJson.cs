/*
 * Response wrapper whose body holds an integer result plus name and support_code strings.
 */
using System;

[System.Serializable]
public class NodeDataUSR1240
{
	public int result { get; set; }
	public string name { get; set; }
	public string support_code { get; set; }
}

[System.Serializable]
public class USR1240
{
	public NodeHead node_head;
	public NodeDataUSR1240 node_data;
}
