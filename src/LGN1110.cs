/*
 * Data shapes for the lgn1110 response: a node header plus node data holding a result, a priority,
 * one common login bonus list and a list of event lists. Each list has a period count, message,
 * image name and rewards keyed by day.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class LGN1110
{
    public NodeHead node_head;
    public NodeDataLGN1110 node_data;
}

[Serializable]
public class NodeDataLGN1110
{
    public int result { get; set; }
    public int total_num { get; set; }
    public int priority { get; set; }
    public LoginBonusList common { get; set; }
    /// <summary>
    /// The @ prefix lets the C# keyword event serve as the member name.
    /// </summary>
    public List<LoginBonusList> @event { get; set; }
}

public class LoginBonusList
{
    public int period_num { get; set; }
    public string message { get; set; }
    public string image { get; set; }
    public List<Reward> reward { get; set; }

    public class Reward
    {
        public int days { get; set; }
        public int special { get; set; }
        public string item_type { get; set; }
        public int item_count { get; set; }
        public int item_id { get; set; }
        public int item_status { get; set; }
    }
}
