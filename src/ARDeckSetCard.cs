/*
 * Shows one deck card in an AR slot by spawning a card image under parent and giving it the card's
 * status.
 */
using UnityEngine;
using UnityEngine.UI;

public class ARDeckSetCard : MonoBehaviour {

	CardStatus m_cardStatus;
	CardImageUI m_cardImageUI;

	[SerializeField, Header("親")]
	Transform parent;

	public void ArInit(CardImageUI CardImagePrefab,CardStatus cardStatus){
		if (CardImagePrefab != null) {
			// Instantiating with worldPositionStays false keeps the offset and 0.25 scale relative
			// to parent.
			m_cardImageUI = Instantiate (CardImagePrefab, parent, false);
			//ここでモデルの位置調整
			m_cardImageUI.transform.localPosition = new Vector3(0, -10, 0);
			m_cardImageUI.transform.localScale = new Vector3 (0.25f, 0.25f);
		}
		m_cardStatus = cardStatus;
		m_cardImageUI.SetStatus (cardStatus, CARD_IMAGE_TYPE.DEFAULT);
	}
}
