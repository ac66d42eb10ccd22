/*
 * Holds the UI references for one special shop tile: select button, item image and card parent,
 * name and exchange texts, alert and gray-out objects, background, attention text and the
 * SPShopData item it shows.
 */
using UnityEngine;
using UnityEngine.UI;
using PrideTor;
using UnityEngine.EventSystems;


/// <summary>
/// 初回限定、特別な物はこっち
/// </summary>
public class MenuShopSpecialScrollItemPrefab : MonoBehaviour
{
    /// <summary>スクロールビュー中身のObject</summary>
    public Button btnSelect;
    public GameObject ItemParent;
    public Image imgItem;
    public GameObject cardObjectParent;
    public Text txtItemName;
    public Text txtItemExchangeCountValue;
    public Text txtItemExchangeResourceName;
    public Text txtItemExchangeResourceValue;
    public GameObject objAlert;
    public GameObject objGrayout;
    public Image imgBG;
    public Text txtItemAttention;

    public NodeDataSHP1110.SPShopData itemData = new NodeDataSHP1110.SPShopData();
}
