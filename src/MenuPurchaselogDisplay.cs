using UnityEngine;

/// <summary>
/// The purchase history by month: one copy of prefabScrollItem a month; objAnnounce tells that
/// there is none.
/// </summary>
public class MenuPurchaselogDisplay : MonoBehaviour
{
	public GameObject objAnnounce;
	public GameObject objScrollContent;
	public GameObject prefabScrollItem;
}
