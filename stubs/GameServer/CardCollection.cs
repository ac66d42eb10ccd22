// Stand-in for the game's server: the card codes of the card collection and the card detail
// (crd1210 level up, crd1220 sell one, crd1230 bulk sell, crd1240 lock, crd1250 favourite card, cft1110 craft pickups, cft1210 craft).
using System.Collections.Generic;
using LitJson;

namespace GameServer
{
	public partial class PlayerState
	{
		/// <summary>The owned-card index crd1250 set as the profile's favourite card; 0 for none.</summary>
		public int FavoriteCardIndex;

		/// <summary>The owned card at this index; null if none.</summary>
		public UserCardData Card(int index)
		{
			return Cards.Find(card => card.index == index);
		}
	}

	public static partial class StarterKit
	{
		/// <summary>Beside the starting deck: cards of the other jobs (a second page), copies to level up, a card at its top level with copies to spare, and craft points.</summary>
		static readonly int[,] CollectionCards = { { 2001, 1, 3 }, { 3001, 1, 1 }, { 4001, 1, 1 }, { 5001, 3, 3 }, { 2002, 1, 1 }, { 3002, 1, 1 } };
		public const int CraftPoint = 50;

		static void AddCollection(PlayerState p)
		{
			for (int i = 0; i < CollectionCards.GetLength(0); i++)
			{
				UserCardData card = new UserCardData();
				card.index = p.Cards.Count + 1;
				card.card_id = CollectionCards[i, 0];
				card.card_lv = CollectionCards[i, 1];
				card.num = CollectionCards[i, 2];
				p.Cards.Add(card);
			}
			p.CraftPoint = CraftPoint;
		}
	}

	public partial class Server
	{
		Dictionary<int, CardData> cardMaster;
		List<CardLevelupData> levelupMaster;

		void AddCardCollectionHandlers()
		{
			handlers["crd1210"] = Crd1210;
			handlers["crd1220"] = Crd1220;
			handlers["crd1230"] = Crd1230;
			handlers["crd1240"] = Crd1240;
			handlers["crd1250"] = Crd1250;
			handlers["cft1110"] = Cft1110;
			handlers["cft1210"] = Cft1210;
		}

		/// <summary>The rows of a master-data table of data/bundles/csv.json, as the game's row class.</summary>
		List<T> MasterRows<T>(string table, string field)
		{
			List<T> rows = new List<T>();
			foreach (JsonData row in Rows(table, field))
			{
				rows.Add(JsonMapper.ToObject<T>(row.ToJson()));
			}
			return rows;
		}

		CardData CardMaster(int cardId)
		{
			if (cardMaster == null)
			{
				cardMaster = new Dictionary<int, CardData>();
				foreach (CardData card in MasterRows<CardData>("cardstatus", "cardData"))
				{
					cardMaster[card.card_id] = card;
				}
			}
			CardData data;
			return cardMaster.TryGetValue(cardId, out data) ? data : null;
		}

		/// <summary>The cardlevelup row for a card's rarity and level; null at the top level.</summary>
		CardLevelupData Levelup(UserCardData card)
		{
			if (levelupMaster == null)
			{
				levelupMaster = MasterRows<CardLevelupData>("cardlevelup", "cardLevelupData");
			}
			int rare = CardMaster(card.card_id).rare;
			return levelupMaster.Find(row => row.rarity == rare && row.level == card.card_lv);
		}

		/// <summary>
		/// Sells each {index, num} of the list: the master data's sell_g gold and sell_s, sell_s_1..3 craft points a card.
		/// Refused (false, nothing sold) when a card is not owned, locked or has fewer copies.
		/// </summary>
		bool Sell(PlayerState p, List<KeyValuePair<int, int>> sellList)
		{
			foreach (KeyValuePair<int, int> sale in sellList)
			{
				UserCardData card = p.Card(sale.Key);
				if (card == null || card.favorite != 0 || sale.Value < 1 || card.num < sale.Value)
				{
					return false;
				}
			}
			foreach (KeyValuePair<int, int> sale in sellList)
			{
				UserCardData card = p.Card(sale.Key);
				CardData master = CardMaster(card.card_id);
				card.num -= sale.Value;
				p.Gold += master.sell_g * sale.Value;
				p.CraftPoint += master.sell_s * sale.Value;
				p.CraftPoint1 += master.sell_s_1 * sale.Value;
				p.CraftPoint2 += master.sell_s_2 * sale.Value;
				p.CraftPoint3 += master.sell_s_3 * sale.Value;
			}
			return true;
		}

