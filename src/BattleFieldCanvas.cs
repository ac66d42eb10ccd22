/*
 * Drives the battle field display: it places the two heroes and up to three field cards per side
 * on fixed slot RectTransforms, and plays the tweens, effects and sounds for putting cards,
 * attacks, skills, damage, removal and level badges. BattleMain must call Initialize first, which
 * stores the BattleMain reference and creates the looping markers and the intro effect, and then
 * SetPlayer for each side, before any View method runs. Most View methods start coroutines or
 * GoKit tweens scaled by BattleWait.timeScale, and many return the seconds the caller should wait.
 * GetBattlePositionTransform maps a side and position to a slot and is used throughout.
 * SelectTarget opens a click selection, and IClickObject reports the choice to
 * battleMain.IActionSelect and clears it.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//------------------------------------------
// バトル中のフィールド画面の操作処理
// カードやプレイヤー・ヒーローの表示
//------------------------------------------
public class BattleFieldCanvas : MonoBehaviour, IPointerClick
{
	/*------------------------------------------
	// 各種 SerializeField 変数宣言
	//------------------------------------------*/

	[Header("対象選択時の背景")]
	[SerializeField][Tooltip("対象選択の黒 GameObject")]					private GameObject blackImageObject;

	/// <summary>
	/// battleCardUI is cloned for cards created directly on the field, battleJobCardUI for each
	/// hero in SetPlayer, and BattleVSEffectPrefab once in Initialize.
	/// </summary>
	[Header("各種参照 prefab")]
	[SerializeField][Tooltip("カード prefab")]					private GameObject battleCardUI;
	[SerializeField][Tooltip("ジョブカード prefab")]			private GameObject battleJobCardUI;
	[SerializeField][Tooltip("バトル開始エフェクト prefab")]	private GameObject BattleVSEffectPrefab;
	/// <summary>
	/// Holds the overlay clone made by SelectTarget. IClickObject destroys it, so it is only live
	/// while a selection is open.
	/// </summary>
	private GameObject fillImage;
	/// <summary>
	/// Parent for every object this class creates. It also carries the background Image, and it is
	/// the rect that DamageEffect shakes.
	/// </summary>
	[SerializeField]                     private RectTransform mainRect;

	//各座標
	[Header("各種座標 RectTransform")]
	[SerializeField] private RectTransform player1Rect;
	/// <summary>
	/// player1Rect is this side's hero slot and player2Rect the other side's.
	/// GetBattlePositionTransform returns them for position 11 or any unknown position.
	/// </summary>
	[SerializeField] private RectTransform player2Rect;
	/// <summary>
	/// card1Rect to card3Rect are this side's positions 1 to 3, and card4Rect to card6Rect are the
	/// other side's positions 1 to 3.
	/// </summary>
	[SerializeField] private RectTransform card1Rect;
	[SerializeField] private RectTransform card2Rect;
	[SerializeField] private RectTransform card3Rect;
	[SerializeField] private RectTransform card4Rect;
	[SerializeField] private RectTransform card5Rect;
	[SerializeField] private RectTransform card6Rect;

    /// <summary>
    /// The badges map to sides and positions like the card slots. ViewCardLevel needs each one to
    /// have a CanvasGroup, a child Text and a child GradationText.
    /// </summary>
    [Header("カードレベルの表示用オブジェクト")]
    [SerializeField] private RectTransform card1Level;
	[SerializeField] private RectTransform card2Level;
	[SerializeField] private RectTransform card3Level;
	[SerializeField] private RectTransform card4Level;
	[SerializeField] private RectTransform card5Level;
	[SerializeField] private RectTransform card6Level;

    /// <summary>
    /// player1Level and player2Level are toggled as a whole by HidePlayers and ShowPlayers. The
    /// label and text inside them are toggled per hero level in SetPlayer.
    /// </summary>
    [Header("ヒーローレベルの表示用オブジェクト")]
    [SerializeField] private GameObject player1Level;
	[SerializeField] private GameObject player1LevelLabel;
	[SerializeField] private Text player1LevelText;
    [SerializeField] private GameObject player2Level;
	[SerializeField] private GameObject player2LevelLabel;
	[SerializeField] private Text player2LevelText;
	/// <summary>
	/// Shown and hidden only through SetAIIcon.
	/// </summary>
	[SerializeField] private GameObject aiIcon;

    /// <summary>
    /// ViewSuddenDeath tweens this banner's anchoredPosition starting from wherever it sits when
    /// the call is made.
    /// </summary>
    [SerializeField][Tooltip("延長戦突入時の演出文字")] private GameObject suddenDeathTime;

	[Header("プレイヤー演出 スクリプト参照")]
	[SerializeField][Tooltip("script")]			BattlePlayerEffect battlePlayerEffect;	//プレイヤー演出

	/*------------------------------------------
	// 各種 private 変数宣言
	//------------------------------------------*/
	private BattleMain battleMain;

	//各プレイヤーの存在場所のオブジェクト
	private BattleJobCardUI player1UI;
	/// <summary>
	/// Both are null until SetPlayer runs for that side. ViewSuddenDeath, ViewCard2 and
	/// ViewLoseEffect use them without a null check.
	/// </summary>
	private BattleJobCardUI player2UI;
	//バトル開始演出のscript
	private BattleVSEffect battleVSEffect;

	//場にカードを配置できる位置のエフェクト
	private EffectController.PlayEffectObject putPosEffect;

	/// <summary>
	/// Keyed by battlePosition 1, 2, 3 and 11, one looping marker per slot, and filled in
	/// Initialize. ViewSPEffects indexes these with target positions, so a target at any other
	/// position throws KeyNotFoundException.
	/// </summary>
	private Dictionary<int, EffectController.PlayEffectObject> PlayerSPPosEffect;
	private Dictionary<int, EffectController.PlayEffectObject> EnemySPPosEffect;

    /// <summary>
    /// NONE means no selection is open. SelectTarget reads it to decide whether to build a new
    /// overlay or just swap targets.
    /// </summary>
    private SELECT_MODE selectMode = SELECT_MODE.NONE;
	/// <summary>
	/// Targets of the open selection, or null once IClickObject has finished.
	/// </summary>
	private List<BattleMain.BattleCard> selectTargets;
	
	/*------------------------------------------
	// Column color
	//------------------------------------------*/
	private static readonly Color slategray = new Color32(112, 128, 144, 255);
	/// <summary>
	/// These and slategray are the badge top colors used by ViewCardLevel: level 1 slategray, 2
	/// deepskyblue, 3 lawngreen, 4 gold, and 5 or any other level orangered.
	/// </summary>
	private static readonly Color deepskyblue = new Color32(0, 191, 255, 255);
	private static readonly Color lawngreen = new Color32(124, 252, 0, 255);
	private static readonly Color gold = new Color32(255, 215, 0, 255);
	private static readonly Color orangered = new Color32(255, 69, 0, 255);

	/*------------------------------------------
	// enum type
	//------------------------------------------*/
	public enum EFFECT_ANIMATION
	{
		START,			// エフェクトのアニメーションを開始する
		END				// エフェクトのアニメーションを終了する
	}

	/// <summary>
	/// The mode is stored in selectMode and passed back unchanged to battleMain.IActionSelect when
	/// a click ends the selection.
	/// </summary>
	public enum SELECT_MODE
	{
		NONE,		//選択なし
		PUT_SKILL,	//配置スキルの対象
		SP_SKILL	//必殺技の対象
	}


    public RectTransform MainRect
    {
        get { return mainRect; }
    }

	/// <summary>
	/// Reads and writes the GraphicRaycaster on this same GameObject, fetched on each access.
	/// Setting it false stops this canvas's graphics from receiving pointer hits.
	/// </summary>
	public bool CanvasRaycasterEnabled{
		get{ return GetComponent<GraphicRaycaster> ().enabled; }
		set{ GetComponent<GraphicRaycaster> ().enabled = value;}
	}


	//バトル開始前に呼ばれる
	public void Initialize(BattleMain mainScript){
		//参照を保存
		battleMain = mainScript;

		// A single looping marker shared by every slot. ViewPutEffect moves it to the slot it is
		// shown on.
		putPosEffect		= EffectController.Instance.LoopEffect("effect800");
		//エフェクトの設置
		int[] sps = new int[]{1,2,3,11};
		PlayerSPPosEffect	= new Dictionary<int, EffectController.PlayEffectObject>();
		EnemySPPosEffect	= new Dictionary<int, EffectController.PlayEffectObject>();
		// Four positions times two sides gives eight markers, each placed at its slot's world
		// position. The slot rects must therefore be assigned before Initialize runs.
		for(int i=0;i<4;i++){
			EffectController.PlayEffectObject playerObj = EffectController.Instance.LoopEffect ("effect801");
			playerObj.SetPosition (GetBattlePositionTransform(true,sps[i]).position);
			PlayerSPPosEffect.Add(sps[i], playerObj);

			EffectController.PlayEffectObject enemyObj = EffectController.Instance.LoopEffect ("effect801");
			enemyObj.SetPosition (GetBattlePositionTransform(false,sps[i]).position);
			EnemySPPosEffect.Add(sps[i], enemyObj);
		}

		//初めは非表示=false
		blackImageObject.SetActive (false);

		//バトル開始前背景と直後の演出を生成する
		GameObject battleVSEffectObject = Instantiate (BattleVSEffectPrefab);
		// Passing false keeps the prefab's local layout under mainRect instead of preserving its
		// world position.
		battleVSEffectObject.transform.SetParent (mainRect, false);

		// SetPlayer and ViewBattleVSEffect both use this script, so they depend on Initialize
		// having run.
		battleVSEffect = battleVSEffectObject.GetComponent<BattleVSEffect>();
	}

	//背景の設定
	public void SetBG(string bgName)
	{
		//背景のimageを直接指定
		Image image = mainRect.GetComponent<Image> ();
		// The color is reset to white so the new sprite is shown untinted. The sprite is loaded by
		// name from the "image" asset bundle.
		image.color = Color.white;
		image.sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("image", bgName);
	}

	/*------------------------------------------
	// バトルプレイヤーの記載・設定
	// プレイヤーとヒーローの表示・設定
	//------------------------------------------*/
	public void SetPlayer(BattleMain.BattlePlayer player){

		//左右どちらかの判定
        if (player.isThisSide) {
			//プレイヤーを載せるobject生成
			GameObject playerObject = Instantiate (battleJobCardUI);
			// The clone is parented without keeping its world position, then moved onto the slot's
			// world position.
			playerObject.transform.SetParent (mainRect, false);
			playerObject.transform.position = player1Rect.position;
			//Hierarchy上のサイブリングインデックスを合わせる
			playerObject.transform.SetSiblingIndex(player1Rect.GetSiblingIndex());

			//リストへの追加、情報の反映
			player1UI = playerObject.GetComponent<BattleJobCardUI> ();
			// Initialize has to come before SetBattlePlayer, because the UI needs the BattleMain
			// reference and mainRect first.
			player1UI.Initialize (battleMain, mainRect);
			// Only this side's hero is handed the player effect script. The other side gets null
			// at the same call.
			player1UI.SetBattlePlayer (player, battlePlayerEffect);
			// Later damage, refresh and attack calls reach the hero's object through
			// jobCard.battleCardObject, so it is stored here.
			player.jobCard.battleCardObject = playerObject;

			//ヒーローのLvを表示
			int heroLv = player.lv;
			// A level of zero or less hides the hero level label and text.
			if (heroLv > 0) {
				player1LevelLabel.SetActive (true);
				player1LevelText.gameObject.SetActive (true);
				player1LevelText.text = heroLv.ToString ();
			} else {
				player1LevelLabel.SetActive (false);
				player1LevelText.gameObject.SetActive (false);
			}
		} else {
			//プレイヤーを載せるobject生成
			GameObject playerObject = Instantiate (battleJobCardUI);
			playerObject.transform.SetParent (mainRect, false);
			playerObject.transform.position = player2Rect.position;
			//Hierarchy上のサイブリングインデックスを合わせる
			playerObject.transform.SetSiblingIndex(player2Rect.GetSiblingIndex());

			//リストへの追加、情報の反映
			player2UI = playerObject.GetComponent<BattleJobCardUI> ();
			player2UI.Initialize (battleMain, mainRect);
			// The opposing hero gets no BattlePlayerEffect.
			player2UI.SetBattlePlayer (player, null);
			player.jobCard.battleCardObject = playerObject;

			//ヒーローのLvを表示
			int heroLv = player.lv;
			// The same rule as this side applies: a level of zero or less hides the label and
			// text.
			if (heroLv > 0) {
				player2LevelLabel.SetActive (true);
				player2LevelText.gameObject.SetActive (true);
				player2LevelText.text = heroLv.ToString ();
			} else {
				player2LevelLabel.SetActive (false);
				player2LevelText.gameObject.SetActive (false);
			}
        }

		//バトル開始エフェクトの表示更新
		battleVSEffect.SetPlayer(player);
	}

	/// <summary>
	/// Call this after SetPlayer has filled both sides, since SetPlayer feeds each player into the
	/// same intro script.
	/// </summary>
	public void ViewBattleVSEffect(){
		//バトル開始エフェクト
		battleVSEffect.PlayVSEffect ();
	}

	/*------------------------------------------
	// プレイヤー関係の表示切り替え
	//------------------------------------------*/
	//プレイヤー非表示
    public void HidePlayers() {
        // The hero UIs are checked for null, so this works before SetPlayer. The level objects are
        // not checked and must be assigned.
        if (player1UI) {
            player1UI.HideJobImage();
        }
        player1Level.gameObject.SetActive(false);
        if (player2UI) {
            player2UI.HideJobImage();
        }
        player2Level.gameObject.SetActive(false);
    }

	//プレイヤー表示
    public void ShowPlayers() {
        if (player1UI) {
            player1UI.ShowJobImage();
        }
        player1Level.gameObject.SetActive(true);
        if (player2UI) {
            player2UI.ShowJobImage();
        }
        player2Level.gameObject.SetActive(true);
	}

    /**
     * AIが択を決めるときに目のマーク表示する
     */
    public void SetAIIcon(bool visible) {
        // The visible flag is applied directly to the icon object.
        aiIcon.SetActive(visible);
    }

    /**
     * 延長戦になったとき
     */
    public void ViewSuddenDeath() {
		
		//プレイヤーの表示を更新
		player1UI.ViewRefresh();
		// Both heroes are refreshed, so both SetPlayer calls must have happened.
		player2UI.ViewRefresh();

		//左から現れて、中央で停止、右に抜ける
		suddenDeathTime.gameObject.SetActive(true);
		RectTransform rect = suddenDeathTime.GetComponent<RectTransform>();
		// The start point is read on each call. After one run the banner is left at x = 640 when
		// hidden, so a later call starts from there.
		Vector2 defaultPos = rect.anchoredPosition;
		GoTweenFlow flow = new GoTweenFlow();
		// The banner slides to x = 0 and stops, then leaves toward x = 640, for 3 seconds in
		// total. It is hidden when it finishes.
		flow.insert(0.00f, new GoTween(rect, 1.5f, new GoTweenConfig().anchoredPosition(new Vector2(000, defaultPos.y)).setEaseType(GoEaseType.QuartOut)));
		flow.insert(1.50f, new GoTween(rect, 1.5f, new GoTweenConfig().anchoredPosition(new Vector2(640, defaultPos.y)).setEaseType(GoEaseType.QuartIn)));
		flow.setOnCompleteHandler((AbstractGoTween tween) => {
			suddenDeathTime.gameObject.SetActive(false);
		});
		// The flow removes itself from GoKit when done. The hide handler above runs on completion.
		flow.autoRemoveOnComplete = true;
		flow.play();

		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("se115", 0.2f);
    }

	/*------------------------------------------
	// カードダメージの描画変更
	//------------------------------------------*/
	private void DamageEffect(BattleMain.BattleCard card, float delay){
		//ダメージでなければ演出しない
		int actValue = card.actValue;
		// Only a negative actValue counts as damage. Zero or positive values return without any
		// shake.
		if (actValue >= 0) {
			return;
		}

		//プレイヤーが攻撃を受けた時は画面を揺らす
		if (card.isPlayer) {
			// This lookup returns mainRect itself.
			RectTransform obj = mainRect.GetComponent<RectTransform> ();
			// The shake centers on local (0, 0, 0) and its last step returns there, not to the
			// rect's earlier local position.
			Vector3 firstObjPos = new Vector3 ();
			int shack = 3;
			float timePortion = 0.05f;
			GoTweenChain chain = new GoTweenChain ();
			float shackValue = 0;
			// The amplitude is a fraction of mainRect's width: 1% at -180 or below, otherwise 0.5%
			// in both remaining branches. For a width of 1280 that gives 12.8 or 6.4.
			if (actValue <= -180) {
				shackValue = mainRect.sizeDelta.x * 0.01f;
			} else if (actValue <= -100) {
				shackValue = mainRect.sizeDelta.x * 0.005f;
			} else {
				shackValue = mainRect.sizeDelta.x * 0.005f;
			}

			chain.appendDelay (delay);
			// There are three left/right pairs, and the amplitude shrinks by 0.8 after each left
			// step and 0.6 after each right step. Starting at 6.4 the steps are -6.4, +5.12,
			// -3.07, +2.46, -1.47, +1.18, and the whole shake lasts 7 × 0.05 = 0.35 seconds after
			// the delay.
			for (int i = 0; i < shack; i++) {
				GoTween one = new GoTween (obj, timePortion, new GoTweenConfig().localPosition (new Vector3 (firstObjPos.x - shackValue, firstObjPos.y, firstObjPos.z)));
				chain.append (one);
				shackValue *= 0.8f;

				GoTween two = new GoTween (obj, timePortion, new GoTweenConfig().localPosition (new Vector3 (firstObjPos.x + shackValue, firstObjPos.y, firstObjPos.z)));
				chain.append (two);
				shackValue *= 0.6f;
			}
			GoTween end = new GoTween (obj, timePortion, new GoTweenConfig().localPosition (new Vector3 (firstObjPos.x, firstObjPos.y, firstObjPos.z)));
			chain.append (end);
			chain.autoRemoveOnComplete = true;
			chain.timeScale = BattleWait.timeScale;
			chain.play ();
		} else {
			//カードを揺らす
			Transform obj = card.battleCardObject.transform;
			// The card returns to its slot's localPosition, so the card and the slots are compared
			// in the same local space.
			Vector3 defaultPosition = GetBattlePositionTransform (card.isThisSide, card.battlePosition).localPosition;
			Vector3 pos1 = new Vector3 (defaultPosition.x, defaultPosition.y, defaultPosition.z);
			Vector3 pos2 = new Vector3 (defaultPosition.x, defaultPosition.y, defaultPosition.z);
			Vector3 pos3 = new Vector3 (defaultPosition.x, defaultPosition.y, defaultPosition.z);
			Vector3 pos4 = new Vector3 (defaultPosition.x, defaultPosition.y, defaultPosition.z);
			float shakeValue = 0;
			// Fixed offsets are used for cards: 12 at -180 or below, 9 at -100 or below, and 6 for
			// smaller hits.
			if (actValue <= -180) {
				shakeValue = 12;
			} else if (actValue <= -100) {
				shakeValue = 9;
			} else {
				shakeValue = 6;
			}
			// The shake pattern is mirrored for the opposing side, so a card is always pushed away
			// from its attacker.
			if (card.isThisSide) {
				pos1.x += -shakeValue;
				pos2.x += shakeValue;
				pos3.x += -shakeValue;
				pos3.y += -shakeValue;
				pos4.x += shakeValue;
				pos4.y += -shakeValue;
			} else {
				pos1.x += shakeValue;
				pos2.x += -shakeValue;
				pos3.x += shakeValue;
				pos3.y += shakeValue;
				pos4.x += -shakeValue;
				pos4.y += shakeValue;
			}

			// Four offset steps and a return of 0.05 seconds each make 0.25 seconds after the
			// delay.
			GoTween one = new GoTween (obj, 0.05f, new GoTweenConfig().localPosition (pos1));
			GoTween two = new GoTween (obj, 0.05f, new GoTweenConfig().localPosition (pos2));
			GoTween three = new GoTween (obj, 0.05f, new GoTweenConfig().localPosition (pos3));
			GoTween four = new GoTween (obj, 0.05f, new GoTweenConfig().localPosition (pos4));
			GoTween end = new GoTween (obj, 0.05f, new GoTweenConfig().localPosition (defaultPosition));

			GoTweenChain chain = new GoTweenChain ();
			chain.appendDelay (delay);
			chain.append (one).append (two).append (three).append (four).append (end);
			chain.autoRemoveOnComplete = true;
			chain.timeScale = BattleWait.timeScale;
			chain.play ();
		}
	}

	/// <summary>
	/// Damage is shown in three parts: the shake, a popup from BattleUICanvas at the slot's world
	/// position, and for heroes the life display on the job card. The popup call is made whatever
	/// actValue is.
	/// </summary>
	public void ViewCardDamage(BattleMain.BattleCard card, float delay = 0){
		//ダメージ演出をする
		DamageEffect (card, delay);

		//ダメージ画像(ダメージコンテナ)を出す
		RectTransform rect = GetBattlePositionTransform (card.isThisSide, card.battlePosition);
		battleMain.BattleUICanvas.ViewDamage (card.actValue, rect.position, delay);

		//ダメージ描画：ジョブカードのライフ
		if (card.isPlayer) {
			// Hero objects carry BattleJobCardUI, so the hero life bar is updated through it.
			card.battleCardObject.GetComponent<BattleJobCardUI> ().ViewDamage (card.actValue, delay);
		}
	}

	/*------------------------------------------
	// カードのステータスの描画変更
	//------------------------------------------*/
	public void ViewCardNumber(BattleMain.BattleCard card, float delay = 0){
		// The work runs as a coroutine so the refresh can wait out the delay.
		StartCoroutine(ViewCard2(card, delay));
	}

	/// <summary>
	/// Heroes are checked first and refreshed by side. Any other positive position is treated as a
	/// field card, and anything else as a hand card, but only when it has an object. A field card
	/// must have an object here, because its GetComponent call is not guarded.
	/// </summary>
	private IEnumerator ViewCard2(BattleMain.BattleCard card, float delay){
		if (delay > 0) {
			yield return new BattleWait (delay);
		}

		if (card.isPlayer) {
			if (card.isThisSide) {
				player1UI.ViewRefresh ();
			} else {
				player2UI.ViewRefresh ();
			}
		} else if (card.battlePosition > 0) {
			//戦闘場カードだったら
			BattleCardUI cardUI = card.battleCardObject.GetComponent<BattleCardUI> ();
			// The cardUI check skips objects that have no BattleCardUI.
			if (cardUI) {
				cardUI.ViewBattleRefresh ();
			}
		} else if (card.battleCardObject != null) {
			//手札の所のプレイヤーカードだったら
			BattleHandCardUI cardUI = card.battleCardObject.GetComponent<BattleHandCardUI> ();
			if (cardUI) {
				cardUI.ViewBattleRefresh ();
			}
		}
	}

	/// <summary>
	/// The change is passed on to the card UI after the delay.
	/// </summary>
	public void ViewStatusChange(BattleMain.BattleCard card, int atkChange, int defChange, float delay = 0){
		StartCoroutine(ViewStatusChange2(card, atkChange, defChange, delay));
	}

	private IEnumerator ViewStatusChange2(BattleMain.BattleCard card, int atkChange, int defChange, float delay){
		if (delay > 0) {
			yield return new BattleWait (delay);
		}

		// Heroes also have a positive position (11). Their objects are skipped only when no
		// BattleCardUI is found on them.
		if (card.battlePosition > 0) {
			//戦闘場カードだったら(ジョブカードは無視する)
			BattleCardUI cardUI = card.battleCardObject.GetComponent<BattleCardUI> ();
			if (cardUI) {
				cardUI.ViewStatusChange (atkChange, defChange);
			}
		}
	}

	/*------------------------------------------
	// カードの場への配置・取り除く描画変更
	//------------------------------------------*/
	private void ToBattleCardObject(BattleMain.BattleCard card, GameObject handCardObj){
		//もともとの親を解除
		handCardObj.transform.SetParent (mainRect, true);
		// SetParent above keeps the world position, so the card stays where its put tween left it
		// while it is reparented to mainRect.
		handCardObj.name = "BattleCard UI(Clone)";

		//フィールドカードスクリプト変更
		BattleCardUI cardScript = handCardObj.GetComponent<BattleCardUI>();
		// The hand object is reused as the field card, so it must already carry a BattleCardUI. It
		// is passed in as its own object, and its image switches to the field style.
		cardScript.SetBattleCardStatus (card,handCardObj);
		cardScript.CardImageUI.SetType (CARD_IMAGE_TYPE.BATTLE_FIELD);
	}

	/// <summary>
	/// This creates a fresh field object after the delay. It is used when there is no hand object,
	/// and for summoned cards.
	/// </summary>
	private void SetBattleCardObject(BattleMain.BattleCard card, float delay = 0){
		StartCoroutine(SetGameObject2(card, delay));
	}

	private IEnumerator SetGameObject2(BattleMain.BattleCard card, float delay){
		if (delay > 0) {
			yield return new BattleWait (delay);
		}

		//カードイメージ生成
		GameObject fObj = Instantiate(battleCardUI);
		// The clone is parented without keeping its world position. Its local position, scale and
		// rotation are then copied from the slot, so it matches the slot exactly.
		fObj.transform.position = new Vector3 (0, 0);
		fObj.transform.SetParent(mainRect, false);
		//フィールドカードスクリプト取得
		BattleCardUI script = fObj.GetComponent<BattleCardUI>();
		script.Initialize (battleMain);
		script.SetBattleCardStatus (card,null);

		// The object is assigned only after the delay has passed, so until then the card has no
		// battleCardObject.
		card.battleCardObject = fObj;

		RectTransform rect = GetBattlePositionTransform (card.isThisSide, card.battlePosition);
		RectTransform objTrans = fObj.GetComponent<RectTransform> ();
		objTrans.localPosition = rect.localPosition;
		objTrans.localScale = rect.localScale;
		objTrans.localRotation = rect.localRotation;

		script.CardImageUI.SetPutSkillIcon();
	}

	//エフェクトを遅らせて起動する
	private IEnumerator PlayEffectCoroutine(string key, float delay, Vector3 pos){
		// The effect speed is BattleWait.timeScale read when the wait ends, not when the coroutine
		// starts.
		yield return new BattleWait (delay);
		EffectController.Instance.PlayEffect (key, BattleWait.timeScale, 0, pos);
	}

	//SEを遅らせて起動する
	private IEnumerator PlaySECoroutine(string key, float delay){
		yield return new BattleWait (delay);
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE (key);
	}

	//場にカードを載せるエフェクト
	private void SetPutEffect(BattleMain.BattleCard card, float delay){
		// The position is read when this is called, so the effect appears where the card object is
		// at that moment.
		StartCoroutine (PlayEffectCoroutine("effect001", delay, card.battleCardObject.transform.position));
		StartCoroutine (PlaySECoroutine ("se202", delay));
	}

	//場から離れるエフェクト
	private void SetDestroyEffect(BattleMain.BattleCard card){
		//場からなくなるエフェクトを生成
		EffectController.Instance.PlayEffect("effect003", BattleWait.timeScale, 0, card.battleCardObject.transform.position);
		// Unlike the put effect, removal plays at once with no delay.
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("se223");
	}

	//配置可能エフェクトのオンオフ
	public void ViewPutEffect(EFFECT_ANIMATION animation, bool isThisSide = false, int battlePosition = 0){
		// START moves the shared marker to the given slot and starts it. END stops it wherever it
		// is.
		EffectController.PlayEffectObject effect = putPosEffect;
		switch (animation) {
		case EFFECT_ANIMATION.END:
			effect.EndAnimation ();
			break;
		case EFFECT_ANIMATION.START:
			if (effect != null) {
				Vector3 pos = GetBattlePositionTransform (isThisSide, battlePosition).position;
				effect.SetPosition(pos);
				effect.StartAnimation ();
			}
			break;
		}
	}

	//SP配置可能エフェクトのオンオフ
	public void ViewSPEffects(EFFECT_ANIMATION animation, List<BattleMain.BattleCard> targets = null){
		// END stops all eight markers. START needs a non-null target list whose positions are keys
		// of the two dictionaries.
		switch (animation) {
		case EFFECT_ANIMATION.END:
			foreach (EffectController.PlayEffectObject obj in PlayerSPPosEffect.Values) {
				obj.EndAnimation ();
			}
			foreach (EffectController.PlayEffectObject obj in EnemySPPosEffect.Values) {
				obj.EndAnimation ();
			}
			break;
		case EFFECT_ANIMATION.START:
			// Every marker not in the target list is ended, and each target's marker is started.
			List<EffectController.PlayEffectObject> ends = new List<EffectController.PlayEffectObject>();
			ends.AddRange(PlayerSPPosEffect.Values);
			ends.AddRange(EnemySPPosEffect.Values);

			List<EffectController.PlayEffectObject> starts = new List<EffectController.PlayEffectObject>();

			// A target listed twice adds its marker to starts twice. The second Remove simply
			// finds nothing.
			foreach (BattleMain.BattleCard card in targets) {
				EffectController.PlayEffectObject obj;
				if (card.isThisSide) {
					obj = PlayerSPPosEffect [card.battlePosition];
				} else {
					obj = EnemySPPosEffect [card.battlePosition];
				}
				starts.Add (obj);
				ends.Remove (obj);
			}

			// Non-targets are stopped before targets start, so a marker is never stopped after
			// being started in the same call.
			foreach (EffectController.PlayEffectObject obj in ends) {
				obj.EndAnimation ();
			}
			foreach (EffectController.PlayEffectObject obj in starts) {
				obj.StartAnimation ();
			}

			break;
		}
	}


	//カードを場に出す描写
	public float ViewPutCard(bool isSkip, BattleMain.BattlePlayer player, BattleMain.BattleCard card){
		//表示する行動後の時間
		float time = 0;

		//手札からの取り出して表示の変更
		GameObject handCardObject = card.battleCardObject;

		//手札のオブジェクトが無い時
		if (handCardObject == null) {
			//場に直接カードを生成
			SetBattleCardObject(card, 0);

			//演出表示
			if(!isSkip){
				// StartCoroutine runs a zero-delay coroutine up to its first yield at once, so the
				// object already exists when SetPutEffect reads its position.
				SetPutEffect(card, 0);
			}

			//ジョブカード層の表示更新
			ViewCardNumber (player.jobCard, 0);
			//ジョブカードのエナジー更新
			battleMain.BattleHandCardsCanvas.ViewEnergyFloat (player);

			// The direct path reports a fixed 0.6 seconds.
			time += 0.6f;
		} else {
            
			//配置
			RectTransform rect = GetBattlePositionTransform (card.isThisSide, card.battlePosition);

			//一番前に出すように
			handCardObject.transform.SetAsLastSibling ();
			BattleHandCardUI handCardScript = handCardObject.GetComponent<BattleHandCardUI>();
			// SetAsLastSibling above draws the card in front of its siblings before PutStart is
			// called.
			handCardScript.PutStart();
			// If the hand card is already tweening into place, the wait is only the time left in
			// that tween, clamped to zero.
			if (handCardScript.putTween != null) {
				float timeProgress = handCardScript.putTween.totalElapsedTime;
                float timeTotal = handCardScript.putTween.duration;
				time = timeTotal - timeProgress;
				time = time < 0 ? 0 : time;

				// Once the remaining tween time has passed, delayPut turns the hand object into a
				// field card.
				StartCoroutine (delayPut (time, player, card));
			} else {
				// With no tween running, the image is reset to the hand style and the put flow
				// built here is waited on in full. By the timings in SetPutTween that is 1.1
				// seconds.
				handCardScript.CardImageUI.SetStatus (card.CardStatus, CARD_IMAGE_TYPE.BATTLE_HAND);
				time = SetPutTween (isSkip, card, card.battlePosition).duration;

				StartCoroutine (delayPut (time, player, card));
			}
		}

		return time;
    }

	/// <summary>
	/// This runs after the move ends. It converts the hand object in place, refreshes the hero and
	/// energy, and marks the put-skill icon. card.battleCardObject must still be the hand object.
	/// </summary>
	private IEnumerator delayPut(float delay, BattleMain.BattlePlayer player, BattleMain.BattleCard card){
		yield return new BattleWait (delay);

		SetPutEffect(card, 0);
		//指定の場所に移動
		GameObject handCardObject = card.battleCardObject;
		ToBattleCardObject(card, handCardObject);

		//ジョブカード層の表示更新
		ViewCardNumber (player.jobCard, 0);
		//ジョブカードのエナジー更新
		battleMain.BattleHandCardsCanvas.ViewEnergyFloat (player);

		BattleCardUI BattleCardUI = card.battleCardObject.GetComponent<BattleCardUI> ();
		BattleCardUI.CardImageUI.SetPutSkillIcon();
	}

	/// <summary>
	/// The card is moved in world space to the slot for pos, which may differ from
	/// card.battlePosition. The flow is returned while already playing.
	/// </summary>
	public GoTweenFlow SetPutTween(bool isSkip, BattleMain.BattleCard card, int pos){
		//指定の場所に移動
		GameObject handCardObject = card.battleCardObject;
		BattleHandCardUI handCardScript = handCardObject.GetComponent<BattleHandCardUI>();
		//配置
		RectTransform rect = GetBattlePositionTransform (card.isThisSide, pos);


		GoTweenFlow flow = new GoTweenFlow ();
		float timePortion = 0.1f;
		// The card is lifted to 1.5 times the slot scale over the target. After a 0.2 second pause
		// it drops into the slot. The flow runs 0.1 + 0.4 + 0.2 + 0.4, so the drop ends at 1.1
		// seconds.
		GoTweenConfig config;
			//カードを持ち上げて配置先の上に移動する
			config = new GoTweenConfig ();
			Vector3 position = rect.position;
			// The hand card's own z and y rotation are kept, so the card moves only in the plane
			// and does not flip.
			position.z = handCardObject.transform.position.z;
			config.position(position);
			Vector3 ro = rect.rotation.eulerAngles;
			ro.y = handCardObject.transform.rotation.eulerAngles.y;
			config.rotation (Quaternion.Euler(ro));

			Vector3 sca = rect.localScale;
			config.scale (sca * 1.5f);
			config.setEaseType (GoEaseType.QuadOut);

			GoTween holdCardStart = new GoTween (handCardObject.transform, 0.4f, config);
			// When the lift ends, the card image switches from hand view to field view for its
			// side, before the drop begins.
			holdCardStart.setOnCompleteHandler((AbstractGoTween action)=>{
				handCardScript.CardImageUI.ViewBattleHandToField (card.isThisSide);
			});
			flow.insert (timePortion, holdCardStart);
			timePortion += 0.4f;

			//何かしらの待機
			timePortion += 0.2f;

			//場に出す演出
			config = new GoTweenConfig ();
			config.position (rect.position);
			config.scale(rect.localScale);
			config.setEaseType (GoEaseType.QuadIn);

			GoTween putMove = new GoTween (handCardObject.transform, 0.4f, config);
			flow.insert (timePortion, putMove);
			timePortion += 0.4f;

		// The flow's speed follows BattleWait.timeScale as read at this moment.
		flow.timeScale = BattleWait.timeScale;
		flow.play ();
		flow.autoRemoveOnComplete = true;
		return flow;
	}

	/*------------------------------------------
	// 直接デッキダメージの描画
	//------------------------------------------*/
	public float ViewDeckDamage(bool isSkip, BattleMain.BattlePlayer damagePlayer)
	{
		// The hero's damage and numbers update at once. The hit effect follows at 0.5 seconds and
		// the sound at 0.6, and 0.8 is returned whether or not isSkip is set.
		BattleMain.BattleCard card = damagePlayer.jobCard;
		ViewCardDamage (card, 0);
		ViewCardNumber (card, 0);

		//エフェクトを表示
		Vector3 pos = GetBattlePositionTransform (card.isThisSide, card.battlePosition).position;
		StartCoroutine (PlayEffectCoroutine ("effect047", 0.5f, pos));

		//SEを遅らせて鳴らす
		StartCoroutine (PlaySECoroutine ("se238", 0.6f));

		float time = 0.8f;
		return time;
	}

	/*------------------------------------------
	// 戦闘行動の描写
	//------------------------------------------*/
	//通常攻撃
	public float ViewAttack(bool isSkip, BattleMain.BattleCard atkCard, BattleMain.BattleCard defCard, float delay = 0){
		//スキップしていたら表示の更新のみ
		if (isSkip) {
			// When skipping, both cards are refreshed with no motion, and the same 0.8 seconds is
			// returned as in the full path with zero delay.
			ViewCardNumber (defCard, 0);
			ViewCardNumber (atkCard, 0);
			return 0.8f;
		}

		// Both cards need live objects here.
		Transform atkCardTransform = atkCard.battleCardObject.transform;
		Transform defCardTransfrom = defCard.battleCardObject.transform;

		//攻撃側の座標と防御側の座標
		Vector3 atkPosition = GetBattlePositionTransform (atkCard.isThisSide, atkCard.battlePosition).position;
		Vector3 defPosition = GetBattlePositionTransform (defCard.isThisSide, defCard.battlePosition).position;
		// The attacker is reparented under the hand canvas root while it animates, keeping its
		// world position. The completion handler below puts it back under mainRect.
		RectTransform attacker = battleMain.BattleHandCardsCanvas.MainRect;

		//親を変更
		atkCardTransform.SetParent (attacker);
		//演出追加
		if (defCard.isPlayer) {
			// A hero defender gets a different hit effect from a field card. Both are placed at
			// the defender object's position as it is now.
			StartCoroutine(PlayEffectCoroutine ("effect045", delay + 0.5f, defCardTransfrom.position));
		} else {
			StartCoroutine (PlayEffectCoroutine ("effect031", delay + 0.5f, defCardTransfrom.position));
		}
		StartCoroutine(PlaySECoroutine ("se209", delay + 0.6f));

        //防御値・HPの表示を変える
		ViewCardDamage(defCard, delay + 0.5f);
        ViewCardNumber(defCard, delay + 0.5f);

		//攻撃カードのダメージ表示
		ViewCardDamage(atkCard, delay + 0.7f);
		ViewCardNumber (atkCard, delay + 0.7f);


        //攻撃側から見て防御側の y 位置
        Vector3 defOnAtkPosition = defPosition;
        // The middle stop lies 30% of the way back from the defender toward the attacker. With a
        // hero defender it is kept in the attacker's column.
        defOnAtkPosition.y -= (defPosition.y - atkPosition.y) * 0.3f;
		if (defCard.isPlayer) {
			defOnAtkPosition.x = atkPosition.x;
		}

		Vector2 vec = new Vector2 (0, 0);
		// percent is between 0 and 99. A hero target picks one of two wind-ups with a 50% chance
		// each, and a card target picks one of four with a 25% chance each.
		int percent = UnityEngine.Random.Range(0, 100);
		if (defCard.isPlayer) {
			if (percent < 50) {
				vec = new Vector2 (0, 0f);
			} else {
				vec = new Vector2 (0, -0.5f);
			}
		} else {
			if (percent < 25) {
				vec = new Vector2 (0, 0f);
			} else if (percent < 50) {
				vec = new Vector2 (0, -0.5f);
			} else if (percent < 75) {
				vec = new Vector2 (0.3f, -0.4f);
			} else {
				vec = new Vector2 (-0.3f, -0.4f);
			}
		}

		//上にいたら逆に行く
		if (defPosition.y<atkPosition.y) {
			// The flip makes the wind-up move away from the defender. If the attacker is at y = -2
			// and the defender at y = 2, (0, -0.5) pulls back to y = -2.5. When the defender is
			// below, the offset becomes +0.5.
			vec = -vec;
		}
		Vector3 hitPosition = new Vector3 (atkPosition.x + vec.x, atkPosition.y + vec.y, atkPosition.z-1);

        //攻撃アニメーション
        float timePortion = delay + 0.0f;
        GoTween one = new GoTween(atkCardTransform, 0.2f, new GoTweenConfig().position(hitPosition).setEaseType(GoEaseType.QuadIn));
        float timePortion2 = delay + 0.3f;
        GoTween two = new GoTween(atkCardTransform, 0.2f, new GoTweenConfig().position(defOnAtkPosition).setEaseType(GoEaseType.QuadIn));
        float timePortion3 = delay + 0.5f;
		GoTween three = new GoTween (atkCardTransform, 0.2f, new GoTweenConfig ().position (atkPosition).setEaseType (GoEaseType.QuadInOut));

        GoTweenFlow attackCardFlow = new GoTweenFlow();
        attackCardFlow.insert(timePortion, one).insert(timePortion2, two).insert(timePortion3, three);
        attackCardFlow.autoRemoveOnComplete = true;
        // The parent is restored with its world position kept, so the card stays at its slot.
        attackCardFlow.setOnCompleteHandler((AbstractGoTween action) => {
            atkCardTransform.SetParent(mainRect);
        });

        attackCardFlow.timeScale = BattleWait.timeScale;
        attackCardFlow.play();
        return delay + 0.8f;
    }

	/// <summary>
	/// Plays the geAll effect after startTime in one of several shapes. ROTATION plays it once at
	/// the screen center, turned 180 degrees for the other side. The target shapes launch one copy
	/// per target from the user, staggered by delays[i]. Any other type plays it once at the
	/// center.
	/// </summary>
	private IEnumerator geAllSkillEffectCoroutine(BattleMain.BattleCard useCard, Skill useSkill, float startTime, List<Vector3> targetPosList, float[] delays){
		yield return new BattleWait (startTime);
		float speed = BattleWait.timeScale;
		Vector3 usePos = GetBattlePositionTransform (useCard.isThisSide, useCard.battlePosition).position;
		Vector3 allPos = mainRect.position;
		SKILL_GE_TYPE geType = useSkill.geType;
		// The effect's own length is used as each flight's duration.
		float time = EffectController.Instance.EffectTime(useSkill.geAll,0);

		if (geType == SKILL_GE_TYPE.ROTATION) {
			GameObject eff = EffectController.Instance.PlayEffect (useSkill.geAll, speed, 0, allPos);
			if (!useCard.isThisSide) {
				eff.transform.localRotation = Quaternion.Euler (0, 0, 180);
			}
		} else if (geType == SKILL_GE_TYPE.TARGET_LINEAR) {
			//位置と回転を指定して生成、指定の座標に線形移動する
			int i = 0;
			foreach (Vector3 pos in targetPosList) {
				GameObject eff = EffectController.Instance.PlayEffect (useSkill.geAll, speed, 0, usePos);
				// Atan2 gives the direction in degrees, and 90 is subtracted because the effect
				// sprite is assumed to point up at zero rotation.
				float rot = Mathf.Atan2(pos.y - usePos.y, pos.x - usePos.x) * 180 / (float)Math.PI - 90;
				eff.transform.localRotation = Quaternion.Euler(0, 0, rot);
				// Each copy flies in a straight line to its target. delays has one entry per
				// target, in the same order as targetPosList.
				GoTween tween = new GoTween (eff.transform, time, new GoTweenConfig().position(pos).setDelay(delays[i]));
				tween.timeScale = BattleWait.timeScale;
				Go.addTween (tween);
				i++;
			}
		} else if (geType == SKILL_GE_TYPE.TARGET_CURVE) {
			//位置と回転を指定して生成、指定の座標に弧を描く移動する
			int i = 0;
			foreach (Vector3 pos in targetPosList) {
				GameObject eff = EffectController.Instance.PlayEffect (useSkill.geAll, speed, 0, usePos);
				Vector3 point1 = pos - usePos;
				Vector3 point2;
				// The arc control point is the target offset rotated by 90 degrees, and the
				// direction is flipped for near-horizontal shots to the right. For an offset of
				// (0, 10), point2 is (10, 0) and the center lies at usePos + (5, 5).
				if (Mathf.Abs (point1.y) < 1 && point1.x > 0) {
					point2 = Quaternion.Euler (0, 0, 90) * point1;
				} else {
					point2 = Quaternion.Euler (0, 0, -90) * point1;
				}
				Vector3 center = usePos + (point1) * 0.5f + point2 * 0.5f;
				Vector3[] vec = new Vector3[]{
					usePos,
					center,
					pos,
				};
				// The spline runs through the user, the bent midpoint and the target, so the
				// effect arcs sideways.
				GoSpline spline = new GoSpline (vec);
				GoTween tween = new GoTween (eff.transform, time, new GoTweenConfig().positionPath (spline).setDelay(delays[i]));
				tween.timeScale = BattleWait.timeScale;
				Go.addTween (tween);
				i++;
			}
		} else {
			//同時生成
			EffectController.Instance.PlayEffect (useSkill.geAll, speed, 0, allPos);
		}
	}

	/// <summary>
	/// Builds the skill timeline from up to three effect keys: geTar1 at the user, geAll, then
	/// geTar2 at the targets. Per-target updates follow, and the total is returned. Sequential
	/// types stack the durations, while SAME_ORDER starts everything at 0 and keeps the longest.
	/// For a sequential skill with geTar1 1.0, geAll 0.8, geTar2 0.6 and three targets: geTar1 at
	/// 0, geAll at 0.5, geTar2 at 1.3, 1.4 and 1.5, updates at 1.9, 2.0 and 2.1, returning 2.1.
	/// </summary>
	public float ViewSkill(bool isSkip, BattleMain.BattleCard useCard, Skill useSkill, List<BattleMain.BattleCard> targetCards){
		float animTime = 0;
		SKILL_GE_TYPE geType = useSkill.geType;

		//SEを遅らせて鳴らす
		Action<string, float> playSE = (seKey, seDelay) => {
			// The key "0" means no sound or effect is set for this slot. In skip mode nothing is
			// played, but the returned time is still computed.
			if (seKey != "0" && !isSkip) {
				StartCoroutine (PlaySECoroutine (seKey, seDelay));
			}
		};
		//エフェクトを遅らせて発生させる
		Action<string, float, Vector3> playEffect = (geKey, geDelay, effectPos) => {
			if (geKey != "0" && !isSkip) {
				StartCoroutine (PlayEffectCoroutine (geKey, geDelay, effectPos));
			}
		};
		//演出の開始時間、同時なら0、連続なら現在までの時間
		Func<float> getStartTime = () => {
			if (geType == SKILL_GE_TYPE.SAME_ORDER) {
				return 0;
			}
			return animTime;
		};
		//演出時間を加えた時間、同時なら長い方、連続なら加算
		Func<float, float> addAnimTime = (addTime) => {
			if (geType == SKILL_GE_TYPE.SAME_ORDER) {
				// For SAME_ORDER, the durations 0.5, 0.8 and 0.6 from the example give 0.8.
				return animTime < addTime ? addTime : animTime;
			}
			return animTime + addTime;
		};

		//モンスターカードのエフェクトを切り替え
		BattleCardUI battleCardScript = useCard.battleCardObject.GetComponent<BattleCardUI> ();
		if (battleCardScript) {
			battleCardScript.CardImageUI.UseSkillIcon(useSkill);
		}

		//使われたカードの座標を取得する
		Vector3 usePos = GetBattlePositionTransform (useCard.isThisSide, useCard.battlePosition).position;

		//対象のカードを降順に並び変える処理
		var orderTargetCards = targetCards.OrderByDescending (x => x.battlePosition);

		//対象のカードの座標を取得する
		List<Vector3> targetPosList = new List<Vector3>();
		foreach (BattleMain.BattleCard card in orderTargetCards) {
			RectTransform rect = GetBattlePositionTransform (card.isThisSide, card.battlePosition);
			targetPosList.Add (rect.position);
		}

		//演出変数の用意
		int soundIndex = targetCards.Count;
		float[] soundTimeDelay = new float[soundIndex];
		//連続の時は対象ごとに時間をずらす
		if (geType != SKILL_GE_TYPE.SAME_ORDER) {
			for (int i = 1; i < soundTimeDelay.Length; i++) {
				soundTimeDelay[i] = i * 0.1f;
			}
		}

		// "0" marks an unused effect slot, and the block is skipped.
		if (useSkill.geTar1 != "0") {
			//使用カードの位置にエフェクトを発生させる
			float startTime = getStartTime ();
			float time = EffectController.Instance.EffectTime(useSkill.geTar1, 0);//生成に必要な時間
			playEffect (useSkill.geTar1, startTime, usePos);
			playSE (useSkill.seTar1, startTime);
			// Only half of the user-position effect time is counted, so the next effect starts
			// halfway through it.
			animTime = addAnimTime (time * 0.5f);
		}

		if (useSkill.geAll != "0") {
			float startTime = getStartTime ();
			float time = EffectController.Instance.EffectTime(useSkill.geAll, 0);//生成に必要な時間
			// When skipping, the geAll visuals are not started, but its duration still counts
			// toward the returned time.
			if (!isSkip) {
				StartCoroutine (geAllSkillEffectCoroutine (useCard, useSkill, startTime, targetPosList, soundTimeDelay));
			}
			playSE (useSkill.seAll, startTime);
			animTime = addAnimTime (time);
		}

        // Summon skills create their target cards only after the effects counted so far have
        // finished.
        switch (useSkill.effect) {
			case SKILL_EFFECT.SUMMON:
			case SKILL_EFFECT.SUMMON_ADD:
			case SKILL_EFFECT.SUMMON_R1COST_ADD:
			case SKILL_EFFECT.SUMMON_DECK_R1COST_ADD:
	            // Summoned objects are created at the current animTime, after geTar1 and geAll but
	            // before the geTar2 time is added. They are placed in targetCards order, not the
	            // sorted order.
	            foreach (BattleMain.BattleCard tarCard in targetCards) {
		            SetBattleCardObject(tarCard, animTime);
			    }
			break;
			default:
			break;
		}

		if (useSkill.geTar2 != "0") {
			//対象カードの位置にエフェクトを発生させる
			float startTime = getStartTime ();
			float time = EffectController.Instance.EffectTime(useSkill.geTar2, 0);//生成に必要な時間

			int i = 0;
			foreach (Vector3 pos in targetPosList) {
				// soundTimeDelay[i] staggers each target's effect in the sorted target order.
				playEffect (useSkill.geTar2, soundTimeDelay[i] + startTime, pos);
                i++;
			}

			if (geType != SKILL_GE_TYPE.SAME_ORDER) {
				foreach (float timeA in soundTimeDelay) {
					playSE (useSkill.seTar2, startTime + timeA);
				}
			} else {
				playSE (useSkill.seTar2, startTime);
			}

			// The target sound is played once more at startTime, in addition to the per-target or
			// shared calls just above.
			playSE (useSkill.seTar2, startTime);

			animTime = addAnimTime (time);
		}

		//各対象カードの表示を更新する
		int j = 0;
        // j follows the same sorted order as targetPosList, so a card's update uses the same
        // offset as its effect.
        foreach (BattleMain.BattleCard liveCard in orderTargetCards) {
			float time = soundTimeDelay [j];

			// A zero actValue means the value did not change, so no damage popup is shown and only
			// the numbers are refreshed.
			if (liveCard.actValue != 0) {
				ViewCardDamage (liveCard, time + animTime);
			}
			ViewCardNumber (liveCard, time + animTime);


			// STATUS_UP shows EffP1 and EffP2 as the attack and defense change, and STATUS_DOWN
			// shows them negated. Other effects show no status change.
			switch (useSkill.effect) {
				case SKILL_EFFECT.STATUS_UP:
					{
						ViewStatusChange (liveCard, useSkill.EffP1, useSkill.EffP2, time + animTime);
						break;
					}
				case SKILL_EFFECT.STATUS_DOWN:
					{
						ViewStatusChange (liveCard, -useSkill.EffP1, -useSkill.EffP2, time + animTime);
						break;
					}
			}
            j++;
		}
        // The total time is the main animation time plus the largest per-target offset. With three
        // targets in sequence the offsets are 0, 0.1 and 0.2, so 0.2 is added.
        return animTime + (soundTimeDelay.Length > 0 ? soundTimeDelay.Max() : 0);
	}

	/*------------------------------------------
	// リーダーの必殺技の描画
	//------------------------------------------*/
	public float ViewSPAttack(bool isSkip, BattleMain.BattlePlayer usePlayer, SPAttack useSP){
		// The special attack refreshes the hero, plays the voice, and reports a fixed 1.0 seconds
		// whatever isSkip is.
		float time = 0;

		// カードを減らす描画
		ViewCardNumber (usePlayer.jobCard, 0);

		//必殺ボイス
		Battle.EventVoice (Battle.EVENT.SP, usePlayer.jobType, 0);

		//必殺演出
		time += 1.0f;
		return time;
	}

	/*------------------------------------------
	// カードの移動描写
	//------------------------------------------*/
	public void MoveCard(BattleMain.BattleCard fieldCard, float delay = 0){
		// The card object's localPosition is tweened to its slot over 0.2 seconds after the delay.
		// The card must have an object.
		RectTransform position = GetBattlePositionTransform(fieldCard.isThisSide, fieldCard.battlePosition);

		GoTweenConfig c = new GoTweenConfig().localPosition (position.localPosition).setEaseType(GoEaseType.QuadInOut);
		RectTransform card = fieldCard.battleCardObject.GetComponent<RectTransform>();

		GoTween tween = new GoTween (card, 0.2f, c);

		GoTweenChain chain = new GoTweenChain ();
		chain.appendDelay (delay).append (tween);
		chain.autoRemoveOnComplete = true;
		chain.timeScale = BattleWait.timeScale;
		chain.play ();
	}

	/// <summary>
	/// Each listed card moves at once, with no delay, to the slot its battlePosition now names.
	/// </summary>
	public void MoveCards(bool isThisSide, List<BattleMain.BattleCard> fieldCards){
		foreach (BattleMain.BattleCard card in fieldCards) {
			MoveCard (card);
		}
	}


	//場の位置の RectTransform を取得する
	public RectTransform GetBattlePositionTransform(bool isThisSide, int battlePosition){
		RectTransform  rect;

		if(isThisSide){
			switch(battlePosition){
			case 1: rect = card1Rect; break;
			case 2: rect = card2Rect; break;
			case 3: rect = card3Rect; break;
			// Position 11 and any unknown value map to the hero slot. Positions 1 to 3 are field
			// cards.
			case 11: default: rect = player1Rect; break;
			}
		}else{
			switch(battlePosition){
			case 1: rect = card4Rect; break;
			case 2: rect = card5Rect; break;
			case 3: rect = card6Rect; break;
			case 11: default: rect = player2Rect; break;
			}
		}

		return rect;
	}

	/*------------------------------------------
	// カードを墓地に送る・破壊する描画
	//------------------------------------------*/
	public float ViewMoveTrash(bool isSkip, BattleMain.BattleCard fieldCard){
		//カードオブジェクトをToTrashし、破壊する
		StartCoroutine(MoveTrashCoroutine(isSkip, fieldCard));
		// The caller is told 0.8 seconds, while the object is removed by the coroutine at 0.7.
		return 0.8f;
	}

	//カードを破壊する時の描画
	private IEnumerator MoveTrashCoroutine(bool isSkip, BattleMain.BattleCard fieldCard){
		// The wait lets a preceding 0.8 second attack finish before the card disappears. The
		// caller is told 0.8 seconds.
		yield return new BattleWait(0.7f);

		//場から消えるエフェクトを生成
		if (!isSkip) {
			SetDestroyEffect (fieldCard);
		}

		//バトルカードスクリプト取得
		BattleCardUI script = fieldCard.battleCardObject.GetComponent<BattleCardUI>();
		if (script) {
			script.ToTrash ();
		}

		//オブジェクトの破壊
		fieldCard.battleCardObject.SetActive (false);
		// SetActive(false) hides the card at once, because Destroy only takes effect later in the
		// frame.
		Destroy (fieldCard.battleCardObject);
		// Clearing the reference lets checks such as the one in ViewCardsSpeed skip this card from
		// now on.
		fieldCard.battleCardObject = null;
	}

	/*------------------------------------------
	// ターン表示開始時の描画
	//------------------------------------------*/
	public void ViewTurnStart(BattleMain.BattlePlayer player){
		// At turn start, only the player's energy display is refreshed.
		battleMain.BattleHandCardsCanvas.ViewEnergyFloat (player);
	}
		
	/*------------------------------------------
	// カードの行動速度の表示を変える
	//------------------------------------------*/
	public void ViewCardsSpeed(bool isSkip, List<BattleMain.BattleCard> fieldCards){
		//フィールド上のカードを調べる
		foreach (BattleMain.BattleCard card in fieldCards) {
			//生成済みカードのみ変える
			if (card.battleCardObject != null) {
				// Cards without a BattleCardUI are skipped.
				BattleCardUI script = card.battleCardObject.GetComponent<BattleCardUI> ();
				if (script != null) {
					script.CardImageUI.ViewActSpeed (card, isSkip);
				}
			}
		}
	}

	//プレイヤー(ジョブ)が負けたときに行うエフェクト
	public void ViewLoseEffect(int playerNumber){

		//試合が終わるとき的な演出
		if (playerNumber == 1) {
            // playerNumber 1 means this side. Any other value falls to the other side's hero.
            player1UI.Shake();
            //プレイヤーのimageをすべてグレーアウトする
            player1UI.Grayout();
        } else {
			player2UI.Shake();
			//プレイヤーのimageをすべてグレーアウトする
			player2UI.Grayout();
		}
    }

    /**
	 * カードの上にレベルを表示する。
	 * フェードを掛けて、拡大して表示し、縮小して消す。
	 */
	public void ViewCardLevel(BattleMain.BattleCard battleCard){
		bool isThisSide = battleCard.isThisSide;
		int position = battleCard.battlePosition;
        RectTransform levelRT = null;
		if (isThisSide) {
			switch (position) {
			case 1:
					levelRT = card1Level;
				break;
			case 2:
					levelRT = card2Level;
				break;
			case 3:
					levelRT = card3Level;
				break;
			}
		} else {
			switch (position) {
			case 1:
					levelRT = card4Level;
				break;
			case 2:
					levelRT = card5Level;
				break;
			case 3:
					levelRT = card6Level;
				break;
			}
		}

		// Heroes and unknown positions have no level badge, so nothing is shown for them.
		if (levelRT == null) {
			// Positions without a badge leave before any tween is touched.
			return;
		}
        
		//resource
		CanvasGroup cg = levelRT.GetComponent<CanvasGroup>();
        // The true argument also finds inactive children, since the badge is usually inactive
        // between shows.
        Text text = levelRT.GetComponentInChildren<Text>(true);
		GradationText gtext = levelRT.GetComponentInChildren<GradationText>(true);

		// Any running badge tweens are stopped, so a repeated call restarts the animation cleanly.
		GoKitEx.TweensDestroy(levelRT);
		GoKitEx.TweensDestroy(cg);

        CardStatus status = battleCard.CardStatus;
		
		//演出
		levelRT.gameObject.SetActive(true);
		// Alpha 0 and the flat scale below are the starting state for the open animation.
		cg.alpha = 0;
        // The badge opens from a flat scale of (2, 0) to full size, pulses its alpha twice, and at
        // 1.25 seconds collapses back to flat. The whole animation lasts 1.5 seconds.
        levelRT.localScale = new Vector3(2, 0, 1);

        // The text shows "LEVEL " followed by the number, for example "LEVEL 3".
        text.text = string.Format("LEVEL {0}", status.lv);
        Color color = Color.white;
        switch(status.lv){
            case 1:color = slategray; break;
            case 2:color = deepskyblue; break;
            case 3:color = lawngreen; break;
            case 4:color = gold; break;
            // Levels above 5, and any other unlisted level, use the level 5 color.
            case 5: default: color = orangered; break;
        }
		gtext.colorTop = color;

        GoTweenFlow flow = new GoTweenFlow();
        flow.autoRemoveOnComplete = true;
        flow.setOnCompleteHandler((AbstractGoTween tween) => {
            levelRT.gameObject.SetActive(false);
        });

		flow.insert(0.00f, new GoTween(levelRT, 0.25f, new GoTweenConfig().scale(new Vector3(1, 1, 1)).setEaseType(GoEaseType.QuadOut)));
		flow.insert(0.00f, new GoTween(cg, 0.25f, new GoTweenConfig().floatProp("alpha", 1f).setEaseType(GoEaseType.Linear)));
    	// Two PingPong iterations of 0.5 seconds take alpha from 1 to 0.75 and back, from 0.25 to
    	// 1.25 seconds.
    	flow.insert(0.25f, new GoTween(cg, 0.50f, new GoTweenConfig().floatProp("alpha", 0.75f).setEaseType(GoEaseType.Linear).setIterations(2, GoLoopType.PingPong)));
    	flow.insert(1.25f, new GoTween(levelRT, 0.25f, new GoTweenConfig().scale(new Vector3(2, 0, 1)).setEaseType(GoEaseType.QuartIn)));
    	flow.insert(1.25f, new GoTween(cg, 0.25f, new GoTweenConfig().floatProp("alpha", 0f).setEaseType(GoEaseType.Linear)));

		flow.play();
	}

    /*------------------------------------------
	// 対象選択の描画変更
	//------------------------------------------*/
    //対象選択の開始
    public void SelectTarget(SELECT_MODE mode, List<BattleMain.BattleCard> targets)
	{
        // The first call creates a click-catching overlay, and a later call while a selection is
        // open only swaps the targets. Each target card gets a click component, and the overlay
        // stays until IClickObject destroys it.
        if (selectMode == SELECT_MODE.NONE)
        {
            // Cloned from the template, so the template object itself stays under ViewSPSelect's
            // control.
            fillImage = Instantiate (blackImageObject);
			fillImage.SetActive (true);
            fillImage.transform.position = new Vector3(0, 0);
            fillImage.transform.SetParent(mainRect, false);
            // The overlay is put at the sibling index read from battlePlayerEffect's transform.
            fillImage.transform.SetSiblingIndex(battlePlayerEffect.transform.GetSiblingIndex());
            // This class is handed in as the IPointerClick receiver, so a click on the overlay
            // reaches IClickObject with the overlay object.
            UIPointerClickObject ui = (UIPointerClickObject)fillImage.AddComponent(typeof(UIPointerClickObject));
            ui.pointerClick = this;
        }
        else
        {
            //既にタッチ情報出されているのを解除する
            foreach (BattleMain.BattleCard battleCard in selectTargets)
            {
                // Cards with no object get no click component and cannot be picked.
                if (battleCard.battleCardObject != null)
                {
                    // GetComponents removes every click component on the object, including any
                    // added twice.
                    UIPointerClickObject[] uis = battleCard.battleCardObject.GetComponents<UIPointerClickObject>();
                    foreach (UIPointerClickObject ui in uis)
                    {
                        Destroy(ui);
                    }
                }
            }
        }

        selectMode = mode;
        selectTargets = targets;

        foreach (BattleMain.BattleCard battleCard in selectTargets)
        {
            if (battleCard.battleCardObject != null)
            {
                // Each clickable target reports its own object to IClickObject.
                UIPointerClickObject ui = (UIPointerClickObject)battleCard.battleCardObject.AddComponent(typeof(UIPointerClickObject));
                ui.pointerClick = this;
            }
        }
    }

    //対象選択時のクリック処理
    public void IClickObject(GameObject obj)
    {
        bool isCard = false;
        BattleMain.BattleCard target = null;

		// Click components are removed from every target, not only the one clicked. A click on the
		// overlay leaves target null and isCard false, which is passed on as a cancel.
		foreach (BattleMain.BattleCard battleCard in selectTargets)
        {
            // Objects are matched by reference. If two targets share one object, the last match
            // becomes the target.
            if (battleCard.battleCardObject == obj)
            {
				target = battleCard;
                isCard = true;
            }

            if (battleCard.battleCardObject != null)
            {
                UIPointerClickObject[] uis = battleCard.battleCardObject.GetComponents<UIPointerClickObject>();
                foreach (UIPointerClickObject ui in uis)
                {
                    Destroy(ui);
                }
            }
        }

        // The mode is passed before it is reset to NONE below, so the receiver still sees which
        // kind of selection this click answers.
        battleMain.IActionSelect(selectMode,isCard,target);
        // The overlay is destroyed only after IActionSelect returns.
        Destroy(fillImage);

        // Resetting to NONE makes the next SelectTarget build a new overlay.
        selectMode = SELECT_MODE.NONE;
        selectTargets = null;
    }

	/*------------------------------------------
	// SPゲージが貯まった時の描画変更
	//------------------------------------------*/
    public void ViewSPSelect(bool isView)
    {
		// This toggles the template object itself, not the selection overlay clone. Initialize
		// starts it hidden.
		blackImageObject.SetActive (isView);
    }
}
