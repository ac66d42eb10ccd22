// Stand-in for the CustomUrlSchemeAndroid launch-URL bridge: the app was not started from a URL.
public static class CustomUrlSchemeAndroid
{
	public static string GetLaunchedUrlQuery()
	{
		StandIn.Device.Record("CustomUrlSchemeAndroid.GetLaunchedUrlQuery");
		return string.Empty;
	}
}
