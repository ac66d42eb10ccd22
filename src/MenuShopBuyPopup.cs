using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gem-pack purchase confirmation; the caller sets the texts (txtCrystal: the product's title)
/// and the button actions.
/// </summary>
public class MenuShopBuyPopup : MonoBehaviour
{
	public Button btnOk;
	public Button btnCancel;
	public Button btnClose;

	public Text txtTitle;
	public Text txtMain;
	public Text txtCrystal;
}
