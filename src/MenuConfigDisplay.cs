using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The settings page: the player's name and its change, the data transfer, the two notification
/// switches and the three volumes.
/// </summary>
public class MenuConfigDisplay : MonoBehaviour
{
	public bool flagInit;

	public Text txtPlayerName;

	public Button btnPlayerNameChange;
	public Button btnInheriting;
	public Button btnLPON;
	public Button btnLPOFF;
	public Button btnOfficialON;
	public Button btnOfficialOFF;

	public Slider sliderForBGM;
	public Slider sliderForSE;
	public Slider sliderForVOICE;
}
