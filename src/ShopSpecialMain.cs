/*
 * Holds the special-shop button spawner.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using String = System.String;

public class ShopSpecialMain : MonoBehaviour
{
    public SPShopButton SpShopBtn;
}
