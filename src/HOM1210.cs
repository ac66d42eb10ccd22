/*
 * Response body shapes. NodeDataHOM1210 carries a result, the user's missions with a clear count,
 * banners and item data. UserMissionData describes one mission with its progress and a single
 * reward, and BannerData holds an id, an image and a link.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class NodeDataHOM1210
{
    public int result { get; set; }
    public List<UserMissionData> user_mission_data { get; set; }
    public int user_mission_clear_num { get; set; }
    public List<BannerData> banner_data { get; set; }
    public List<UserItemData> user_item_data { get; set; }
}

[Serializable]
public class UserMissionData
{
    public int mission_id { get; set; }
    public string name { get; set; }
    public string mission_group { get; set; }
    public string sum { get; set; }
    public int bias { get; set; }
    public int num { get; set; }
    public int achieved { get; set; }
    public string category { get; set; }
    public string reward_type { get; set; }
    public int reward_count { get; set; }
    public int reward_id { get; set; }
    public int reward_status { get; set; }
}

[Serializable]
public class BannerData
{
	/// <summary>
	/// BannerData uses public fields while the two classes above use auto-properties.
	/// </summary>
	public int    banner_id;
	public string image;
	public string link;
}
