/*
 * Holds a next button reference and an init flag, with no logic.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardCollectionCraftPerformanceDisplay : MonoBehaviour
{
	public CardCollectionCraftPerformanceDisplay()
	{
	}

	public bool flagInit;

	public Button btnNext;
}
