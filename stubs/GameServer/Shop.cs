// Stand-in for the game's server: the shop's codes (pnt1240 birth month, pnt1130 the month's spend against the
// limit for that age, pnt1211 a paid gem pack's receipt, shp1120 the special and exchange shops, shp1110 one
// shop's items, shp1210 buying or exchanging one of them).
using System;
using System.Collections.Generic;
using LitJson;

namespace GameServer
{
	public partial class PlayerState
	{
		/// <summary>Birth year and month from pnt1240; 0 until the player gives them.</summary>
		public int BirthYear;
		public int BirthMonth;
		/// <summary>Gem packs paid for (pnt1211): the store's order id, the pack, its price in yen and when.</summary>
		public List<GemPurchase> GemPurchases = new List<GemPurchase>();
		/// <summary>"spshop_id/object_id" -> how many the player has taken of that shop item.</summary>
		public Dictionary<string, int> ShopTaken = new Dictionary<string, int>();

		/// <summary>
		/// Takes the price in the given currency or item (gems: free ones first); false, and nothing taken, when short.
		/// </summary>
		public bool Take(string type, int id, int count)
		{
			switch (type)
			{
				case ItemType.mGold: return Take(ref Gold, count);
				case ItemType.mCrystalShard: return Take(ref CrystalShard, count);
				case ItemType.mCraftPoint: return Take(ref CraftPoint, count);
				case ItemType.mCraftPoint1: return Take(ref CraftPoint1, count);
				case ItemType.mCraftPoint2: return Take(ref CraftPoint2, count);
				case ItemType.mCraftPoint3: return Take(ref CraftPoint3, count);
				case ItemType.mChallengeTicket: return Take(ref ChallengeTicket, count);
				case ItemType.mCrystal:
					if (Crystal + CrystalFree < count)
					{
						return false;
					}
					int free = Math.Min(CrystalFree, count);
					CrystalFree -= free;
					Crystal -= count - free;
					return true;
				case ItemType.mItem:
					UserItemData item = Items.Find(i => i.item_id == id);
					if (item == null || item.num < count)
					{
						return false;
					}
					item.num -= count;
					return true;
			}
			return false;
		}

		static bool Take(ref int held, int count)
		{
			if (held < count)
			{
				return false;
			}
			held -= count;
			return true;
		}
	}

	public class GemPurchase
	{
		public string OrderId;
		public string ProductId;
		public int Price;
		public DateTime Date;
	}

	public static partial class StarterKit
	{
		/// <summary>Medals (item 101) a new player holds for the exchange shop.</summary>
		public const int MedalId = 101;
		public const int Medals = 12;

		static void AddMedals(PlayerState p)
		{
			p.Items.Add(new UserItemData { item_id = MedalId, num = Medals, name = "試練のメダル", image = "item_im_101" });
		}
	}

	public partial class Server
	{
		/// <summary>A shop of shp1120/shp1110: spshop_id 0 is the gold shop, the others the special and exchange shops.</summary>
		class Shop
		{
			public int Id;
			public string Name;
			public string Message;
			public string TradeType;
			public int TradeId;
			public List<NodeDataSHP1110.SPShopData> Items = new List<NodeDataSHP1110.SPShopData>();

			public Shop Item(int objectId, string rewardType, int rewardId, int rewardCount, string tradeType, int tradeId, int tradeCount, int limit)
			{
				Items.Add(new NodeDataSHP1110.SPShopData
				{
					spshop_id = Id, object_id = objectId, reward_type = rewardType, reward_id = rewardId, reward_count = rewardCount,
					trade_type = tradeType, trade_id = tradeId, trade_count = tradeCount, limit = limit, reward_status = 1,
				});
				return this;
			}
		}

