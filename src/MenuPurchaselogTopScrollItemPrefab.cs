/*
 * Holds one purchase-log list row: its select button, its date text, the DateTime it shows and its
 * index in the list.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MenuPurchaselogTopScrollItemPrefab : MonoBehaviour
{
    public Button btnSelect;
    public Text txtDate;

    public DateTime dateTime;

    public int listNumber;
}
