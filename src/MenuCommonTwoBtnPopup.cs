using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Common confirm popup (OK / cancel) of the shop, menu and trade screens; the caller sets the
/// texts and the button actions.
/// </summary>
public class MenuCommonTwoBtnPopup : MonoBehaviour
{
	public Button btnOk;
	public Button btnCancel;
	public Button btnClose;

	public Text txtTitle;
	public Text txtMain;
}
