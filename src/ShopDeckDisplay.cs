/*
 * Holds scene references for the deck shop's scroll view and has no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopDeckDisplay : MonoBehaviour
{
    public GameObject prefabScrollItem;
    public GameObject ScrollView;
    public GameObject objScrollContent; //スクロール内のcontent
}
