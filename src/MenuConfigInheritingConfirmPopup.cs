using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Confirmation before a data-transfer ID is issued, with the gems that move with the account.
/// </summary>
public class MenuConfigInheritingConfirmPopup : MonoBehaviour
{
	public Button btnOk;
	public Button btnClose;

	public Text txtTitle;
	public Text txtMain;
	public Text txtGemCount;
	public Text txtFreeGemCount;

	public InputField passwordInputField;
}
