/*
 * Response wrapper for the exchange request; its body holds only an integer result code.
 */
using System;

// 交換所

//========================================================
// SHP1210 ： 交換を行う
//========================================================
[System.Serializable]
public class SHP1210
{
	public NodeHead node_head;
	public NodeDataSHP1210 node_data;
}
//--------------------------------------------------------
[System.Serializable]
public class NodeDataSHP1210
{
	public int result { get; set; }

}
