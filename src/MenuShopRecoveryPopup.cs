using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// LP recovery confirmation (gems for a full LP refill): the header, the shop and the menu fill
/// its texts and wire its buttons.
/// </summary>
public class MenuShopRecoveryPopup : MonoBehaviour
{
	public Button btnOk;
	public Button btnCancel;
	public Button btnClose;

	public Text txtTitle;
	public Text txtMain;
	public Text txtGemBefore;
	public Text txtGemAfter;
	public Text txtLpBefore;
	public Text txtLpAfter;
}
