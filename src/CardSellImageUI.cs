/*
 * Fills a simple card panel from a CardStatus: the sprite is loaded from Resources at "image/"
 * plus mainImageName, and cost, atk, def, charge and num are written as plain text.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardSellImageUI : MonoBehaviour {

	[SerializeField]
	Image           cardImage;
	[SerializeField]
	Text			cardCostText;
	[SerializeField]
	Text         	CardAtkText;
	[SerializeField]
	Text         	CardDefText;
	[SerializeField]
	Text         	CardChargeText;
	[SerializeField]
	Text         	CardNumText;

	public CardStatus	cardStatus;

	public void SetStatus (CardStatus status) {
		cardImage.sprite = Resources.Load("image/" + status.mainImageName, typeof (Sprite)) as Sprite;
		cardCostText.text = status.cost.ToString();
		CardAtkText.text = status.atk.ToString();
		CardDefText.text = status.def.ToString();
		CardChargeText.text = status.charge.ToString();
		CardNumText.text = status.num.ToString();
	}

}
