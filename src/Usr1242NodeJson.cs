/*
 * Response wrapper whose body holds an integer result plus sid, name and support_code strings, one
 * field more than USR1241.
 */
using System;

[System.Serializable]
public class NodeDataUsr1242
{
	public int result { get; set; }
    public string sid { get; set; }
    public string name { get; set; }
	public string support_code { get; set; }
}

[System.Serializable]
public class Usr1242
{
	public NodeHead node_head;
	public NodeDataUsr1242 node_data;
}
