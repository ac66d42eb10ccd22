using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Common notice popup of the shop, menu and trade screens; the caller sets the texts and the
/// button actions.
/// </summary>
public class MenuCommonOneBtnPopup : MonoBehaviour
{
	public Button btnOk;
	public Button btnCancel;
	public Button btnClose;

	public Text txtTitle;
	public Text txtMain;
}
