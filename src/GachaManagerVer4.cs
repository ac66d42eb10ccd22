using UnityEngine;

/// <summary>
/// The manager of the other gacha screen. Its components (GachaMainDisplay, GachaScrollMainDisplay,
/// PickupCardNode) read only where its images lie.
/// </summary>
public class GachaManagerVer4 : MonoBehaviour
{
	/// <summary>
	/// The folder of the gacha banners and pick-up images on the web server.
	/// </summary>
	public static string UrlBase
	{
		get { return Config.WEBROOT + "resources/"; }
	}
}
