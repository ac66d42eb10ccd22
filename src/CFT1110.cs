/*
 * Serializable wrapper that pairs a NodeHead header with a payload. The payload holds a result
 * code, a message, a list of card id and point entries, and two long open and close values.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CFT1110
{
	public NodeHead node_head;
    public NodeDataCFT1110 node_data;
}

[Serializable]
public class NodeDataCFT1110
{
	public int result{ get; set; }

	public string message { get; set; }

	public List<PickupCardData> pickup_card { get; set; }

	public long open_date { get; set; }

	public long close_date { get; set; }

	public class PickupCardData
	{
		public int card_id = 0;
		public int point = 0;

		/// <summary>
		/// Sets both fields to zero, matching their initializers, so a new entry is card 0 with 0
		/// points.
		/// </summary>
		public PickupCardData()
		{
			this.card_id = 0;
			this.point = 0;
		}
	}
}
