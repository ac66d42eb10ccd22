/*
 * Holds the common trade panel's scroll prefabs, content root, texts and images.
 */
using UnityEngine;
using UnityEngine.UI;

public class TradeCommonDisplay : MonoBehaviour
{
    public GameObject prefabScrollItem, prefabScrollItemDummy;
    public GameObject objScrollContent;

    public Text eventTitleTxt, eventLimitTxt;
    public Text eventPointTxt;
    public Image eventIconImg;
    public RawImage eventBGImg;
}
