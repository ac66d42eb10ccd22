using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A modal with a title and a web page (notices, gacha details).
/// </summary>
public class WebviewModal : WebviewController
{
	public Text txtTitle;

	private System.Action closeAction;

	/// <summary>
	/// someCloseAction runs when the modal goes away.
	/// </summary>
	public void Init(string someTitle, string someUrl, System.Action someCloseAction, int someWidth, int someHeight, int somePosXAdjust, int somePosYAdjust)
	{
		txtTitle.SetText(someTitle);
		closeAction = someCloseAction;
		Open(someUrl, someWidth, someHeight, somePosXAdjust, somePosYAdjust);
	}

	void OnDestroy()
	{
		if (closeAction != null)
		{
			closeAction();
		}
	}
}
