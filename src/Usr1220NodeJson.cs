/*
 * Response wrapper with a shared NodeHead and a body carrying only an integer result.
 */
using System;

[System.Serializable]
public class USR1220
{
	public NodeHead node_head;
	public NodeDataUSR1220 node_data;
}

[System.Serializable]
public class NodeDataUSR1220
{

	public int result { get; set; }

}
