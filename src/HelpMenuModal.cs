using UnityEngine.UI;

/// <summary>
/// The help page of the menu in a web view.
/// </summary>
public class HelpMenuModal : WebviewController
{
	public Text txtTitle;

	public void HelpInit(string someTitle, string someUrl)
	{
		txtTitle.SetText(someTitle);
		Open(someUrl, 578, 720, 0, -50);
	}
}
