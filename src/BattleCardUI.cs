/*
 * Shows one card on the field. SetBattleCardStatus either reuses the CardImageUI of the hand card
 * that was played or makes a new one at field scale. Later refresh and status-change calls are
 * forwarded to that image. Pointer down starts a hold timer that Update advances; after 0.2
 * seconds Update reports the hold to BattleMain through IBattleCardUI, and pointer up or ToTrash
 * ends it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// バトルのカード表示 (場のカード、手札は派生の BattleHandCardUI)
/// カードイメージ (CardImageUI) を子に持ち、長押しでスキルを表示する
/// </summary>
public class BattleCardUI : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	[SerializeField][Tooltip("カードイメージ CardImageUI の prefab")]
	protected GameObject cardImageUIObject;

	/// <summary>表示するカード</summary>
	protected BattleMain.BattleCard battleCard;
	/// <summary>カードイメージ</summary>
	protected CardImageUI cardImageUI;

	BattleMain battleMain;
	IBattleCardUI iBattleCard;

	bool isPointerDown;
	bool isHold;
	float holdTime;

	public CardImageUI CardImageUI {
		get { return cardImageUI; }
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize(BattleMain main)
	{
		battleMain = main;
		// The same BattleMain receives the hold begin and end callbacks, so Initialize must run
		// before any hold can fire.
		iBattleCard = main;
	}

	/// <summary>
	/// 場のカードにデータをセット
	/// handCardObj は場に出た手札 (その CardImageUI をそのまま使う)、null なら新しく作る
	/// </summary>
	public void SetBattleCardStatus(BattleMain.BattleCard card, GameObject handCardObj)
	{
		battleCard = card;

		if (handCardObj != null)
		{
			// A reused card keeps the first image it found, and this path returns without calling
			// ViewBattleRefresh.
			if (cardImageUI == null)
			{
				cardImageUI = handCardObj.GetComponentInChildren<CardImageUI>();
			}
			return;
		}

		GameObject cardImageUIObjectIns = Instantiate(cardImageUIObject);
		cardImageUI = cardImageUIObjectIns.GetComponent<CardImageUI>();
		cardImageUI.SetStatus(card.CardStatus, CARD_IMAGE_TYPE.BATTLE_FIELD);

		// 手札と同じ縮尺で子にする
		cardImageUIObjectIns.transform.localPosition = Vector3.zero;
		// The scale is set before parenting, and SetParent with false keeps these local values, so
		// the image sits at the origin of this card at 0.24 times its scale.
		cardImageUIObjectIns.transform.localScale *= 0.24f;
		cardImageUIObjectIns.transform.SetParent(transform, false);

		ViewBattleRefresh();
	}

	protected void Update()
	{
		if (isPointerDown)
		{
			holdTime += Time.deltaTime;

			// 0.2 秒の長押しで 1 回だけスキル表示 (場のカードはデバッグメニューも)
			if (holdTime >= 0.2f && !isHold && battleCard != null)
			{
				isHold = true;
				iBattleCard.IActionBeginHoldCard(battleCard);
				// Only cards with a positive battlePosition also open the debug card menu.
				if (battleCard.battlePosition > 0)
				{
					battleMain.OpenDebugCard(battleCard);
				}
			}
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		isPointerDown = true;
		isHold = false;
		holdTime = 0f;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		EndHold();
	}

	void EndHold()
	{
		isPointerDown = false;
		// The end callback is sent only after a begin was sent, so begins and ends stay paired.
		if (isHold)
		{
			isHold = false;
			iBattleCard.IActionEndHoldCard(battleCard);
		}
	}

	/// <summary>
	/// 攻撃・HP・コストの表示を現在値に
	/// </summary>
	public void ViewBattleRefresh()
	{
		if (cardImageUI != null)
		{
			cardImageUI.ViewBattleRefresh(battleCard);
		}
	}

	/// <summary>
	/// ステータス変動の表示
	/// </summary>
	public void ViewStatusChange(int atkChange, int defChange)
	{
		if (cardImageUI != null)
		{
			cardImageUI.ViewStatusChange(atkChange, defChange);
		}
	}

	/// <summary>
	/// 場から消える時 (長押し・選択表示を終わらせる)
	/// </summary>
	public void ToTrash()
	{
		EndHold();
		if (cardImageUI != null)
		{
			cardImageUI.ViewSelect = false;
			cardImageUI.ViewActive = false;
		}
		// Clearing the card stops Update from starting a new hold until a card is set again.
		battleCard = null;
	}
}
