using UnityEngine;

/// <summary>
/// Base of the modals that show a web page. The page itself is a device service: the web view
/// only keeps the address it was asked to show and draws nothing.
/// </summary>
public class WebviewController : MonoBehaviour
{
	/// <summary>
	/// Holds the UniWebView component.
	/// </summary>
	public GameObject uniWebView;

	/// <summary>
	/// The address last opened, null before Open.
	/// </summary>
	public string url { get; private set; }

	/// <summary>
	/// Size and offset (from the centre) of the web view frame; there is nothing to lay out here.
	/// </summary>
	public void Open(string someUrl, int someWidth, int someHeight, int somePosXAdjust, int somePosYAdjust)
	{
		url = someUrl;
		uniWebView.SetActive(true);
		Debug.Log("WebviewController : Open : " + someUrl);
	}
}