		static readonly Shop[] Shops =
		{
			new Shop { Id = 0, Name = "ゴールド", Message = "ジェムでゴールドを購入できます" }
				.Item(1, ItemType.mGold, 0, 1000, ItemType.mCrystal, 0, 10, 0)
				.Item(2, ItemType.mGold, 0, 5000, ItemType.mCrystal, 0, 45, 0)
				.Item(3, ItemType.mGold, 0, 12000, ItemType.mCrystal, 0, 100, 0),
			new Shop { Id = 1, Name = "試練の塔", Message = "試練のメダルを景品と交換できます", TradeType = ItemType.mItem, TradeId = StarterKit.MedalId }
				.Item(1, ItemType.mCard, 1011, 1, ItemType.mItem, StarterKit.MedalId, 20, 1)
				.Item(2, ItemType.mItem, 2, 1, ItemType.mItem, StarterKit.MedalId, 5, 10)
				.Item(3, ItemType.mGold, 0, 1000, ItemType.mItem, StarterKit.MedalId, 3, 0),
			new Shop { Id = 2, Name = "スペシャル", Message = "クラフトポイントとゴールドで交換できます", TradeType = ItemType.mCraftPoint }
				.Item(1, ItemType.mCard, 1012, 1, ItemType.mCraftPoint, 0, 40, 1)
				.Item(2, ItemType.mItem, 2, 1, ItemType.mGold, 0, 300, 3)
				.Item(3, ItemType.mCard, 5005, 1, ItemType.mCraftPoint, 0, 100, 1),
		};

		/// <summary>pnt1211: each gem pack's price in yen (the same the store asks).</summary>
		static readonly Dictionary<int, int> GemPrices = new Dictionary<int, int> { { 5, 120 }, { 30, 610 }, { 65, 1220 }, { 100, 980 }, { 240, 3920 }, { 370, 5880 }, { 750, 9800 } };

		/// <summary>pnt1130: the month's spending limit in yen by age (under 16, under 20); none (-1) from 20.</summary>
		public const int LimitUnder16 = 5000;
		public const int LimitUnder20 = 10000;

		void AddShopHandlers()
		{
			handlers["pnt1240"] = Pnt1240;
			handlers["pnt1130"] = Pnt1130;
			handlers["pnt1211"] = Pnt1211;
			handlers["shp1120"] = Shp1120;
			handlers["shp1110"] = Shp1110;
			handlers["shp1210"] = Shp1210;
		}

		/// <summary>Keeps the birth year and month the first time; a month out of 1..12 or a year not yet past is refused.</summary>
		object Pnt1240(Request request)
		{
			PlayerState p = request.Player;
			int year = request.Int("year");
			int month = request.Int("month");
			if (year <= 0 || year >= Today.Year || month < 1 || month > 12)
			{
				return null;
			}
			if (p.BirthYear == 0)
			{
				p.BirthYear = year;
				p.BirthMonth = month;
			}
			return new NodeDataPNT1240 { result = 1 };
		}

		/// <summary>The age (-1 before pnt1240), the month's limit for it and what was spent this month.</summary>
		object Pnt1130(Request request)
		{
			PlayerState p = request.Player;
			AgeInfo info = new AgeInfo { age = Age(p), purchase_limit = -1 };
			if (info.age >= 0 && info.age < 16)
			{
				info.purchase_limit = LimitUnder16;
			}
			else if (info.age >= 16 && info.age < 20)
			{
				info.purchase_limit = LimitUnder20;
			}
			foreach (GemPurchase purchase in p.GemPurchases)
			{
				if (purchase.Date.Year == Today.Year && purchase.Date.Month == Today.Month)
				{
					info.total_purchase += purchase.Price;
				}
			}
			return new NodeDataPNT1130 { result = 1, age_info = info };
		}

		/// <summary>Whole years from the first of the birth month to today; -1 when none is kept.</summary>
		int Age(PlayerState p)
		{
			if (p.BirthYear == 0)
			{
				return -1;
			}
			DateTime birth = new DateTime(p.BirthYear, p.BirthMonth, 1);
			int age = Today.Year - birth.Year;
			return birth > Today.AddYears(-age) ? age - 1 : age;
		}

