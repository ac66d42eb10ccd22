using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The menu's entrance page: the buttons to each section and page, and the badge with the count
/// of unopened presents.
/// </summary>
public class MenuEntranceDisplay : MonoBehaviour
{
	public bool flagInit;

	public Button btnGotoPresent;
	public Button btnGotoShop;
	public Button btnGotoConfig;
	public Button btnOpenProfile;
	public Button btnOpenInfo;
	public Button btnOpenHelp;
	public Button btnOpenRule;
	public Button btnOpenEnquiry;

	public Text txtPresentAttension;
	public GameObject objShopAttension;

	/// <summary>
	/// Shows each badge only while its count is above 0; the present badge shows its count.
	/// </summary>
	public void SettingAttension(int somePresentCount, int somePurchaseCount)
	{
		txtPresentAttension.gameObject.SetActive(somePresentCount > 0);
		txtPresentAttension.SetText(somePresentCount);
		objShopAttension.SetActive(somePurchaseCount > 0);
	}
}
