/*
 * Runs the tutorial scene in one of two modes, chosen by the saved tutorial count. At zero it
 * plays a paged opening story; otherwise it lists tutorial steps whose buttons open a tutorial
 * battle. In the opening, setOpeningPage builds a page's text lines, and each click calls
 * openingNextStep, which fades lines in with voice, fades them out and loads the next page until a
 * page is empty. ConnectUsr1250 reports progress, and its isConnectUsr1250 flag makes Initialize
 * and SceneEnd wait for the reply. Without a UserData object, Awake and Start prepare data, sound
 * and bundles, then run Initialize.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialMain : SceneRoot, IPointerClick
{
	/// <summary>
	/// Step buttons are built for indexes 1 to tutorialMax - 1, and a count of tutorialMax or more
	/// is treated as the tutorial being finished.
	/// </summary>
	public const int tutorialMax = 4;

	[Header("背景")]
	[SerializeField] [Tooltip("オープニング Image")] private Image openingBGImage;
	[SerializeField] [Tooltip("チュートリアル Image")] private Image tutorialBGImage;
	[SerializeField]private GameObject opening;

	[Header("テキスト")]
	[SerializeField] [Tooltip("GameObject")] private GameObject textPrefab;  //Text

	[Header("選択ボタン")]
	[SerializeField] [Tooltip("GameObject")] private GameObject selectPrefab;

	[Header("エフェクト")]
	[SerializeField]
	private Transform effectParent;
	[SerializeField]
	private GameObject cloud;
	[SerializeField]
	private GameObject hinoko;

	/// <summary>
	/// Set while a usr1250 request is in flight and cleared by its response callback; Initialize
	/// and SceneEnd poll it once per frame.
	/// </summary>
	bool isConnectUsr1250 = false;
	/// <summary>
	/// True only when Awake had to create UserData itself, which makes Start load asset bundles and
	/// run Initialize.
	/// </summary>
	bool isUnitTest = false;

	/// <summary>
	/// Index into textObjectList for the current opening step; -1 before the first line, and values
	/// past the list's count select the wait, fade-out and page-change steps.
	/// </summary>
	int openingStep;
	int openingPage;
	List<VoiceText> textObjectList;

	void Awake()
	{
		// With no "UserData" object present, the prefab is loaded from Resources and renamed to
		// match this lookup, and sound is initialised here.
		if (null == GameObject.Find("UserData")) {
			var asset = Resources.Load("UserData");
			GameObject param = (GameObject)Instantiate(asset);
			param.name = "UserData";

			SingletonMonoBehaviour<SoundManager>.Instance.Init();

			isUnitTest = true;
		}
	}

	public override System.Collections.IEnumerator SceneStart()
	{
		yield return StartCoroutine( Initialize() );
	}

	public override System.Collections.IEnumerator SceneEnd()
	{
		// Holds the scene end until the usr1250 callback clears the flag, so the progress report
		// can finish before the scene is left.
		while (isConnectUsr1250)
		{
			yield return null;
		}
	}

	private System.Collections.IEnumerator Start()
	{
		// Only runs when isUnitTest is set: it loads the asset bundles locally, registers their
		// sounds, and then runs the same Initialize that SceneStart runs.
		if (isUnitTest)
		{
			SingletonMonoBehaviour<AssetBundleManager>.Instance.IsLocalTest = true;
			yield return StartCoroutine( SingletonMonoBehaviour<AssetBundleManager>.Instance.DownloadAssetBundleCoroutine( null ) );
			yield return StartCoroutine( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine( "csv" ) );
			yield return StartCoroutine( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine( "text" ) );
			yield return StartCoroutine( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine( "card" ) );
			yield return StartCoroutine( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine( "job" ) );
			yield return StartCoroutine( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine( "enemy" ) );
			yield return StartCoroutine( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine( "image" ) );
			yield return StartCoroutine( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine( "bgm" ) );
			yield return StartCoroutine( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine( "se" ) );
			yield return StartCoroutine( SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine( "voice" ) );

			SingletonMonoBehaviour<SoundManager>.Instance.AddSoundsFromAssetBundle();
			yield return StartCoroutine( Initialize() );
		}
	}

	private System.Collections.IEnumerator Initialize()
	{
		// Bundles fetched in the background while the tutorial runs; the download is stopped once
		// every step is complete.
		var downloadTutorial = new HashSet<string>() { "bgm01", "card01", "csv", "enemy01", "image01", "job01", "se01", "text", "voice01", "voice02" };

		SingletonMonoBehaviour<AssetBundleManager>.Instance.StartBackgroundDownload(downloadTutorial);

		opening.SetActive(false);
		tutorialBGImage.gameObject.SetActive(false);
		// A count of zero means the opening story has not been shown yet.
		if (0 == UserData.Instance.TutorialCount) {
			opening.SetActive(true);
			openingBGImage.color = Color.white;
			openingBGImage.sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>( "image", "opening_bg_01" );
			textPrefab.SetActive (false);

			// Copies of the effect templates go under effectParent with the template's local
			// position and scale; only the cloud copy's Animator is switched on here.
			GameObject effectCloud = (GameObject)Instantiate (cloud);
			effectCloud.transform.SetParent (effectParent);
			effectCloud.transform.localPosition = cloud.transform.localPosition;
			effectCloud.transform.localScale = cloud.transform.localScale;
			effectCloud.GetComponent<Animator> ().enabled = true;

			GameObject effectHinoko = (GameObject)Instantiate (hinoko);
			effectHinoko.transform.SetParent (effectParent);
			effectHinoko.transform.localPosition = hinoko.transform.localPosition;
			effectHinoko.transform.localScale = hinoko.transform.localScale;

			StartCoroutine(setOpeningPage (1, true));
		} else {
			// IsClear of 1 sends progress as count + 1 and waits for the reply, whose callback
			// sets TutorialCount on a successful result before it is read below.
			if (UserData.Instance.IsClear == 1)
			{
				isConnectUsr1250 = true;
				ConnectUsr1250(UserData.Instance.TutorialCount + 1);
				while (isConnectUsr1250)
				{
					yield return null;
				}
			}
			UserData.Instance.IsClear = -1;
			int tutorialNum = UserData.Instance.TutorialCount;

			tutorialBGImage.gameObject.SetActive(true);
			tutorialBGImage.color = Color.white;
			tutorialBGImage.sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("image", "tutorial_bg_01");

			Sprite selectSprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("image", "tutorial_im_active");

			Vector3 pos = selectPrefab.transform.localPosition;
			Transform selectRootTrans = selectPrefab.transform.parent;

			// For example, with TutorialCount 2 the loop builds STEP1 marked cleared, STEP2
			// selected and STEP3 neither; the first button reuses selectPrefab itself and each
			// later one is a copy placed one rect height lower.
			for (int i = 1; i < tutorialMax; i++) {
				GameObject selectObject;
				Button button;
				RectTransform rect;
				if (i == 1) {
					selectObject = selectPrefab;
					rect = selectObject.GetComponent<RectTransform> ();
				} else {
					selectObject = Instantiate (selectPrefab);
					rect = selectObject.GetComponent<RectTransform> ();
					rect.SetParent (selectRootTrans, false);
					rect.localPosition = pos;
				}

				selectObject.SetActive (true);
				TutorialSelect item = selectObject.GetComponent<TutorialSelect> ();
				item.SelectImage.sprite = selectSprite;

				item.NameText.text = nameString [i];
				item.SumText.text = sumString [i];
				item.ClearImage.enabled = i < tutorialNum;
				item.IsSelect = i == tutorialNum;

				button = selectObject.GetComponent<Button> ();
				// Every step button goes to the same tutorial battle; the step index is not passed
				// on.
				button.onClick.AddListener (() => {
					toBattle();
				});

				pos.y -= (rect.sizeDelta.y);
			}

			yield return null;

			// With TutorialCount 4 or more all steps are done, so background download stops,
			// completion is tracked and the scene moves to login after half a second.
			if (tutorialMax <= tutorialNum) {
				SingletonMonoBehaviour<AssetBundleManager>.Instance.StopBackgroundDownload();
				AppsFlyerTracking.TrackTutorialCompletionEvent(true, "tutorial_end");
				StartCoroutine (toMainDelay (0.5f));
			}
		}
	}
		
	System.Collections.IEnumerator setOpeningPage(int page, bool isInit = false){
		// Only the first page waits a second, tweens the opening background from white to half
		// grey over one second, then waits another second.
		if (isInit) {
			yield return new WaitForSeconds (1.0f);
			openingBGImage.color = Color.white;

			GoTween colorTween = new GoTween (openingBGImage, 1.0f, new GoTweenConfig ().colorProp ("color", new Color(0.5f,0.5f,0.5f,1f)));
			Go.addTween (colorTween);

			yield return new WaitForSeconds (1.0f);
		}
		openingPage = page;
		openingStep = -1;
		List<OpeningData> dataList = TutorialOpening.OpeningDataListPage (openingPage);
		// An empty page ends the opening: progress is reported as TutorialCount + 1 and the
		// tutorial scene is loaded again.
		if (0 == dataList.Count)
		{
			isConnectUsr1250 = true;
			ConnectUsr1250(UserData.Instance.TutorialCount + 1);
			SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.TUTORIAL, true);
			yield break;
		}

		Text mainText = textPrefab.GetComponent<Text> ();
		// Gap between lines, two lines tall: for example, font size 24 with spacing 1 gives 48.
		float LineHeight = mainText.fontSize * mainText.lineSpacing * 2f;
		float textsHeight = 0f;

		Transform textRootTrans = textPrefab.transform.parent;

		//文章を表示テキストに設定
		textObjectList = new List<VoiceText> ();
		// Each line is a transparent copy of the template sized to its preferred text height; the
		// total adds one LineHeight gap between lines but none after the last.
		for (int i=0; i<dataList.Count; i++) {

			VoiceText data = new VoiceText( Instantiate (textPrefab));
			data.rect.SetParent (textRootTrans, false);
			data.gameObject.SetActive (true);
			data.messageText.text = dataList [i].text;
			data.voiceKey = dataList [i].key;
			data.messageText.color = new Color (1f, 1f, 1f, 0f);

			float textHeight = data.messageText.preferredHeight;
			data.rect.sizeDelta = new Vector2 (data.rect.sizeDelta.x, textHeight);
			textObjectList.Add (data);
			textsHeight += textHeight;
			if (i + 1 < dataList.Count) {
				textsHeight += LineHeight;
			}
		}

		//文章位置計算
		Vector2 pos = new Vector2 (0f, textsHeight/2f);
		// Lines are placed from half the total height downward: three lines of height 30 with a 48
		// gap give 186 in all, so y = 93, 15, -63.
		foreach (var data in textObjectList) {
			data.rect.localPosition = pos;
			pos.y -= (data.rect.sizeDelta.y + LineHeight);
		}

		// Reuses the click component on the background if it exists, so later pages do not stack
		// extra components.
		uiClick = (UIPointerClickObject)openingBGImage.gameObject.GetComponent (typeof(UIPointerClickObject));
		if (uiClick == null) {
			uiClick = (UIPointerClickObject)openingBGImage.gameObject.AddComponent (typeof(UIPointerClickObject));
		}
		uiClick.pointerClick = this;
		uiClick.clickTime = 0;


		// Moves openingStep from -1 to 0, showing the first line straight away.
		openingNextStep ();
	}

	/// <summary>
	/// Each call moves one step: steps 0 to Count-1 fade in a line, step Count waits, step Count+1
	/// fades all lines out, and the step after that destroys them and loads the next page.
	/// </summary>
	private void openingNextStep()
	{
		// Forces the previous line's tweens to finish, so a quick click leaves that line fully
		// shown.
		if (0 <= openingStep && openingStep < textObjectList.Count) {
			var prevData = textObjectList [openingStep];
			GoKitEx.TweensComplete (prevData.messageText);
		}

		openingStep++;
		if (openingStep < textObjectList.Count)
		{
			var data = textObjectList[openingStep];
			float fadeTime = 1f;

			GoTween colorTween = new GoTween (data.messageText, fadeTime, new GoTweenConfig ().colorProp ("color", new Color (1f, 1f, 1f, 1f)));
			Go.addTween (colorTween);

			//文章再生
			float playTime = 0f;

			if (data.voiceKey != null && 0 < data.voiceKey.Length)
			{
				SingletonMonoBehaviour<SoundManager>.Instance.StopVOICE();
				playTime = SingletonMonoBehaviour<SoundManager>.Instance.getPlayTimeVice(data.voiceKey);
				SingletonMonoBehaviour<SoundManager>.Instance.PlayVOICE(data.voiceKey, 0, false);
			}

			// The click delay is the longer of the fade and the voice, plus 0.3 s; for example, a
			// 2.5 s voice gives 2.8.
			uiClick.clickTime = Mathf.Max(fadeTime, playTime) + 0.3f;
		}
		else if (openingStep == textObjectList.Count)
		{
			uiClick.clickTime = 0f;
		}
		else if (openingStep == textObjectList.Count + 1)
		{
			float fadeTime = 1f;

			foreach (var data in textObjectList) {
				GoTween colorTween = new GoTween (data.messageText, fadeTime, new GoTweenConfig ().colorProp ("color", new Color (1f, 1f, 1f, 0f)));
				Go.addTween (colorTween);
			}

			uiClick.clickTime = fadeTime;
		}
		else
		{
			// Tweens are destroyed before their objects, so none keeps running on a destroyed
			// Text.
			foreach (var data in textObjectList)
			{
				GoKitEx.TweensDestroy(data.messageText);
				Destroy(data.gameObject);
			}

			SingletonMonoBehaviour<SoundManager>.Instance.StopVOICE();
			StartCoroutine (setOpeningPage (openingPage + 1));
		}
	}

	private UIPointerClickObject uiClick;
	/// <summary>
	/// Any click on the opening background advances one step.
	/// </summary>
	public void IClickObject(GameObject obj)
	{
		openingNextStep ();
	}

	private void Update ()
	{
	}

	private void toBattle()
	{
		// Initialize sends progress when IsClear comes back as 1, so it is reset here before the
		// battle.
		UserData.Instance.IsClear = -1;
		UserData.Instance.Battletype = BattleMode.TUTORIAL;
		SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.BATTLE, true);
	}

	private System.Collections.IEnumerator toMainDelay(float delay)
	{
		if (0 < delay)
		{
			yield return new WaitForSeconds(delay);
		}

		// The login bonus is flagged for after the tutorial unless the server reported this as
		// today's first login (value 1).
		UserData.Instance.LoginBonusAfterTutorial = !(UserData.Instance.mTodayFirstLogin == 1);
		SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.LOGIN, true);
	}

	/// <summary>
	/// Sends code usr1250 with the new count; only a result of 1 stores the login value and the
	/// count, but the flag is cleared on any reply so the waiting loops stop.
	/// </summary>
	private void ConnectUsr1250(int count)
	{
		Debug.Log("usr1250 Done!");
		var node_param = new Dictionary<string, object>() { { "code", "usr1250" }, { "tutorial_count", count } };
		var sendDic = new Dictionary<string, object>() { { "node_param", node_param } };

		SingletonMonoBehaviour<PrideTor.NetworkManager>.Instance.Connect(ConnectionCode.usr1250, sendDic, (string Success) =>
		{
			var ReceiveData = MiniJSON.Json.Deserialize(Success) as Dictionary<string, object>;

			int result = Convert.ToInt32(ReceiveData["result"]);

			if (result == 1)
			{
				UserData.Instance.mTodayFirstLogin = Convert.ToInt32(ReceiveData["login"]);
				UserData.Instance.TutorialCount = count;
			}

			isConnectUsr1250 = false;
		}, true);
	}

	private string[] _nameString;
	/// <summary>
	/// Index 0 is empty because step buttons start at index 1.
	/// </summary>
	private string[] nameString{
		get{ 
			if (_nameString == null) {
				_nameString = new string[]{ "", "STEP1", "STEP2", "STEP3" };
			}
			return _nameString;
		}
	}

	private string[] _sumString;
	private string[] sumString{
		get{ 
			if (_sumString == null) {
				_sumString = new string[]{ "", "基本操作", "スキルの使用", "スペシャル" };
			}
			return _sumString;
		}
	}

	/// <summary>
	/// Holds one opening line's object, its rect and Text, and the voice key played with it.
	/// </summary>
	private class VoiceText
	{
		public GameObject gameObject;
		public RectTransform rect;
		public Text messageText;
		public string voiceKey;

		public VoiceText(GameObject textObject)
		{
			gameObject = textObject;
			rect = textObject.GetComponent<RectTransform>();
			messageText = textObject.GetComponent<Text>();
		}
	}
}
