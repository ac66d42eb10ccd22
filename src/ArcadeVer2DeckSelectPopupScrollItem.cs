/*
 * Holds one deck row's UI references and the deck it represents.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArcadeVer2DeckSelectPopupScrollItem : MonoBehaviour
{
	public Button btnDeckSelect;
	public Image imgDeckSelect;
	public Text txtDeckName;
	public UserDeckData userDeckData = new UserDeckData();
}
