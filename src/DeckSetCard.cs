/*
 * Shows one card slot in a deck: Init spawns a card image under this object, shrinks and offsets
 * it, fills it from a CardStatus and toggles the leader marker. A click opens a card detail modal,
 * whose button callback can open a sell, level-up or craft modal. When one of those modals
 * finishes, ResetCardView reloads the card from the user's card list and calls Init again without
 * a prefab, so the existing image is redrawn rather than replaced.
 */
using UnityEngine;

public class DeckSetCard : MonoBehaviour {

	[SerializeField]
	private GameObject LeaderIcon;

	//カード詳細
	[Header("カード詳細モーダル")]
	[SerializeField, Tooltip("GameObject")]
	private GameObject cardDetilModalPrefab;
	[SerializeField, Tooltip("GameObject")]
	private GameObject cardSellModalPrefab;
	[SerializeField, Tooltip("GameObject")]
	private GameObject cardVarietyModalPrefab;

	CardStatus m_cardStatus;

	CardImageUI m_cardImageUI;

	/// <summary>
	/// A null prefab reuses the image made by an earlier call, so the first call must pass a prefab
	/// or m_cardImageUI is still null at SetStatus.
	/// </summary>
	public void Init(CardImageUI CardImagePrefab, CardStatus cardStatus, bool isLeader) {
		if(CardImagePrefab != null) {
			m_cardImageUI = Instantiate(CardImagePrefab);
			// Passing false keeps local values, so the offset and quarter scale below are relative
			// to this slot.
			m_cardImageUI.transform.SetParent(transform, false);
			m_cardImageUI.transform.localPosition = new Vector3(0, -10);
			m_cardImageUI.transform.localScale = new Vector3(0.25f, 0.25f);
		}

		m_cardStatus = cardStatus;
		m_cardImageUI.SetStatus(cardStatus, CARD_IMAGE_TYPE.DEFAULT);
		LeaderIcon.SetActive (isLeader);
	}

	public void OnClickButton () {
		//カード詳細モーダル表示
		GameObject modal = ModalWindow.ModalObjectLoad(cardDetilModalPrefab, "Modal BG", "Modal Main");
		CardDetailModal detailModal = modal.GetComponent<CardDetailModal>();
		// The callback always closes the detail modal first, then opens a follow-up modal from the
		// same CardStatus the detail modal reports.
		detailModal.Init(m_cardStatus, (CardDetailModal.ButtonType buttontype, CardStatus cardStatus) => {
			ModalWindow.SetClose(modal);
			switch(buttontype){
			case CardDetailModal.ButtonType.OpenSell:
				{
					ModalWindow.SetClose (modal);
					//カード売却モーダル表示
					GameObject modal2 = ModalWindow.ModalObject(cardSellModalPrefab, "Modal BG", "Modal Main");
					CardSellModal sellModal = modal2.GetComponent<CardSellModal> ();
					// After a sale the slot is refreshed, and then only the sell modal is closed.
					sellModal.Init (cardStatus, () => {
						ResetCardView();
						ModalWindow.SetClose (modal2);
					});
				}
				break;
			case CardDetailModal.ButtonType.OpenLevelup:
				{
					//カードレベルアップモーダル表示
					GameObject modal2 = ModalWindow.ModalObject(cardVarietyModalPrefab, "Modal BG", "Modal Main");
					CardVarietyModal varietyModal = modal2.GetComponent<CardVarietyModal> ();
					// The same variety modal serves both cases: true here for level-up, and false
					// in the craft case below.
					varietyModal.Init (cardStatus, true, () => {
						ResetCardView();
						ModalWindow.SetClose (modal);
						ModalWindow.SetClose (modal2);
					});
				}
				break;
			case CardDetailModal.ButtonType.OpenCraft:
				{
					//カードクラフトモーダル表示
					GameObject modal2 = ModalWindow.ModalObject(cardVarietyModalPrefab, "Modal BG", "Modal Main");
					CardVarietyModal varietyModal = modal2.GetComponent<CardVarietyModal> ();
					varietyModal.Init (cardStatus, false, () => {
						ResetCardView();
						ModalWindow.SetClose (modal);
						ModalWindow.SetClose (modal2);
					});
				}
				break;
			case CardDetailModal.ButtonType.Close:
			default:
				break;
			}
		}, false, true);
	}

	private void ResetCardView() {
		// Matches by cardId, so the slot picks up the card's updated state; if no entry is found,
		// the current view is left unchanged.
		var ndata = SingletonMonoBehaviour<UserData>.Instance.Usercarddata
			.Find(data => data.cardId == m_cardStatus.cardId);
		if(ndata != null) {
			// The leader flag is read back from the icon so a refresh keeps the slot's leader
			// marking.
			Init(null, ndata, LeaderIcon.activeSelf);
		}
	}
}
