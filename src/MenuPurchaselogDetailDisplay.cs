using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The purchases of one month: one copy of prefabScrollItem a purchase.
/// </summary>
public class MenuPurchaselogDetailDisplay : MonoBehaviour
{
	public Text txtDetailTitle;
	public GameObject objScrollContent;
	public GameObject prefabScrollItem;
}