		/// <summary>Level up: need_count copies and the gold of cardlevelup are spent; refused at the top level or without enough.</summary>
		object Crd1210(Request request)
		{
			PlayerState p = request.Player;
			UserCardData card = p.Card(request.Int("index"));
			CardLevelupData cost = card == null ? null : Levelup(card);
			if (cost == null || card.num < cost.need_count + 1 || p.Gold < cost.gold)
			{
				return null;
			}
			card.num -= cost.need_count;
			card.card_lv++;
			p.Gold -= cost.gold;
			NodeDataCRD1210 data = new NodeDataCRD1210();
			data.result = 1;
			data.gold = p.Gold;
			data.user_card_data = p.Cards;
			data.user_job_data = p.Jobs;
			return data;
		}

		object Crd1220(Request request)
		{
			PlayerState p = request.Player;
			if (!Sell(p, new List<KeyValuePair<int, int>> { new KeyValuePair<int, int>(request.Int("index"), request.Int("num")) }))
			{
				return null;
			}
			NodeDataCRD1220 data = new NodeDataCRD1220();
			data.result = 1;
			data.gold = p.Gold;
			data.user_card_data = p.Cards;
			data.user_item_data = p.Items;
			return data;
		}

		object Crd1230(Request request)
		{
			PlayerState p = request.Player;
			List<KeyValuePair<int, int>> sellList = new List<KeyValuePair<int, int>>();
			foreach (JsonData sale in request.Param["sell_list"])
			{
				sellList.Add(new KeyValuePair<int, int>((int)sale["index"], (int)sale["num"]));
			}
			if (!Sell(p, sellList))
			{
				return null;
			}
			NodeDataCRD1230 data = new NodeDataCRD1230();
			data.result = 1;
			data.gold = p.Gold;
			data.craft_point = p.CraftPoint;
			data.craft_point_1 = p.CraftPoint1;
			data.craft_point_2 = p.CraftPoint2;
			data.craft_point_3 = p.CraftPoint3;
			data.user_card_data = p.Cards;
			return data;
		}

		/// <summary>Locks (favorite 1) the cards of card_lock and unlocks those of card_unlock.</summary>
		object Crd1240(Request request)
		{
			PlayerState p = request.Player;
			foreach (string key in new[] { "card_lock", "card_unlock" })
			{
				foreach (JsonData entry in request.Param[key])
				{
					UserCardData card = p.Card((int)entry["index"]);
					if (card != null)
					{
						card.favorite = key == "card_lock" ? 1 : 0;
					}
				}
			}
			NodeDataCRD1240 data = new NodeDataCRD1240();
			data.result = 1;
			data.user_card_data = p.Cards;
			return data;
		}

		object Crd1250(Request request)
		{
			PlayerState p = request.Player;
			UserCardData card = p.Card(request.Int("card_index"));
			if (card == null || card.num == 0)
			{
				return null;
			}
			p.FavoriteCardIndex = card.index;
			NodeDataCrd1250 data = new NodeDataCrd1250();
			data.result = 1;
			data.card_id = card.card_id;
			data.card_lv = card.card_lv;
			return data;
		}

		/// <summary>The craft pickups: none are running, every card costs its master-data craft points.</summary>
		object Cft1110(Request request)
		{
			NodeDataCFT1110 data = new NodeDataCFT1110();
			data.result = 1;
			data.message = string.Empty;
			data.pickup_card = new List<NodeDataCFT1110.PickupCardData>();
			return data;
		}

		/// <summary>Crafts one copy of card_id for its master-data craft points; refused for a card that is not crafted or without enough points.</summary>
		object Cft1210(Request request)
		{
			PlayerState p = request.Player;
			CardData master = CardMaster(request.Int("card_id"));
			if (master == null || master.craft == 0 || p.CraftPoint < master.craft)
			{
				return null;
			}
			p.CraftPoint -= master.craft;
			UserCardData card = p.Cards.Find(owned => owned.card_id == master.card_id);
			if (card == null)
			{
				card = new UserCardData();
				card.index = p.Cards.Count + 1;
				card.card_id = master.card_id;
				card.card_lv = 1;
				p.Cards.Add(card);
			}
			card.num++;
			NodeDataCFT1210 data = new NodeDataCFT1210();
			data.result = 1;
			data.craft_point = p.CraftPoint;
			data.user_card_data = p.Cards;
			return data;
		}
	}
}
