using System;
using UnityEngine;

/// <summary>
/// The special shop page: the list of special shops (main, one button each), then one shop's shelf
/// with its items (objStoreShelfContent).
/// </summary>
public class MenuShopSpecialDisplay : MonoBehaviour
{
	public GameObject main;
	public GameObject objStoreShelfContent;
	public GameObject objPrefabStoreShelf;
	public GameObject objPrefabScrollItem;

	[SerializeField] private ShopSpecialMain shopSpecialMain;

	/// <summary>
	/// Shows the list of shops, the shelf hidden.
	/// </summary>
	public void SetSpShopMain()
	{
		main.SetActive(true);
		objStoreShelfContent.SetActive(false);
	}

	/// <summary>
	/// Adds one shop's button to the list; a tap runs onClick.
	/// </summary>
	public void InitSPShopMain(NodeDataSHP1120.SPShopList data, Action onClick)
	{
		shopSpecialMain.SpShopBtn.SetSpShopBtn(data, onClick);
	}

	/// <summary>
	/// Shows the chosen shop's shelf in place of the list.
	/// </summary>
	public void SettingSPShopSub()
	{
		main.SetActive(false);
		objStoreShelfContent.SetActive(true);
	}
}
