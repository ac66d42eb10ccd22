/*
 * Shows one drawn card and reports taps on it. Initialize shows the card image, plus a new marker
 * when the user owns no card with that cardId, or hides the object when the card is null. OnClick
 * raises Clicked with the stored card, which may be null.
 */
using UnityEngine;

public class GachaGetCardObject : MonoBehaviour
{
	CardStatus cardStatus;

	[SerializeField]
	[Tooltip("カードイメージの親オブジェクト")]
	Transform cardImageUIParent;
	[SerializeField]
	[Tooltip("カードイメージのプレハブ")]
	CardImageUI cardImageUIPrefab;

	[SerializeField]
	[Tooltip("新規カードの表示")]
	GameObject newObject;

	public System.Action<CardStatus> Clicked;

	CardImageUI _cardImageUI;
	/// <summary>
	/// The image is created from the prefab under cardImageUIParent the first time it is needed and
	/// reused after that.
	/// </summary>
	CardImageUI cardImageUI
	{
		get
		{
			if (!_cardImageUI)
			{
				_cardImageUI = GameObject.Instantiate (cardImageUIPrefab);
				_cardImageUI.transform.SetParent (cardImageUIParent, false);
				_cardImageUI.transform.localPosition = Vector3.zero;
				_cardImageUI.transform.localScale = Vector3.one;
			}
			return _cardImageUI;
		}
	}

	public void Initialize(CardStatus cardStatus)
	{
		if (cardStatus != null)
		{
			gameObject.SetActive (true);
			cardImageUI.SetStatus (cardStatus, CARD_IMAGE_TYPE.DEFAULT);
            var item = UserData.Instance.Usercarddata.Find(data => data.cardId == cardStatus.cardId);// 持っていない時は新登場
            if ( item == null )
            {
                newObject.SetActive(true);
            }
            else
            {
                newObject.SetActive(false);
			}
		}
		else
		{
			// 何かの理由で古いカードしか引けない、又はゲーム内に所持が必要なレアリティカードがない場合「コインを入手」など表示できるように
			gameObject.SetActive (false);
		}

		this.cardStatus = cardStatus;
	}

	public void OnClick()
	{
		if (Clicked != null) Clicked(cardStatus);
	}
}
