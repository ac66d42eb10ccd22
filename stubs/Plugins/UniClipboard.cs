// Stand-in for the UniClipboard plugin: the copied text is only recorded.
public class UniClipboard
{
	public static void SetText(string str)
	{
		StandIn.Device.Record("UniClipboard.SetText " + str);
	}
}
