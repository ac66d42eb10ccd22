using System;
using System.Collections.Generic;

/// <summary>
/// カード売却モーダル
/// The single-card sell of CardCollectionSellConfirmPopup, opened from the card detail, with its request (crd1220).
/// </summary>
public class CardSellModal : CardCollectionSellConfirmPopup
{
	public void Init(CardStatus someCardStatus, Action someCloseAction)
	{
		// ViewSetting moves the count by one: the first call shows one card to sell.
		this.sellCount = 0;
		this.ViewSetting(someCardStatus, true, 0);
		this.btnIncrement.onClick.RemoveAllListeners();
		this.btnIncrement.onClick.AddListener(() => this.ViewSetting(this.cardStatus, true, 0));
		this.btnDecrement.onClick.RemoveAllListeners();
		this.btnDecrement.onClick.AddListener(() => this.ViewSetting(this.cardStatus, false, 0));
		this.btnClose.onClick.RemoveAllListeners();
		this.btnClose.onClick.AddListener(() => someCloseAction());
		this.btnCancel.onClick.RemoveAllListeners();
		this.btnCancel.onClick.AddListener(() => someCloseAction());
		this.btnOk.onClick.RemoveAllListeners();
		this.btnOk.onClick.AddListener(() =>
		{
			var param = new Dictionary<string, object> { { "code", "crd1220" }, { "index", this.cardStatus.index }, { "num", this.sellCount } };
			SingletonMonoBehaviour<PrideTor.NetworkManager>.Instance.Connect<NodeDataCRD1220>(ConnectionCode.crd1220, new Dictionary<string, object> { { "node_param", param } }, (NodeDataCRD1220 someData) =>
			{
				SingletonMonoBehaviour<UserData>.Instance.UpdateUserCards(someData.user_card_data);
				SingletonMonoBehaviour<UserData>.Instance.UpdateUserItems(someData.user_item_data);
				someCloseAction();
			}, true);
		});
	}
}
