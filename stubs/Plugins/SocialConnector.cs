// Stand-in for the SocialConnector plugin: the share sheet is only recorded.
namespace SocialConnector
{
	public class SocialConnector
	{
		public static void Share(string text, string url, string textureUrl)
		{
			StandIn.Device.Record("SocialConnector.Share " + text + " " + url + " " + textureUrl);
		}
	}
}
