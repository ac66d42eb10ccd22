/*
 * Data shapes for a response holding a result code and a list of unread memory entries, each
 * identified by content_id.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class NodeDataMem1210
{
    public int result { get; set; }
    public List<MemoryUnreadListData> memory_unread_list { get; set; }
}

[Serializable]
public class MemoryUnreadListData
{
    public int content_id { get; set; }
}
