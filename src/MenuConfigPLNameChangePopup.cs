using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Player-name input popup of the menu's settings and of the profile; the caller sets the texts
/// and the button actions.
/// </summary>
public class MenuConfigPLNameChangePopup : MonoBehaviour
{
	public Button btnOk;
	public Button btnClose;

	public Text txtTitle;
	public Text txtMain;

	public InputField nameInputField;
}
