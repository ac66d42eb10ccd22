/*
 * Plays a story one page at a time. Each page's rows from Story.StoryDataListPage become either
 * transparent text objects that fade in with an optional voice, or commands that change the BGM or
 * the background image. Every click on the background calls storyNextStep, which finishes the
 * previous row's tween and starts the next row. After the last row it shows the cursor, then fades
 * the text out, then builds the next page. An empty page or the skip button runs EndProc once,
 * which stops sound, deletes the objects and reports the quest to the server before returning to
 * the previous scene. Opened without a UserData object, the scene creates its own data and loads
 * the asset bundles itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class StoryMain : SceneRoot, IPointerClick
{
	// 背景
	[Header("背景")]
	[SerializeField, Tooltip("Image")]
	Image mainBGImage		= null;

	// テキスト
	[Header("テキスト")]
	[SerializeField, Tooltip("GameObject")]
	GameObject textPrefab	= null;

	// 読み取り完了アイコン
	[Header("読み取り完了アイコン")]
	[SerializeField, Tooltip("ページ送り StoryIconCursor")]
	StoryIconCursor storyIconCursor = null;

	// ストーリーのスキップボタン
	[Header("ストーリーのスキップボタン")]
	[SerializeField, Tooltip("スキップ Button")]
	Button allSkipBtn		= null;

	// エフェクト
	[Header("エフェクト")]
	[SerializeField]
	Transform	effectParent	= null;
	[SerializeField]
	GameObject cloud			= null;
	[SerializeField]
	GameObject hinoko			= null;

	// UNIT TEST
	bool isUnitTest			= false;
	// 終了
	bool isEnd				= false;
	/** オブジェクトの構造体 */
	class StoryDataObject
	{
		/** データ構造 */
		public StoryData data;
		/** オブジェクト */
		public GameObject gameObject;
		/** コンポーネント */
		public RectTransform rect;
		/** テキストコンポーネント */
		public Text messageText;
		/** ボイスキー */
		public string voiceKey;

		/*
		 *      コンストラクタ
		 */
		//===================================================
		public StoryDataObject( StoryData storyData, GameObject textObject )
		{
			// Text rows keep the RectTransform and Text of their instantiated prefab; command rows
			// use the other constructor and leave these fields null.
			data = storyData;
			gameObject = textObject;
			rect = textObject.GetComponent<RectTransform>();
			messageText = textObject.GetComponent<Text>();
		}
		//===================================================
		public StoryDataObject( StoryData storyData )
		{
			data = storyData;
		}
		//===================================================
	};
	// ストーリのページ
	int storyStep;
	// ストーリのページ
	int storyPage;
	// ページのオブジェクトリスト
	List<StoryDataObject> storyObjectList;
	// ストーリのクリック
	UIPointerClickObject uiClick;

	/*
	 *      スタート
	 */
	//===================================================
	void Awake()
	{
		// No UserData object means the scene was opened on its own. It then creates UserData,
		// selects story 1, initializes sound for the loading phase and sets isUnitTest, so that
		// Start loads the bundles itself.
		if ( GameObject.Find( "UserData" ) == null )
		{
			GameObject obj = Instantiate( Resources.Load("UserData") ) as GameObject;
			obj.name = "UserData";
			SingletonMonoBehaviour<UserData>.Instance.StoryIndex = 1;
			// 非同期ロード中に必要なSE
			SingletonMonoBehaviour<SoundManager>.Instance.Init();

			isUnitTest = true;
		}
	}
	//===================================================

	// シーン初期化
	public override IEnumerator SceneStart()
	{
		// Start calls Initialize only when isUnitTest is set.
		yield return StartCoroutine( Initialize() );
	}
	// シーン後片付け
	public override IEnumerator SceneEnd()
	{
		yield return null;
	}
	//===================================================
	/*
	 *      スタート
	 */
	//===================================================
	IEnumerator Start()
	{
		// Standalone path: one full download pass, then each bundle group the story uses is loaded
		// in turn before sounds are registered and the scene initializes.
		if ( isUnitTest )
		{
			// アセットバンドル
			SingletonMonoBehaviour<AssetBundleManager>.Instance.IsLocalTest = true;
			yield return StartCoroutine( SingletonMonoBehaviour<AssetBundleManager>.Instance.DownloadAssetBundleCoroutine() );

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

	/// <summary>
	/// Hooks up the skip button and starts page 1 without waiting for it. It then spawns copies of
	/// the cloud and hinoko templates under effectParent with the templates' local position and
	/// scale; only the cloud copy gets its Animator enabled.
	/// </summary>
	IEnumerator Initialize()
	{
		// スキップボタンセッティング
		allSkipBtn.onClick.AddListener( EndProc );

		// ストーリ表示
		StartCoroutine( setstoryPage(1, true) );

		// 雲のエフェクト
		GameObject effectObject = GameObject.Instantiate<GameObject>( cloud );
		effectObject.transform.SetParent( effectParent );
		effectObject.transform.localPosition = cloud.transform.localPosition;
		effectObject.transform.localScale    = cloud.transform.localScale;
		effectObject.GetComponent<Animator>().enabled = true;

		// 火の粉
		effectObject = GameObject.Instantiate<GameObject>( hinoko );
		effectObject.transform.SetParent( effectParent );
		effectObject.transform.localPosition = hinoko.transform.localPosition;
		effectObject.transform.localScale    = hinoko.transform.localScale;
		yield break;
	}
	//===================================================
	/*
	 *      ストーリー表示
	 */
	//===================================================
	IEnumerator setstoryPage( int page, bool isInit = false )
	{
		// Resets the per-page state. storyStep -1 means no row of this page has run yet, so the
		// first storyNextStep starts row 0.
		isEnd = false;
		storyPage = page;
		storyStep = -1;

		// データ取得
		List<StoryData> pageList = Story.StoryDataListPage( SingletonMonoBehaviour<UserData>.Instance.StoryIndex.ToString(), storyPage );
		// A page with no rows means the story is over.
		if ( pageList.Count == 0 )
		{
			EndProc();
			yield break;
		}

		Text defaultText = textPrefab.GetComponent<Text>();
		// The gap between text blocks is fontSize times lineSpacing times 2; for example, size 30
		// with spacing 1 gives 60.
		float lineSpacing = defaultText.fontSize * defaultText.lineSpacing * 2;
		float allHeight = 0;
		Transform textPrefabParent = textPrefab.transform.parent;

		storyObjectList = new List<StoryDataObject>();
		for ( int i = 0; i < pageList.Count; i++ )
		{
			StoryDataObject storyDataObject;
			switch( pageList[i].command )
			{
			case STORY_COMMAND.VOICE_TEXT:
				storyDataObject = new StoryDataObject( pageList[i], GameObject.Instantiate( textPrefab ) );

				storyDataObject.rect.SetParent( textPrefabParent, false );
				storyDataObject.gameObject.SetActive( true );
				storyDataObject.voiceKey = pageList[i].P1;// ボイスキー
				storyDataObject.messageText.text = pageList[i].P2;// テキスト内容

				// 表示するために表示エリアの広さをセットする
				storyDataObject.messageText.color = new Color( 1, 1, 1, 0 );
				// The text is set before preferredHeight is read, so each block is sized to its
				// content. It starts fully transparent, so the layout exists before any fade-in.
				float height = storyDataObject.messageText.preferredHeight;
				storyDataObject.rect.sizeDelta = new Vector2( storyDataObject.rect.sizeDelta.x, height );

				// リストに保存
				storyObjectList.Add( storyDataObject );
				allHeight += height;

				// 終わりじゃないなら行間を足す（見栄問題）
				if ( i + 1 < pageList.Count )
				{
					allHeight += lineSpacing;
				}
				break;

			default:
				// コマンドデータだけ保存して、オブジェクトは作らない
				storyDataObject = new StoryDataObject( pageList[i] );
				storyObjectList.Add( storyDataObject );
				break;
			}
		}

		// 見栄え調整
		Vector2 position = new Vector2( 0, allHeight / 2 );
		// Stacks the text blocks downward from half the total height. For example, two blocks of
		// height 100 with a gap of 60 give a total of 260 and are placed at 130 and -30.
		foreach( StoryDataObject storyDataObject in storyObjectList )
		{
			if ( storyDataObject.data.command == STORY_COMMAND.VOICE_TEXT )
			{
				storyDataObject.rect.localPosition = position;

				position.y -= storyDataObject.rect.sizeDelta.y + lineSpacing;
			}
		}

		// EVENT
		uiClick = (UIPointerClickObject)mainBGImage.gameObject.GetComponent( typeof( UIPointerClickObject ) );
		if ( uiClick == null )
		{
			uiClick = (UIPointerClickObject)mainBGImage.gameObject.AddComponent( typeof( UIPointerClickObject ) );
		}
		uiClick.pointerClick = this;
		uiClick.clickTime = 0;

		// 知らせ	Start
		storyNextStep();
	}
	//===================================================
	private void storyNextStep()
	{
		// Once EndProc has run, nothing advances, whatever clicks still arrive.
		if ( isEnd == true )
		{
			return;
		}

		// 前のアニメーション中なら終了
		if ( (0 <= storyStep) && (storyStep < storyObjectList.Count) )
		{
			// Before moving on, a text or image row's target goes to GoKitEx.TweensComplete; the
			// other commands have no tween to finish.
			switch ( storyObjectList[storyStep].data.command )
			{
			case STORY_COMMAND.VOICE_TEXT:
				GoKitEx.TweensComplete( storyObjectList[storyStep].messageText, false );
				break;
			case STORY_COMMAND.IMAGE:
				GoKitEx.TweensComplete( mainBGImage, false );
				break;
			default:
				break;
			}
		}

		// 次へ
		storyStep++;

		// Past the rows, the step indexes mean: equal to the row count shows the cursor, one past
		// fades the text, and anything beyond clears the page and loads the next.
		if ( storyStep < storyObjectList.Count )
		{
			StoryDataObject storyDataObject = storyObjectList[storyStep];
			switch( storyDataObject.data.command )
			{
			case STORY_COMMAND.VOICE_TEXT:
				{
					float tweenTime = 1.0f;
					GoTweenConfig config = new GoTweenConfig();
					config.colorProp( "color", new Color( 1, 1, 1, 1 ) );
					GoTween tween = new GoTween( storyDataObject.messageText, tweenTime, config );
					Go.addTween( tween );

					// 音声再生
					float voiceTime = 0;
					// clickTime becomes the larger of the 1 second fade and the value
					// getPlayTimeVice returns, plus 0.5. For example, 3.2 gives 3.7, and a row
					// with no voice key gives 1.5.
					if ( (storyDataObject.voiceKey != null) && (0 < storyDataObject.voiceKey.Length) )
					{
						SingletonMonoBehaviour<SoundManager>.Instance.StopVOICE();
						voiceTime = SingletonMonoBehaviour<SoundManager>.Instance.getPlayTimeVice( storyDataObject.voiceKey );
						SingletonMonoBehaviour<SoundManager>.Instance.PlayVOICE( storyDataObject.voiceKey, 0, false );
					}

					// クリックタイムを音声が終わるまで伸ばす
					uiClick.clickTime = Mathf.Max(tweenTime, voiceTime) + 0.5f;
				}
				break;
			// BGM
			case STORY_COMMAND.BGM:
				{
					string strfilename = storyDataObject.data.P1;

					SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM( strfilename, 0, true );

					// BGM rows need no click; recursing here starts the next row at once, or shows
					// the cursor if this was the last row.
					storyNextStep();
				}
				break;

			// 画像
			case STORY_COMMAND.IMAGE:
				{
					string strfilename = storyDataObject.data.P1;
					Color color = Color.white;
					// P1 names the sprite in the image bundle and P2 the colour the background
					// tweens to; a missing sprite makes the lookup return null.
					ColorUtility.TryParseHtmlString( storyDataObject.data.P2, out color );

					mainBGImage.sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("image", strfilename);

					float tweenTime = 1.0f;
					GoTweenConfig config = new GoTweenConfig();
					config.colorProp( "color", color );
					GoTween tween = new GoTween( mainBGImage, tweenTime, config );
					Go.addTween( tween );

					// クリックタイムをアニメーションが終わるまで伸ばす
					 uiClick.clickTime = tweenTime;
				}
				break;
			}
		}
		// 終わったらアイコン出す
		else if ( storyStep == storyObjectList.Count )
		{
			// Every row has run; the cursor waits for one more click.
			storyIconCursor.FadeInPlay();
			// クリックタイムを止める
			uiClick.clickTime = 0;
		}
		// 消す
		else if ( storyStep == storyObjectList.Count + 1 )
		{
			// On the click after the cursor appears, every text fades out over one second; the
			// next click then deletes the page and moves on.
			storyIconCursor.FadeOutStop();

			float tweenTime = 1.0f;
			foreach( StoryDataObject storyDataObject in storyObjectList )
			{
				// テキストをフェードアウトする
				if ( storyDataObject.data.command == STORY_COMMAND.VOICE_TEXT )
				{
					GoTweenConfig config = new GoTweenConfig();
					config.colorProp( "color", new Color( 1, 1, 1, 0 ) );
					GoTween tween = new GoTween( storyDataObject.messageText, tweenTime, config );
					Go.addTween( tween );
				}
			}
			// クリックタイムをアニメーションが終わるまで伸ばす
			 uiClick.clickTime = tweenTime;
		}
		else
		{
			// Old text objects are destroyed before setstoryPage replaces storyObjectList with the
			// next page's rows.
			DeleteObject();

			// 音声止める
			SingletonMonoBehaviour<SoundManager>.Instance.StopVOICE();

			// 次のページ
			StartCoroutine( setstoryPage(storyPage + 1) );
		}
	}
	//===================================================

	public void IClickObject(GameObject obj)
	{
		// Each reported click calls storyNextStep once.
		storyNextStep();
	}
	//===================================================
	private void DeleteObject()
	{
		foreach( StoryDataObject storyDataObject in storyObjectList )
		{
			// テキスト消す
			if ( storyDataObject.data.command == STORY_COMMAND.VOICE_TEXT )
			{
				GoKitEx.TweensDestroy( storyDataObject.messageText, false );
				GameObject.Destroy( storyDataObject.gameObject );
			}
		}
	}
	//===================================================
	private void EndProc()
	{
		// 一回だけ！
		if ( isEnd == true ) return;
		// Set first so that a second skip press, an empty page or a later storyNextStep all stop
		// early.
		isEnd = true;

		// 音止める
		SingletonMonoBehaviour<SoundManager>.Instance.StopBGM( true );
		SingletonMonoBehaviour<SoundManager>.Instance.StopVOICE();

		// オブジェクト削除
		DeleteObject();
		storyIconCursor.Delete();

		// QST1220側に接続
		ConnectQst1220();
	}
	//===================================================
	//===================================================
	private void ConnectQst1220()
	{
		// Reports the quest with win 0 through the network manager. On success, the returned
		// clear_quest_id goes into the hard or normal slot depending on IsHard, IsClear is set to
		// 3, and the previous scene is restored.
		Debug.Log( "QST1220 Done!!");

		// Request用param作成
		var node_param = new Dictionary<string, object>
		{
			{ "code", "qst1220" },
			{ "win", 0 },										// 0：クリア失敗	1：クリア成功
		};
		var param = new Dictionary<string, object>
		{
			{ "node_param", node_param },
		};

		// 通信開始
		SingletonMonoBehaviour<PrideTor.NetworkManager>.Instance.Connect<NodeDataQST1220>( ConnectionCode.qst1220, param, ((NodeDataQST1220 Success)=>
			{
				// データ作成
				NodeDataQST1220 data = (NodeDataQST1220)Success;

				// クリアしたクエストIDを保存しておく
				if ( SingletonMonoBehaviour<UserData>.Instance.IsHard == false )
				{
					SingletonMonoBehaviour<UserData>.Instance.ClearQuestID = data.clear_quest_id;
				}
				else
				{
					SingletonMonoBehaviour<UserData>.Instance.ClearQuestIDHard = data.clear_quest_id;
				}
				// クリア処理
				SingletonMonoBehaviour<UserData>.Instance.IsClear = 3;
				SingletonMonoBehaviour<SceneController>.Instance.BackScene();
			}), true );
	}
	//===================================================
};
