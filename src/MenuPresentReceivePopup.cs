using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Result popup of receiving presents; the caller sets the texts and the button actions.
/// </summary>
public class MenuPresentReceivePopup : MonoBehaviour
{
	public Button btnOk;
	public Button btnClose;

	public Text txtTitle;
	public Text txtMain;
}
