using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One special shop's shelf: its name, its note and the parent of its item rows.
/// </summary>
public class MenuShopSpecialStoreShelf : MonoBehaviour
{
	public Text mTxtAdvertisement;
	public Text mTxtAttention;
	public GameObject mScrollItemParent;
}
