/*
 * Confirms a level-up or a craft of one card. Init either shows the level-up view at once or first
 * fetches pickup prices and then shows the craft view. ViewSetting gives the base popup counts and
 * prices from CardLevelup. It then turns the code its callback returns into a request, a switch to
 * the craft view, or a close. Every request goes through Connect, which adds the code and wraps
 * the parameters under node_param.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// カードのレベルアップ／生成確認モーダル
/// The confirm of CardCollectionControlPopup, opened from the card detail, with the request it confirms.
/// someLevelupOrCraft: true levels the card up (crd1210), false crafts one (cft1210) for its pickup points (cft1110), else its craft points.
/// </summary>
public class CardVarietyModal : CardCollectionControlPopup
{
	public void Init(CardStatus someCardStatus, bool someLevelupOrCraft, Action someCloseAction)
	{
		if (someLevelupOrCraft)
		{
			this.ViewSetting(someCardStatus, true, 0, someCloseAction);
			return;
		}
		// 生成価格 ピックアップカードの場合はそのポイント
		this.Connect<NodeDataCFT1110>(ConnectionCode.cft1110, new Dictionary<string, object>(), (NodeDataCFT1110 someData) =>
		{
			// A null pickup list counts as empty; when the card id is not in it, the card's own
			// craft value is used as the price.
			NodeDataCFT1110.PickupCardData pickup = (someData.pickup_card ?? new List<NodeDataCFT1110.PickupCardData>()).Find(data => data.card_id == someCardStatus.cardId);
			this.ViewSetting(someCardStatus, false, (pickup != null) ? pickup.point : someCardStatus.craft, someCloseAction);
		});
	}

	private void ViewSetting(CardStatus someCardStatus, bool someLevelupOrCraft, int someSoulPrice, Action someCloseAction)
	{
		CardLevelupData data = CardLevelup.GetData(someCardStatus.rare, someCardStatus.lv);
		// Without level-up data both values are 0; with need_count 4 the popup is told 5.
		int nextCount = (data != null) ? data.need_count + 1 : 0;
		int goldPrice = (data != null) ? data.gold : 0;
		base.Setting(someCardStatus, someLevelupOrCraft, someCardStatus.num, nextCount, goldPrice, someSoulPrice, (int someCode) =>
		{
			if (someCode == 2)
			{
				// Code 2 runs Init again in craft mode and fetches the prices anew. Code 3 levels
				// up by card index and code 4 crafts by card id; both refresh the user's cards
				// before closing. Any other code only closes.
				this.Init(someCardStatus, false, someCloseAction);
			}
			else if (someCode == 3)
			{
				this.Connect<NodeDataCRD1210>(ConnectionCode.crd1210, new Dictionary<string, object> { { "index", someCardStatus.index } }, (NodeDataCRD1210 someData) =>
				{
					SingletonMonoBehaviour<UserData>.Instance.UpdateUserCards(someData.user_card_data);
					someCloseAction();
				});
			}
			else if (someCode == 4)
			{
				this.Connect<NodeDataCFT1210>(ConnectionCode.cft1210, new Dictionary<string, object> { { "card_id", someCardStatus.cardId } }, (NodeDataCFT1210 someData) =>
				{
					SingletonMonoBehaviour<UserData>.Instance.UpdateUserCards(someData.user_card_data);
					someCloseAction();
				});
			}
			else
			{
				someCloseAction();
			}
		});
	}

	private void Connect<T>(ConnectionCode someConnectionCode, Dictionary<string, object> someParam, Action<T> someSuccessAction)
	{
		// Each caller passes a new dictionary, since Add throws on a second "code" key.
		someParam.Add("code", someConnectionCode.ToString());
		SingletonMonoBehaviour<PrideTor.NetworkManager>.Instance.Connect<T>(someConnectionCode, new Dictionary<string, object> { { "node_param", someParam } }, someSuccessAction, true);
	}
}
