/*
 * Serializable record pairing a result code with a RepReplayList list.
 */
using System.Collections.Generic;

[System.Serializable]
public class NodeDataREP1110
{
    public int result {get;set;}
 	public List<RepReplayList> replay_list {get;set;}
}
