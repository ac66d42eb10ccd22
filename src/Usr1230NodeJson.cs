/*
 * Response wrapper whose body holds an integer result and a continue_code string.
 */
using System;

[System.Serializable]
public class NodeDataUSR1230
{
	public int result { get; set; }
	public string continue_code { get; set; }
}

[System.Serializable]
public class USR1230
{
	public NodeHead node_head;
	public NodeDataUSR1230 node_data;
}
