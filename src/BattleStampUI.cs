/*
 * Drives a battle speech-bubble stamp feature: a selection panel of stamp buttons that opens and
 * closes with a vertical squash tween, and a display frame that pops up a chosen stamp image along
 * with its voice line. Initialize must run first to reset state. SetPlayer then binds the player
 * and, for this side's non-COMMON player, loads job-specific sprites and registers this component
 * as the click target. Clicks arrive through IClickObject, which either closes the panel or maps
 * the tapped button to its 1-based stamp number and forwards it to BattleMain. ViewStamp reads the
 * stored player, so SetPlayer must have run before it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// バトルメインの吹き出しの制御
/// </summary>
public class BattleStampUI : MonoBehaviour, IPointerClick
{
	#region parameter

	[Header("表示スタンプ")]
	[SerializeField, Tooltip("枠 GameObject")]
	private GameObject stampWakuObject;

	[SerializeField, Tooltip("スタンプ Image")]
	private Image stampImage;


	[Header("選択スタンプ")]
	[SerializeField, Tooltip("背景 GameObject")]
	private GameObject stampsBGObject;

	[SerializeField, Tooltip("クローズタップ対象 GameObject")]
	private GameObject closeTapObject;

	[SerializeField, Tooltip("スタンプ GameObject List")]
	private List<GameObject> battleStampList;


	/// <summary>
	/// True while the selection panel is open; the open and close methods check it, so repeat calls
	/// do nothing.
	/// </summary>
	private bool isOpen = false;

	public bool IsOpen {
		get { return this.isOpen; }
	}

	private List<Vector3> stampPositionList = null;

	private List<Sprite> stampSpriteList = null;

	private BattleMain.BattlePlayer player = null;

	private BattleMain battleMain = null;

	#endregion parameter

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize( BattleMain mainScript )
	{
		this.battleMain = mainScript;
		
		gameObject.SetActive( true );
		this.isOpen = false;
		this.stampPositionList = new List<Vector3>();
		// Zero scale hides the display frame until ViewStamp pops it up.
		this.stampWakuObject.transform.localScale = Vector3.zero;
		this.stampsBGObject.SetActive( false );
		
		foreach ( GameObject gameObj in battleStampList ) 
		{
			// Records each stamp button's starting local position, in list order.
			this.stampPositionList.Add( gameObj.transform.localPosition );
		}
	}

	// Use this for initialization
	void Start() 
	{
	}

	/// <summary>
	/// プレイヤーのスタンプセットアップ
	/// </summary>
	/// <param name="player">プレイヤー</param>
	public void SetPlayer( BattleMain.BattlePlayer player )
	{
		this.player = player;
		// The opponent and COMMON jobs get no click hooks or sprites, only the stored player
		// reference.
		if ( player.isThisSide == false ) { return; }
		if (player.jobType == JOB_TYPE.COMMON) { return; }
	

		UIPointerClickObject uiPointerClick = closeTapObject.GetComponent<UIPointerClickObject>();
		if ( uiPointerClick == null ) {
			uiPointerClick = closeTapObject.AddComponent<UIPointerClickObject>();
		}
		uiPointerClick.pointerClick = this;

		// 表示カードのジョブに合わせたスタンプ一覧表示
		int no = 1;
		foreach ( GameObject gameObj in battleStampList )
		{
			if ( gameObj != null )
			{
				JOB_TYPE jobType = JOBSTATUS.JobDic[ player.jobCard.idNum ].JOB_TYPE;
				string stampImageName = BattleStamp.GetStampImageName( jobType , no );

				Image stampImage = gameObj.GetComponent<Image>();
				stampImage.sprite = AssetBundleManager.Instance.GetDataFromAssetBundle<Sprite>( "job" , stampImageName );

				UIPointerClickObject uiClick = gameObj.GetComponent<UIPointerClickObject>();
				if ( uiClick == null )
				{
					uiClick = gameObj.AddComponent<UIPointerClickObject>();
				}
				uiClick.pointerClick = this;
			}
			// Incremented even for null entries, so each stamp number stays tied to its list
			// position (the third entry is stamp 3).
			no++;
		}
	}

	/// <summary>
	/// スタンプ表示
	/// </summary>
	/// <param name="no">スタンプ番号</param>
	public void ViewStamp( int no )
	{
		var stampWakuTransform = stampWakuObject.transform;
		// Clearing running tweens first lets a new stamp restart the animation from zero scale
		// instead of competing with an older chain.
		GoKitEx.TweensDestroy( stampWakuTransform, true );

		JOB_TYPE jobType = JOBSTATUS.JobDic[ player.jobCard.idNum ].JOB_TYPE;
		string stampImageName = BattleStamp.GetStampImageName( jobType , no );
		stampImage.sprite = AssetBundleManager.Instance.GetDataFromAssetBundle<Sprite>( "job" , stampImageName );

		string stampVoiceKey = BattleStamp.GetStampVoiceKey( jobType , no );
		SoundManager.Instance.PlayVOICE(stampVoiceKey, 0f, false);

		float waitTime = 2f;
		stampWakuTransform.localScale = Vector3.zero;

		GoTween stampWakuViewTween = new GoTween(stampWakuTransform, 0.2f , new GoTweenConfig()
			.scale( Vector3.one ) 
			.setEaseType(GoEaseType.ElasticOut)
		);

		GoTween stampWakuEndTween = new GoTween(stampWakuTransform, 0.2f , new GoTweenConfig()
			.scale( Vector3.zero ) 
		);

		// The total run is about 2.4 seconds at timeScale 1: a 0.2 s elastic pop-in, a 2 s hold,
		// then a 0.2 s shrink.
		var tweenChain = new GoTweenChain();
		tweenChain
			.append( stampWakuViewTween )
			.appendDelay( waitTime )
			.append( stampWakuEndTween );
		tweenChain.autoRemoveOnComplete = true;

		tweenChain.timeScale = BattleWait.timeScale;
		tweenChain.play();
	}

	/// <summary>
	/// 選択UI開く
	/// </summary>
	public void OpenStampSelect() {
		if ( isOpen ) { return; }

		isOpen = true;
		stampsBGObject.SetActive( true );

		var transform = stampsBGObject.transform;
		GoKitEx.TweensDestroy( transform, true );
		// Starts flattened on Y, so the 0.1 s tween unfolds the panel vertically.
		transform.localScale = new Vector3( 1f , 0f , 1f );
		GoTween goTweenOpen = new GoTween( transform, 0.1f , new GoTweenConfig()
			.scale( Vector3.one ) 
		);

		Go.addTween( goTweenOpen );
	}

	/// <summary>
	/// 選択UI閉じる
	/// </summary>
	public void CloseStampSelect()
	{
		if ( isOpen == false ) { return; }

		isOpen = false;

		var transform = stampsBGObject.transform;
		GoKitEx.TweensDestroy( transform, true );
		GoTween goTweenClose = new GoTween( transform, 0.1f , new GoTweenConfig().scale( new Vector3( 1f , 0 , 1 ) ) );
		goTweenClose.autoRemoveOnComplete = true;
		// The panel is deactivated only after the squash finishes, so the close animation stays
		// visible.
		goTweenClose.setOnCompleteHandler( action => 
		{
			stampsBGObject.SetActive( false );
		});

		Go.addTween( goTweenClose );
	}

	/// <summary>
	/// IPointer インターフェース
	/// </summary>
	public void IClickObject( GameObject obj )
	{
		// スタンプタップ判定
		bool isStamp = false;
		int no = 1;
		if ( closeTapObject == obj ) {
			// クローズタップ
			CloseStampSelect();
			return;
		} else {
			// スタンプタップ
			foreach( GameObject gameObj in battleStampList ) 
			{
				if ( gameObj == obj ) { 
					isStamp = true;
					break; 
				}
				no++;
			}
		}

		//　スタンプ
		if ( isStamp ) {
			CloseStampSelect();
			// no is the 1-based index found above; a tap on an object outside the list leaves
			// isStamp false and does nothing.
			battleMain.IActionStamp( player, no, 0 );
		}

	}
	
}
