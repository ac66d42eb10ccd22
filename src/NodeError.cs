/*
 * Error payload holding a list of integer codes and a list of message strings.
 */
using System.Collections.Generic;
using UnityEngine;

public class NodeError
{

    public List<int> code { get; set; }
    public List<string> message { get; set; }

}