		/// <summary>
		/// A paid receipt (purchase_info: the store's purchase JSON, with a signature): the pack's gems are added once,
		/// result 1. A receipt seen before answers 3 and adds nothing; one for no pack of ours, or unsigned, answers 4.
		/// </summary>
		object Pnt1211(Request request)
		{
			PlayerState p = request.Player;
			JsonData purchase;
			try
			{
				purchase = JsonMapper.ToObject(request.Str("purchase_info") ?? string.Empty);
			}
			catch (JsonException)
			{
				return new NodeDataPNT1211 { result = 4 };
			}
			System.Collections.IDictionary fields = purchase;
			string orderId = purchase.IsObject && fields.Contains("orderId") ? (string)purchase["orderId"] : null;
			string productId = purchase.IsObject && fields.Contains("productId") ? (string)purchase["productId"] : null;
			ShopData pack = GemPackRows(p).Find(row => row.product_id == productId);
			if (orderId == null || pack == null || string.IsNullOrEmpty(request.Str("signature")))
			{
				return new NodeDataPNT1211 { result = 4 };
			}
			foreach (PlayerState other in playersByGuid.Values)
			{
				if (other.GemPurchases.Exists(seen => seen.OrderId == orderId))
				{
					return new NodeDataPNT1211 { result = 3 };
				}
			}
			p.Crystal += pack.num;
			p.GemPurchases.Add(new GemPurchase { OrderId = orderId, ProductId = productId, Price = GemPrices[pack.num], Date = Today });
			p.Purchases.Add(new NodeDataPNT1120.purchaseList { crystal = pack.num, purchase_date = DateTimeOffset.UtcNow.ToUnixTimeSeconds() });
			return new NodeDataPNT1211 { result = 1 };
		}

		/// <summary>The special and exchange shops, open from yesterday for 30 days, and the player's items.</summary>
		object Shp1120(Request request)
		{
			NodeDataSHP1120 data = new NodeDataSHP1120 { result = 1, shop_list = new List<NodeDataSHP1120.SPShopList>(), user_item_data = request.Player.Items };
			long open = new DateTimeOffset(Today.AddDays(-1)).ToUnixTimeSeconds();
			foreach (Shop shop in Shops)
			{
				if (shop.Id != 0)
				{
					data.shop_list.Add(new NodeDataSHP1120.SPShopList
					{
						spshop_id = shop.Id, name = shop.Name, message = shop.Message, banner_url = string.Empty, banner_web_id = string.Empty,
						open_data = open, close_data = open + 31 * 24 * 3600, trade_type = shop.TradeType, trade_id = shop.TradeId,
					});
				}
			}
			return data;
		}

		/// <summary>One shop (spshop_id) with its items, num counting what the player has taken of each; refused for no such shop.</summary>
		object Shp1110(Request request)
		{
			Shop shop = Array.Find(Shops, s => s.Id == request.Int("spshop_id"));
			if (shop == null)
			{
				return null;
			}
			NodeDataSHP1110 data = new NodeDataSHP1110 { result = 1, name = shop.Name, message = shop.Message, banner_url = string.Empty };
			data.item_list = new List<NodeDataSHP1110.SPShopData>();
			foreach (NodeDataSHP1110.SPShopData item in shop.Items)
			{
				int taken;
				request.Player.ShopTaken.TryGetValue(item.spshop_id + "/" + item.object_id, out taken);
				data.item_list.Add(new NodeDataSHP1110.SPShopData
				{
					spshop_id = item.spshop_id, object_id = item.object_id, reward_type = item.reward_type, reward_id = item.reward_id,
					reward_count = item.reward_count, trade_type = item.trade_type, trade_id = item.trade_id, trade_count = item.trade_count,
					limit = item.limit, reward_status = item.reward_status, num = taken,
				});
			}
			data.user_item_data = request.Player.Items.ConvertAll(i => new NodeDataSHP1110.UserItemData { item_id = i.item_id, num = i.num, name = i.name, image = i.image });
			return data;
		}

		/// <summary>
		/// Buys or exchanges num of one shop item: its price in its own currency or item times num is taken and the
		/// reward times num sent to the present box. Refused when the item is unknown, its limit would be passed, or
		/// the player holds too little.
		/// </summary>
		object Shp1210(Request request)
		{
			PlayerState p = request.Player;
			int num = request.Int("num");
			Shop shop = Array.Find(Shops, s => s.Id == request.Int("spshop_id"));
			NodeDataSHP1110.SPShopData item = shop == null ? null : shop.Items.Find(i => i.object_id == request.Int("object_id"));
			string key = request.Int("spshop_id") + "/" + request.Int("object_id");
			int taken;
			p.ShopTaken.TryGetValue(key, out taken);
			if (item == null || num < 1 || (item.limit > 0 && taken + num > item.limit) || !p.Take(item.trade_type, item.trade_id, item.trade_count * num))
			{
				return null;
			}
			p.ShopTaken[key] = taken + num;
			p.Give(item.reward_type, item.reward_id, item.reward_count * num, shop.Name + "で交換しました");
			return new NodeDataSHP1210 { result = 1 };
		}
	}
}
