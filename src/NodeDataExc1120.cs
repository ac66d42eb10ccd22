/*
 * Serializable response data for exchange items: a result code, an exchange item id, and entries
 * carrying object id, limit, needed and exchanged counts, item type, count, id and status.
 */
using System;
using System.Collections.Generic;
[Serializable]
public class NodeDataExc1120
{
    public int result { get; set; }

    public int exchange_item_id { get; set; }

    public List<ExchangeItemList> exchange_item_list { get; set; }

    public class ExchangeItemList
    {
        public int object_id { get; set; }
        public int exchange_limit { get; set; }
        public int exchange_need_num { get; set; }
        public int exchange_num { get; set; }
        public string item_type { get; set; }
        public int item_count { get; set; }
        public int item_id { get; set; }
        public int item_status { get; set; }
    }
}
