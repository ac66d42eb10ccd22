/*
 * Places one deck prefab in the AR scene where the user taps, and removes it on the next tap.
 * Start opens a modal whose two buttons set planeMode. Update then sends each touch to either the
 * plane hit test or the feature-point hit test, and the first hit's world position goes to
 * CreateARDeckArea, which acts on deckActive. Removing the deck, or destroying this component,
 * resets the ARKit session and deletes the deck by its fixed name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.XR.iOS;
using UnityEngine.UI;

public class ARDeckManager2 : MonoBehaviour {

	[SerializeField, Header("出現させるプレファブ")]
	GameObject ARKitDeckPrefab;

	[SerializeField, Header("AR用メインカメラ")]
	Camera ARcamera;

	[SerializeField, Header("モードセレクトモーダル")]
	GameObject ARModeSelectModal;

	[SerializeField, Header("CAPTCHAボタン")]
	Button PicBtn;

	[HideInInspector]
	public bool deckActive = false;

	bool planeMode;

	//ARKitの置くやつの名前
	GameObject ARDeck;
	const string DECKNAME = "Arcard";


	void Start () {
		ModeChangeModal ();
	}

	/// <summary>
	/// 指定座標にデッキを出現特定
	/// </summary>
	/// 指定座標
	void CreateARDeckArea(Vector3 atPosition){

		// Placement also needs mouse button 0 held with no pointer over UI, so taps on buttons
		// such as PicBtn neither place nor remove the deck.
		if (!IsTouchPress ()) {
			return;
		}

		if (!deckActive) {
			ARDeck = Instantiate (ARKitDeckPrefab, atPosition, Quaternion.identity);
			ARDeck.name = DECKNAME;

			// In space mode the deck faces the camera and is lifted 0.5 units above the hit point.
			// In plane mode the LookAt result is replaced by a fixed Euler(-90, 180, 0) rotation.
			if (!planeMode) {
				Vector3 direction = ARcamera.transform.position;
				ARDeck.transform.LookAt (direction);
				ARDeck.transform.position += new Vector3 (0, 0.5f, 0);
			} else if (planeMode) {				
				Vector3 direction = ARcamera.transform.position;
				ARDeck.transform.LookAt (direction, ARDeck.transform.up);
				ARDeck.transform.rotation = Quaternion.Euler (-90, 180, 0);
			}

			// Tagged plane visuals are hidden once a deck is placed, and the picture button is
			// usable only while a deck exists.
			PlaneSwitch (false);
			deckActive = true;
			StartCoroutine (DeckActiveWaite ());
			PicBtn.interactable = true;
		}else if(deckActive){
			// A second tap clears anchors and tracking, then finds the deck by DECKNAME, so only
			// one object should carry that name.
			ResetScene ();
			DeckDestroy (DECKNAME);
			deckActive = false;
			StartCoroutine (DeckActiveWaite ());
			PicBtn.interactable = false;
		}

	}

	IEnumerator DeckActiveWaite(){
		if (!deckActive) {
			while (deckActive) {
				yield return null;
			}
		} else {
			while (!deckActive) {
				yield return null;
			}
		}
	}

	/// <summary>
	/// 見た目上板状の「ARCorePlaneVisualizer.prefab」を非アクティブ化(飾りで必要でなければ)
	/// </summary>
	static void PlaneSwitch(bool planeActive){
	
		// FindGameObjectsWithTag returns only active objects, so this acts on the planes that are
		// currently visible.
		GameObject[] deletePlane = GameObject.FindGameObjectsWithTag ("ArcorePlane");
		foreach (GameObject i in deletePlane) {
			i.SetActive (planeActive);
		}
	}
		
	#region Display

	void Update () {

		if (Input.touchCount > 0) {
			if (planeMode) {
				PlaneARMode ();	//平面
			} else if (!planeMode) {
				PointARMode ();	//空中
			}
		}
	}
		
	/// <summary>
	/// Checks the mouse pointer first, then each active touch by fingerId, and returns true if any
	/// of them is over a UI element.
	/// </summary>
	bool IsPointerOverGameObject()
	{
		EventSystem current = EventSystem.current;

		if (current != null)
		{
			if (current.IsPointerOverGameObject())
				return true;

			foreach (Touch touch in Input.touches)
			{
				if (current.IsPointerOverGameObject(touch.fingerId))
					return true;
			}
		}

		return false;
	}

	bool IsTouchPress()
	{

		if (Input.GetMouseButton (0) && !IsPointerOverGameObject())
		{
			return true;
		}
		return false;

	}

	void DeckDestroy(string name){
		GameObject deckobj = GameObject.Find (name);
		if (deckobj == null) {
			return;
		}
		Destroy (deckobj);
	}

	/// <summary>
	/// 平面のみに出現するモード
	/// </summary>
	void PlaneARMode()
	{
		Touch touch = Input.GetTouch (0);
		if (touch.phase == TouchPhase.Began) {

			// Viewport coordinates run from 0 to 1; for example, a touch at (540, 960) on a
			// 1080x1920 screen becomes (0.5, 0.5), which is what is passed as the ARPoint.
			var screenPosition = Camera.main.ScreenToViewportPoint (touch.position);
			ARPoint point = new ARPoint {
				x = screenPosition.x,
				y = screenPosition.y
			};

			// Only hits on detected planes within their extent count, and the loop below uses the
			// first hit and then breaks.
			List<ARHitTestResult> hitResults = UnityARSessionNativeInterface.GetARSessionNativeInterface ().HitTest (
				                                  point, ARHitTestResultType.ARHitTestResultTypeExistingPlaneUsingExtent);

			if (hitResults.Count > 0) {
				foreach (var hitResult in hitResults) {
					Vector3 position = UnityARMatrixOps.GetPosition (hitResult.worldTransform);
					CreateARDeckArea(new Vector3(position.x, position.y, position.z));
					break;
				}
			}
		}
	}

	/// <summary>
	/// 空中にデッキを出現させるやつ
	/// </summary>
	void PointARMode()
	{
		Touch touch = Input.GetTouch (0);
		if (touch.phase == TouchPhase.Began) {

			var screenPosition = Camera.main.ScreenToViewportPoint (touch.position);
			ARPoint point = new ARPoint {
				x = screenPosition.x,
				y = screenPosition.y
			};

			// Feature-point hits let the deck appear on tracked points in space without needing a
			// detected plane.
			List<ARHitTestResult> hitResults = UnityARSessionNativeInterface.GetARSessionNativeInterface ().HitTest (
				                                   point, ARHitTestResultType.ARHitTestResultTypeFeaturePoint);

			if (hitResults.Count > 0) {
				foreach (var hitResult in hitResults) {
					Vector3 position = UnityARMatrixOps.GetPosition (hitResult.worldTransform);
					CreateARDeckArea(new Vector3(position.x, position.y, position.z));
					break;
				}
			}
		}
	}

	public void ModeChangeModal(){
		GameObject modal = ModalWindow.ModalObject (ARModeSelectModal, "Modal BG", "Modal Main");
		ARModeSelectModal modalComponent = modal.GetComponent<ARModeSelectModal> ();

		modalComponent.TextSetting ("ARモード確認", "平面に対してデッキを出現させる場合\n「平面モード」を選択してください\n\n空中にデッキを出現させる場合\n「空間モード」を選択してください",
			"平面モード", "空間モード");
		// The first button selects plane mode and the second selects space mode; until one is
		// pressed, planeMode keeps its default of false.
		modalComponent.EventSetting (() => {
			planeMode = true;
			ModalWindow.SetClose (modal);
		}, () => { 
			planeMode = false;
			ModalWindow.SetClose (modal);
		});
	}

	void OnDestroy(){
		ResetScene ();
		DeckDestroy (DECKNAME);
	}

	void ResetScene()
	{
		// Uses gravity alignment with horizontal plane detection, and the run options drop
		// existing anchors and restart tracking.
		ARKitWorldTrackingSessionConfiguration config = new ARKitWorldTrackingSessionConfiguration (UnityARAlignment.UnityARAlignmentGravity, UnityARPlaneDetection.Horizontal, false, false);
		UnityARSessionNativeInterface.GetARSessionNativeInterface ().RunWithConfigAndOptions (config, UnityARSessionRunOption.ARSessionRunOptionResetTracking | UnityARSessionRunOption.ARSessionRunOptionRemoveExistingAnchors);
	}
	#endregion

}
