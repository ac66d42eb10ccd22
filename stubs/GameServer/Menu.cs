// Stand-in for the game's server: the menu's codes (gft1110, gft1120, gft1210, pnt1120, pnt1230): presents,
// their history, the purchase history (filled by the shop's pnt1211) and the challenge-point refill.
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace GameServer
{
	public partial class PlayerState
	{
		/// <summary>Presents not yet received, and those received (close_date: when).</summary>
		public List<PresentData> Gifts = new List<PresentData>();
		public List<PresentData> GiftHistory = new List<PresentData>();
		public int LastGiftId;
		/// <summary>Gem packs bought (pnt1211), for pnt1120.</summary>
		public List<NodeDataPNT1120.purchaseList> Purchases = new List<NodeDataPNT1120.purchaseList>();

		/// <summary>Sends a present that stays receivable for the given days.</summary>
		public PresentData Give(string itemType, int itemId, int num, string subject, int days = 30)
		{
			PresentData gift = new PresentData();
			gift.id = ++LastGiftId;
			gift.item_type = itemType;
			gift.item_id = itemId;
			gift.item_num = num;
			gift.subject = subject;
			gift.message = subject;
			gift.storage_limitation = DateTimeOffset.UtcNow.AddDays(days).ToUnixTimeSeconds();
			Gifts.Add(gift);
			GiftNum = Gifts.Count;
			return gift;
		}

		/// <summary>A new player's welcome presents: gems, gold, LP potions and a card.</summary>
		public void GiveWelcomePresents()
		{
			Give(ItemType.mCrystal, 0, 50, "ようこそ！ジェムのプレゼントです");
			Give(ItemType.mGold, 0, 3000, "ようこそ！ゴールドのプレゼントです");
			Give(ItemType.mItem, 1, 5, "LPポーションのプレゼントです");
			Give(ItemType.mCard, 1011, 1, "カードのプレゼントです");
		}
	}

	public partial class Server
	{
		/// <summary>gft1210: at most this many presents in one request, as the client sends them.</summary>
		public const int ReceiveMax = 30;
		/// <summary>pnt1230: gems a full refill of the challenge points costs.</summary>
		public const int RefillCost = 5;

		Dictionary<int, JsonData> itemMaster;

		void AddMenuHandlers()
		{
			handlers["gft1110"] = Gft1110;
			handlers["gft1120"] = Gft1120;
			handlers["gft1210"] = Gft1210;
			handlers["pnt1120"] = Pnt1120;
			handlers["pnt1230"] = Pnt1230;
		}

		/// <summary>The open presents; those past their limit are dropped first.</summary>
		object Gft1110(Request request)
		{
			PlayerState p = request.Player;
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			p.Gifts.RemoveAll(gift => gift.storage_limitation != 0 && gift.storage_limitation < now);
			p.GiftNum = p.Gifts.Count;
			NodeDataGFT1110 data = new NodeDataGFT1110();
			data.result = 1;
			data.list = p.Gifts;
			return data;
		}

		/// <summary>The received presents, newest first.</summary>
		object Gft1120(Request request)
		{
			NodeDataGFT1120 data = new NodeDataGFT1120();
			data.result = 1;
			data.list = new List<PresentData>(request.Player.GiftHistory);
			data.list.Reverse();
			return data;
		}

		/// <summary>
		/// Receives the listed open presents (the first ReceiveMax of them) into the player's holdings, each once.
		/// A present that is no longer open, or an item the player holds at its num_max, goes to error_id.
		/// </summary>
		object Gft1210(Request request)
		{
			PlayerState p = request.Player;
			NodeDataGFT1210 data = new NodeDataGFT1210();
			data.receive = new NodeDataGFT1210.Receive();
			data.receive_id = new List<int>();
			data.error_id = new List<int>();
			JsonData ids = request.Param.ContainsKey("gift_id") ? request.Param["gift_id"] : null;
			for (int i = 0; ids != null && ids.IsArray && i < ids.Count && i < ReceiveMax; i++)
			{
				int id = (int)ids[i];
				PresentData gift = p.Gifts.Find(g => g.id == id);
				if (gift == null || !Grant(p, gift, data.receive))
				{
					data.error_id.Add(id);
					continue;
				}
				p.Gifts.Remove(gift);
				gift.close_date = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
				p.GiftHistory.Add(gift);
				data.receive_id.Add(id);
			}
			p.GiftNum = p.Gifts.Count;
			data.result = 1;
			data.gift = p.Gifts;
			data.user_card_data = p.Cards;
			data.user_item_data = p.Items;
			return data;
		}

		// Adds the present to what the player holds; false when an item would pass its num_max.
		bool Grant(PlayerState p, PresentData gift, NodeDataGFT1210.Receive receive)
		{
			int n = gift.item_num;
			switch (gift.item_type)
			{
				case ItemType.mGold: p.Gold += n; receive.gold += n; break;
				case ItemType.mCrystal: p.CrystalFree += n; receive.crystal += n; break;
				case ItemType.mCrystalShard: p.CrystalShard += n; receive.crystal_shard += n; break;
				case ItemType.mChallengeTicket: p.ChallengeTicket += n; receive.challenge_ticket += n; break;
				case ItemType.mGachaTicket: p.GachaTicket += n; break;
				case ItemType.mCraftPoint: p.CraftPoint += n; receive.craft_point += n; break;
				case ItemType.mCraftPoint1: p.CraftPoint1 += n; break;
				case ItemType.mCraftPoint2: p.CraftPoint2 += n; break;
				case ItemType.mCraftPoint3: p.CraftPoint3 += n; break;
				case ItemType.mCard:
					UserCardData card = p.Cards.Find(c => c.card_id == gift.item_id);
					if (card == null)
					{
						card = new UserCardData();
						card.index = p.Cards.Count == 0 ? 1 : p.Cards.Max(c => c.index) + 1;
						card.card_id = gift.item_id;
						card.card_lv = 1;
						p.Cards.Add(card);
					}
					card.num += n;
					break;
				case ItemType.mItem:
					JsonData master = Item(gift.item_id);
					UserItemData item = p.Items.Find(i => i.item_id == gift.item_id);
					if (master == null || (item != null ? item.num : 0) + n > (int)master["num_max"])
					{
						return false;
					}
					if (item == null)
					{
						item = new UserItemData();
						item.item_id = gift.item_id;
						item.name = (string)master["name"];
						item.image = (string)master["image"];
						p.Items.Add(item);
					}
					item.num += n;
					break;
				default:
					return false;
			}
			return true;
		}

		// The item's row of the master data (data/bundles/csv.json, table item), or null.
		JsonData Item(int itemId)
		{
			if (itemMaster == null)
			{
				itemMaster = new Dictionary<int, JsonData>();
				foreach (JsonData row in Rows("item", "itemData"))
				{
					itemMaster[(int)row["item_id"]] = row;
				}
			}
			JsonData found;
			return itemMaster.TryGetValue(itemId, out found) ? found : null;
		}

		/// <summary>Every gem pack the player has bought; result 16 when there is none.</summary>
		object Pnt1120(Request request)
		{
			NodeDataPNT1120 data = new NodeDataPNT1120();
			data.list = request.Player.Purchases;
			data.result = data.list.Count == 0 ? 16 : 1;
			return data;
		}

		/// <summary>Fills the challenge points for RefillCost gems (free ones first): result 3 when full, 7 when short of gems.</summary>
		object Pnt1230(Request request)
		{
			PlayerState p = request.Player;
			NodeDataPNT1230 data = new NodeDataPNT1230();
			if (p.ArcadePoint >= p.ArcadePointMax)
			{
				data.result = 3;
				return data;
			}
			if (!p.Take(ItemType.mCrystal, 0, RefillCost))
			{
				data.result = 7;
				return data;
			}
			p.ArcadePoint = p.ArcadePointMax;
			data.result = 1;
			return data;
		}
	}
}
