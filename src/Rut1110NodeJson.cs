using System;

/// <summary>
/// rut1110 (routing) reply: where the API and the CDN are for this app version.
/// </summary>
[System.Serializable]
public class NodeDataRUT1110
{
	public int result { get; set; }
	public string api_url { get; set; }
	public string cdn_url { get; set; }
}
