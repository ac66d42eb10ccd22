/*
 * Wires a button so a click loads the profile modal from a prefab and initialises it, passing a
 * callback that sets the UI camera's depth to 3. ProfiInit must run before clicks do anything.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ProfileButton : MonoBehaviour
{
	// ボタン
    [SerializeField]
    Button mButton;

    [SerializeField]
    GameObject profileModal;

	[SerializeField]
	Camera uiCamera;

	#region MONO

	void Reset()
	{
		mButton = GetComponent<Button>();
	}

	/// <summary>
	/// Each call adds another listener, so calling it twice opens two modals per click.
	/// </summary>
	public void ProfiInit()
	{ 
		mButton.onClick.AddListener(() => OnClickProfileButton());
	}
	#endregion

	void OnClickProfileButton()
	{
		// modalの呼び出し
		GameObject modal = ModalWindow.ModalObjectLoad(profileModal, "Modal BG", "Modal Main", "Btn Close", () => { uiCamera.depth = 3f; });
        // The profile modal is opened with an empty string argument.
        modal.GetComponent<ProfileModal>().Init(""); 
	}
}
