using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One draw button of GachaButtons: its button, label, price, currency icon and the mark shown when it is not free.
/// </summary>
[System.Serializable]
public class GachaButton
{
	public Button Button;
	public Text Text;
	public Text PriceText;
	public Image Icon;
	public GameObject NotFree;
}
