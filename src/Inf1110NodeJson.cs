/*
 * Response wrapper whose body carries an integer result and a list of WebInfoList entries, each
 * describing one information post with subject, content, images, an optional link and an open
 * date.
 */
using System.Collections.Generic;

[System.Serializable]
public class INF1110
{
	public NodeHead node_head;
	public NodeDataINF1110 node_data;
}

[System.Serializable]
public class NodeDataINF1110
{

	public int result { get; set; }
	public List<WebInfoList> web_info_list { get; set; }
}

/// <summary>
/// Unlike the wrappers, this class has no Serializable attribute, and open_date stays a string with
/// no parsing done here.
/// </summary>
public class WebInfoList
{
	public int info_id { get; set; }
	public int tag { get; set; }
	public string subject_image { get; set; }
	public string subject { get; set; }
	public string content_image { get; set; }
	public string content{ get; set; }
	public string link_button_image{ get; set; }
	public string link{ get; set; }
	public string open_date{ get; set; }
}
