/*
 * Shows one battle participant's card: its job or enemy picture, HP number and special-gauge
 * widget, and turns pointer input into battle actions. SetBattlePlayer has to run before the
 * refresh, damage and death calls, because it loads the two pictures, caches the HP image and the
 * picture's rest position, and starts the idle pulse that the death animation later destroys.
 * ViewRefresh compares the shown HP with the card's HP and, through CheckHp, switches between the
 * normal, low-HP blinking and dead looks. Pointer down and up drive a hold timer in Update, while
 * a click reports a tap to BattleMain.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BattleJobCardUI : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler // 味方プレイヤー表示のクラス
{
	[Header("選択可能表示 Image")]
	[SerializeField]
	private Image activeImage;

	[SerializeField]
	private Image jobImage	; // 職業のイメージ

	[SerializeField]
	private BattleSPUI battleSPUI; // 必殺技ゲージ用のスクリプト

	[SerializeField]
	private NumberUI hpNumber; // NumberUI スクリプト

	[Header("HP が 3 桁以下の時の表示サイズ設定")]
	[SerializeField]
	private Vector2 hpNumberSizeUnder3Digit = new Vector2(50, 70); // NumberUI hpNumber の Size
	[SerializeField]
	private float hpNumberGapUnder3Digit = 40; // NumberUI hpNumber の Gap
	[SerializeField]
	private float hpNumberSignGapUnder3Digit = 30; // NumberUI hpNumber の SignGap

	[Header("HP が 4 桁以上の時の表示サイズ設定")]
	[SerializeField]
	private Vector2 hpNumberSizeOver4Digit = new Vector2(50, 70); // NumberUI hpNumber の Size
	[SerializeField]
	private float hpNumberGapOver4Digit = 40; // NumberUI hpNumber の Gap
	[SerializeField]
	private float hpNumberSignGapOver4Digit = 30; // NumberUI hpNumber の SignGap

	/// <summary>
	/// Normal picture and low-HP picture; for enemies both hold the same sprite, so the low-HP swap
	/// changes nothing visible.
	/// </summary>
	private Sprite jobSprite1;
	private Sprite jobSprite2;
	private Image hpImage; // HP の数字

	private bool isPointerDown;
	private bool isHold;
	private float holdTime;

	private BattleMain battleMain;
	private BattlePlayerEffect battlePlayerEffect;

	private BattleMain.BattlePlayer player; // 表示するキャラクターデータ
	/// <summary>
	/// Rest position of the picture, captured once in SetBattlePlayer; ViewDamage always moves away
	/// from and back to this point.
	/// </summary>
	private Vector3 jobLocalPosition;

	private GoTween playerTween;

	public bool ViewSelect
	{
		get { return activeImage.enabled; }
		// Turning on starts two endless tweens, a grow to 1.1 and a fade to alpha 0; turning off
		// destroys them and resets colour and scale so the next highlight starts from the rest
		// state.
		set
		{
			activeImage.enabled = value;

			if (value)
			{
				Color endColor = new Color(1, 1, 1, 0);

				GoTween scaleTween = new GoTween(activeImage.transform, 0.5f, new GoTweenConfig().scale(1.1f).setIterations(-1));
				GoTween activeTween = new GoTween(activeImage, 0.5f, new GoTweenConfig().colorProp("color", endColor).setIterations(-1));

				Go.addTween(scaleTween);
				Go.addTween(activeTween);
			}
			else
			{
				GoKitEx.TweensDestroy(activeImage);
				activeImage.color = Color.white;

				GoKitEx.TweensDestroy(activeImage.transform);
				activeImage.transform.localScale = Vector3.one;
			}
		}
	}

	/**
	 * 初期化
	 */
	public void Initialize(BattleMain script, RectTransform trans)
	{
		battleMain = script;
		battleSPUI.Initialize(script, script.BattleHandCardsCanvas.MainUIRect);
	}

	/**
	 * 表示するデータを設定
	 */
	public void SetBattlePlayer(BattleMain.BattlePlayer player, BattlePlayerEffect playerEffect = null)
	{
		this.player = player;

		if (player.jobType != Battle.JobType.ENEMY)
		{
			// The low-HP picture is the asset whose number is one above the job card's id.
			jobSprite1 = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("job", "job_im_battle" + player.jobCard.idNum);
			jobSprite2 = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("job", "job_im_battle" + (player.jobCard.idNum + 1));

			jobImage.sprite = jobSprite1;
		}
		else
		{
			jobSprite1 = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("enemy", player.enemyData.image);
			jobSprite2 = jobSprite1;

			jobImage.sprite = jobSprite1;
		}

		// SP
		battleSPUI.SetSPAttack(player);

		// The number is set before CheckHp(true) runs, so during setup the shown value and the
		// card HP are equal and only the isInit branch can start the blinking.
		SetPlayerHP(this.player.jobCard.HP);

		GameObject cachedGameObject = hpNumber.gameObject;

		hpImage = cachedGameObject.GetComponent<Image>();

		battlePlayerEffect = playerEffect;

		GameObject jobGameObject = jobImage.gameObject;
		RectTransform jobRect = jobGameObject.GetComponent<RectTransform>();
		jobLocalPosition = jobRect.localPosition;

		// 体力が低ければ点滅
		CheckHp(true);

		// アニメーション
		SetPlayerAnimation();
	}

	/**
	 * HP の数字をセットして表示サイズを調整
	 * @param hp HP
	 */
	void SetPlayerHP(int hp)
	{
		// Chooses layout by the raw value: 1200 or -150 use the four-digit settings, 999 or -5 use
		// the three-digit ones; the shown number itself is clamped, so -5 displays as 0.
		if (hp >= 1000 || hp <= -100)
		{
			// 4桁以上を表示する時
			hpNumber.Size = hpNumberSizeOver4Digit;
			hpNumber.Gap = hpNumberGapOver4Digit;
			hpNumber.SignGap = hpNumberSignGapOver4Digit;
		}
		else
		{
			// 3桁以下を表示する時
			hpNumber.Size = hpNumberSizeUnder3Digit;
			hpNumber.Gap = hpNumberGapUnder3Digit;
			hpNumber.SignGap = hpNumberSignGapUnder3Digit;
		}

		hpNumber.Number = Mathf.Max(hp, 0);
	}

	void Update()
	{
		if (isPointerDown)
		{
			holdTime += Time.deltaTime;

			// isHold makes the debug card open once per press, about 0.2 seconds after pointer
			// down; OnPointerDown clears the timer and flag for the next press.
			if (holdTime >= 0.2f && !isHold)
			{
				isHold = true;

				// デバックカード表示
				battleMain.OpenDebugCard(player.jobCard);
			}
		}
	}

	// タップ時にプレイヤー選択行動に
	public void OnPointerClick(PointerEventData data)
	{
		battleMain.IActionPlayerTap(player);
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		isPointerDown = true;
		isHold = false;
		holdTime = 0f;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		isPointerDown = false;
	}

	/**
	 * プレイヤーのイメージを非表示
	 */
	public void HideJobImage()
	{
		jobImage.color = new Color(1f, 1f, 1f, 0f);
		battleSPUI.gameObject.SetActive(false);
		hpNumber.gameObject.SetActive(false);
	}

	/**
	 * プレイヤーのイメージを表示（減影）
	 */
	public void ShowJobImage()
	{
		Go.addTween(new GoTween(jobImage, 0.1f, new GoTweenConfig().colorProp("color", Color.white)));

		battleSPUI.gameObject.SetActive(true);
		hpNumber.gameObject.SetActive(true);
	}

	/**
	 * リンク切断時のアニメーション
	 */
	public void Shake()
	{
		RectTransform rect = jobImage.GetComponent<RectTransform>();
		Vector2 position = rect.anchoredPosition;

		// The offset is 120 times (1 - rate)^4 times the sine of 16 full turns, so the picture
		// swings sixteen times with a shrinking amplitude, e.g. 7.5 units at rate 0.5, and ends at
		// the start point.
		Go.addTween(new GoTween(jobImage, 0.8f, new GoTweenConfig().onUpdate((tween) =>
		{
			float rate = tween.totalElapsedTime / tween.totalDuration;
			float x = 120f * Mathf.Pow(1f - rate, 4) * Mathf.Sin(5760 * Mathf.Deg2Rad * rate);

			rect.localPosition = position + new Vector2(x, 0);
		})));
	}

	/**
	 * 枚数超過の場合のグレーアウト処理（減色）
	 */
	public void Grayout()
	{
		Go.addTween(new GoTween(jobImage, 0.8f, new GoTweenConfig().colorProp("color", new Color(0.5f, 0.5f, 0.5f, 0.75f)).setEaseType(GoEaseType.QuadOut)));
	}

	// 数字が変更される時のアニメーション
	void ViewNumberAnimation(Transform trans)
	{
		// Finishing pending tweens first puts the scale back at rest, so a call during a running
		// pop does not grow from an already enlarged scale.
		GoKitEx.TweensComplete(trans, true);

		GoTween viewTween = new GoTween(trans, 0.2f, new GoTweenConfig().scale(trans.localScale * 1.2f));
		GoTween hideTween = new GoTween(trans, 0.2f, new GoTweenConfig().scale(trans.localScale));

		GoTweenChain tweenChain = new GoTweenChain();
		// Pop to 1.2 times in 0.2 seconds, hold 0.6, shrink back in 0.2: one second in all, scaled
		// by the battle speed.
		tweenChain.append(viewTween).appendDelay(0.6f).append(hideTween);
		tweenChain.autoRemoveOnComplete = true;
		tweenChain.timeScale = BattleWait.timeScale;
		tweenChain.play();
	}

	/**
	 * SPがたまった時にボタンの位置を戻す
	 * @return 戻したか
	 */
	public bool RefreshSPActive()
	{
		BattleMain.BattleCard card = player.jobCard;

		bool refresh = false;

		// A card with no special attack keeps the gauge untouched and reports false.
		if (card.spAttack1 == null)
		{
			return false;
		}

		// The gauge is active only when SP covers the cost and no recast time is left; the return
		// value is true exactly in that case.
		if ((card.spAttack1.spCost > card.sp)
			|| (card.spRecastTime > 0))
		{
			battleSPUI.ViewActive = false;
		}
		else
		{
			battleSPUI.ViewActive = true;
			refresh = true;
		}

		return refresh;
	}

	/**
	 * 必殺技クールダウンの反映
	 */
	public void SetSPCoolDown()
	{
		battleSPUI.SetCoolDown();
	}

	/**
	 * Hp と SP の表示を正しい値に
	 */
	public void ViewRefresh()
	{
		battleSPUI.ViewSP(false);

		// CheckHp has to run before SetPlayerHP, because it reads hpNumber.Number as the previous
		// value to detect crossing the danger line.
		if (hpNumber.Number != player.jobCard.HP)
		{
			// 体力が変わってなら見た目を変更
			CheckHp();
			SetPlayerHP(player.jobCard.HP);

			ViewNumberAnimation(hpNumber.gameObject.transform);
		}
	}

	/**
	 * 体力が減っていたら点滅
	 */
	private void CheckHp(bool isInit = false)
	{
		// 現在と変更後の体力
		int nowHP = player.jobCard.HP;
		// Despite the names, nowHP is the card's new HP and afterHP is the number still on screen.
		int afterHP = hpNumber.Number;

		// アニメーションの開始位置計算
		int animationBeginHP = (30 * player.jobCard.HPMax) / 100;

		// 危険色にする時
		if ((0 < nowHP && nowHP < animationBeginHP && animationBeginHP <= afterHP) || (isInit && nowHP < animationBeginHP))
		{
			// 危険色のイメージに変更
			jobImage.sprite = jobSprite2;

			GoTweenConfig config = new GoTweenConfig().colorProp("color", new Color(1, 1, 1, 0.5f)).setIterations(-1, GoLoopType.PingPong);
			GoTween animationTween = new GoTween(hpImage, 0.5f, config);
			animationTween.timeScale = BattleWait.timeScale;
			Go.addTween(animationTween);

			// カードのエフェクトを出す
			if (battlePlayerEffect != null)
			{
				battlePlayerEffect.View(true);
			}
		}
		else
		{
			// Runs on healing back to or above the line, or on reaching zero or less from a
			// positive shown value, e.g. 60 to 0 stops blinking and starts the death look while
			// keeping the low-HP picture.
			if ((animationBeginHP <= nowHP && afterHP < animationBeginHP)
				|| (nowHP <= 0 && 0 < afterHP))
			{
				// 通常色に戻すとき
				if (animationBeginHP <= nowHP) jobImage.sprite = jobSprite1;

				// アニメーション停止
				GoKitEx.TweensDestroy(hpImage);
				hpImage.color = Color.white;

				// カードのエフェクトを消す
				if (battlePlayerEffect != null)
				{
					battlePlayerEffect.View(false);
				}

				if (nowHP <= 0) SetPlayerDeadAnimation();
			}
		}
	}

	/**
	 * プレイヤーのイメージアニメーション
	 */
	private void SetPlayerAnimation()
	{
		RectTransform rect = jobImage.transform as RectTransform;

		rect.localScale = Vector3.one;

		float scale = 1.01f;

		// アニメーション
		GoTweenConfig config = new GoTweenConfig().scale(scale)
			.setEaseType(GoEaseType.QuadInOut).setIterations(-1, GoLoopType.PingPong);
		playerTween = new GoTween(rect, 2f, config);
		playerTween.timeScale = BattleWait.timeScale;
		Go.addTween(playerTween);
	}

	/**
	 * キャラ死亡時
	 */
	private void SetPlayerDeadAnimation()
	{
		// Stops the idle pulse started in SetPlayerAnimation and greys the picture over two
		// seconds.
		playerTween.destroy();

		Color color = new Color(0.5f, 0.5f, 0.5f, 1f);

		GoTweenConfig config = new GoTweenConfig().colorProp("color", color);
		GoTween animationTween = new GoTween(jobImage, 2f, config);
		animationTween.timeScale = BattleWait.timeScale;
		Go.addTween(animationTween);
	}

	// ダメージ時のアニメーション
	public void ViewDamage(int damage, float delay)
	{
		// Only negative values count as damage; zero or healing returns without a shake or voice.
		if (damage >= 0) return;

		RectTransform rect = jobImage.transform as RectTransform;

		float plusY;
		// Stronger hits move further, e.g. -150 moves 3 percent of the picture height and plays
		// the second damage voice; -180 or less moves 4 percent.
		if (damage <= -180)
		{
			plusY = rect.sizeDelta.y * 0.04f;
			Battle.EventVoice(Battle.EVENT.DAMAGE3, player.jobType, delay);
		}
		else if (damage <= -100)
		{
			plusY = rect.sizeDelta.y * 0.03f;
			Battle.EventVoice(Battle.EVENT.DAMAGE2, player.jobType, delay);
		}
		else
		{
			plusY = rect.sizeDelta.y * 0.02f;
			Battle.EventVoice(Battle.EVENT.DAMAGE1, player.jobType, delay);
		}

		// 自分陣営は方向を反転
		if (player.isThisSide) plusY = -plusY;

		Vector3 start = jobLocalPosition;
		Vector3 end = new Vector3(jobLocalPosition.x, jobLocalPosition.y + plusY, jobLocalPosition.z);
		GoTween moveTween = new GoTween(rect, 0.05f, new GoTweenConfig().localPosition(end));
		GoTween lastTween = new GoTween(rect, 0.1f, new GoTweenConfig().localPosition(start));

		GoTweenChain tweenChain = new GoTweenChain();
		// The chain waits the given delay, jolts in 0.05 seconds and returns to the rest position
		// in 0.1 seconds.
		tweenChain.appendDelay(delay).append(moveTween).append(lastTween);
		tweenChain.autoRemoveOnComplete = true;
		tweenChain.timeScale = BattleWait.timeScale;
		tweenChain.play();
	}
}
