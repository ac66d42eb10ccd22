using UnityEngine;

/// <summary>
/// A shop page listing products in one scroll (the gold shop); the shop scene fills it from the row
/// template.
/// </summary>
public class MenuShopNormalDisplay : MonoBehaviour
{
	public GameObject objScrollContent;
	public GameObject prefabScrollItem;
}
