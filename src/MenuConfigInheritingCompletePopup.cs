using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the issued data-transfer ID and its expiry.
/// </summary>
public class MenuConfigInheritingCompletePopup : MonoBehaviour
{
	public Button btnOk;
	public Button btnClose;

	public Text txtTitle;
	public Text txtMain;
	public Text txtAnnounce;
}
