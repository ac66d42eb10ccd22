/*
 * Response body carrying only an integer result code; it is not marked Serializable.
 */
using UnityEngine;

public class NodeDataITM1220
{

    public int result { get; set; }

}
