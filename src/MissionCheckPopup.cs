/*
 * Mission detail dialog that animates in on enable and out on disable. The out-animation's
 * callback hides the background and the dialog itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionCheckPopup : DialogController {

	public GameObject Missioncheckpopup;

	/// <summary>
	/// 情報ポップアップに表示するミッション内容
	/// </summary>
	public Text   MissionInformation;
	public Image  ProgressBar;
	public Image  ItemGraphic;
	public Text   ItemName;
	public Text   ItemNumber;
	//執拗記述
	public GameObject MissionCheckPopupBG;

	[SerializeField]
	private Button closeButton;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void OnClickCloseButton() {
		OnDisable ();
	}

	public void OnClickQuestButton() {
		// Reuses the close button's onClick handlers, so the quest button closes the popup the
		// same way.
		closeButton.onClick.Invoke ();
	}

	void OnEnable() {
		Anim_Dialog(this.gameObject , true , () => {});
	}

	void OnDisable () {
		Anim_Dialog(this.gameObject , false , () => {
			MissionCheckPopupBG.SetActive (false);
			this.gameObject.SetActive(false);
		});
	}
}
