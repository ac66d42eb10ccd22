/*
 * Holds a next button reference and an init flag, with no logic.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardCollectionReinforcePerformanceDisplay : MonoBehaviour
{
	public CardCollectionReinforcePerformanceDisplay()
	{
	}

	public bool flagInit;

	public Button btnNext;
}
