using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The shop's top bar: one button to each shop page and the attention badge; the shop scene wires
/// the buttons.
/// </summary>
public class MenuShopDisplay : MonoBehaviour
{
	public bool flagInit;

	public Button btnGotoGemShop;
	public Button btnGotoGoldShop;
	public Button btnGotoSpecialShop;
	public Button btnRecoveryAction;
	public Button btnGotoEventShop;
	public Button btnGotoDeckShop;
	public Button btnGotoItemShop;

	public GameObject shopAttensionObj;
}
