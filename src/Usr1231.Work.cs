/*
 * Response wrapper whose body holds an integer result and a PasswordInfo with a password string
 * and an expiration_date kept as text, not parsed.
 */
using System;

[System.Serializable]
public class USR1231
{
	public NodeHead node_head;
	public NodeDataUSR1231 node_data;
}

[System.Serializable]
public class NodeDataUSR1231
{
	public int result { get; set; }
	public PasswordInfo password_info { get; set; }
}

public class PasswordInfo
{
	public string password { get; set; }
	public string expiration_date { get; set; }
}
