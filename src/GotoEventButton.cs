/*
 * Holds the UI references for one event entry button, plus the special-shop record it shows.
 */
using UnityEngine;
using UnityEngine.UI;

public class GotoEventButton : MonoBehaviour
{
    public RawImage eventBGImg;
    public Text eventNameTxt;
    public Text eventLimitTxt;
    public Button eventActionBtn;
    public Image itemIconImg;
    public Text itemCountTxt;
    public NodeDataSHP1120.SPShopList shopData = new NodeDataSHP1120.SPShopList();
}
