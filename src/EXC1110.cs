/*
 * Serializable response model pairing a NodeHead header with exchange data: a result code and a
 * list of exchange entries, each with an id, a long time limit, an open type and an image string.
 */
using System;
using System.Collections.Generic;
[Serializable]
public class EXC1110
{    
    /// <summary>
    /// HEAD
    /// </summary>    
    public NodeHead node_head { get; set; }
    /// <summary>
    /// DATA
    /// </summary>    
    public NodeDataExc1110 node_data { get; set; }
}

[Serializable]
public class NodeDataExc1110
{
    public int result { get; set; }
    public List<ExchangeList> exchange_list { get; set; }

    public class ExchangeList
    {
        public int exchange_id { get; set; }
        public long time_limit { get; set; }
        public string open_type { get; set; }
        public string image { get; set; }

    }
}
