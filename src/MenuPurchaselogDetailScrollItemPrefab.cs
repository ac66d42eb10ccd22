/*
 * Holds the name and date texts of one purchase-log detail row.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MenuPurchaselogDetailScrollItemPrefab : MonoBehaviour
{
    public Text txtName;
    public Text txtDate;
}
