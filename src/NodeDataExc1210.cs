/*
 * Response data holding a result code and user item records.
 */
using System;
using System.Collections.Generic;
[Serializable]
public class NodeDataExc1210
{
    public int result { get; set; }
    public List<UserItemData> user_item_data { get; set; }
}
