/*
 * Holds the main and common event trade panels.
 */
using UnityEngine;

public class ShopTradeDisplay : MonoBehaviour
{
    public GameObject EventTradeMain;
    public GameObject EventTradeCommon;
}
