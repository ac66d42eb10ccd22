/*
 * Holds the main trade panel's scroll item prefab and content root.
 */
using UnityEngine;

public class TradeMainDisplay : MonoBehaviour
{
    public GameObject prefabScrollItem;
    public GameObject objScrollContent;
}
