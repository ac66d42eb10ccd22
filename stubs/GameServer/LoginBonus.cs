// Stand-in for the game's server: the login bonus (lgn1110), a common calendar and an event calendar stamped once a
// day on the stand-in's date, and what a reward row gives a player.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public partial class PlayerState
	{
		/// <summary>Day (yyyyMMdd, the stand-in's date) of the last stamp.</summary>
		public string BonusDay;
		/// <summary>The day stamped last on each calendar (period_num); 0 before the first.</summary>
		public int CommonBonusDays;
		public int EventBonusDays;

		/// <summary>Gives what a reward row names (item_type as ItemType, id, count) into the player's balances, items or cards.</summary>
		public void Give(string type, int id, int count)
		{
			switch (type)
			{
				case ItemType.mGold: Gold += count; break;
				case ItemType.mCrystal: CrystalFree += count; break;
				case ItemType.mCrystalShard: CrystalShard += count; break;
				case ItemType.mCraftPoint: CraftPoint += count; break;
				case ItemType.mCraftPoint1: CraftPoint1 += count; break;
				case ItemType.mCraftPoint2: CraftPoint2 += count; break;
				case ItemType.mCraftPoint3: CraftPoint3 += count; break;
				case ItemType.mChallengeTicket: ChallengeTicket += count; break;
				case ItemType.mGachaTicket: GachaTicket += count; break;
				case ItemType.mItem:
					UserItemData item = Items.Find(i => i.item_id == id);
					if (item == null)
					{
						item = new UserItemData { item_id = id, name = Server.ItemNames[id], image = "item_im_" + id.ToString("000") };
						Items.Add(item);
					}
					item.num += count;
					break;
				case ItemType.mCard:
					UserCardData card = Cards.Find(c => c.card_id == id);
					if (card == null)
					{
						int index = 0;
						Cards.ForEach(c => index = Math.Max(index, c.index));
						card = new UserCardData { index = index + 1, card_id = id, card_lv = 1 };
						Cards.Add(card);
					}
					card.num += count;
					break;
			}
		}
	}

	public partial class Server
	{
		/// <summary>The items rewards give (data/bundles/csv.json: item).</summary>
		public static readonly Dictionary<int, string> ItemNames = new Dictionary<int, string> { { 1, "LPポーション" }, { 2, "ハイLPポーション" } };

		/// <summary>The common calendar: 7 days, then it starts again.</summary>
		static readonly LoginBonusList.Reward[] CommonBonus =
		{
			Reward(1, ItemType.mGold, 0, 1000),
			Reward(2, ItemType.mItem, 1, 2),
			Reward(3, ItemType.mCrystal, 0, 5),
			Reward(4, ItemType.mGachaTicket, 0, 1),
			Reward(5, ItemType.mGold, 0, 3000),
			Reward(6, ItemType.mCraftPoint1, 0, 50),
			Reward(7, ItemType.mCrystal, 0, 20),
		};

		/// <summary>The event calendar: 5 days, then it is over.</summary>
		static readonly LoginBonusList.Reward[] EventBonus =
		{
			Reward(1, ItemType.mCrystal, 0, 10),
			Reward(2, ItemType.mItem, 2, 1),
			Reward(3, ItemType.mGold, 0, 5000),
			Reward(4, ItemType.mChallengeTicket, 0, 1),
			Reward(5, ItemType.mCard, 1010, 1),
		};

		/// <summary>Days the stand-in's date runs ahead of the machine's.</summary>
		public int Days;

		/// <summary>Seconds the stand-in's clock runs ahead of the machine's, besides Days.</summary>
		public int Seconds;

		/// <summary>The stand-in's clock: LP comes back by it (Regain).</summary>
		public DateTime Now
		{
			get { return DateTime.Now.AddDays(Days).AddSeconds(Seconds); }
		}

		/// <summary>The stand-in's date: the first login of a day (usr1110) and the login bonus stamp go by it.</summary>
		public DateTime Today
		{
			get { return Now.Date; }
		}

		void AddLoginBonusHandlers()
		{
			handlers["lgn1110"] = Lgn1110;
		}

		/// <summary>
		/// Both calendars, common first (priority 0). On the first request of a day each calendar's stamp moves on one
		/// day and that day's rewards are given; period_num is the day stamped (today's). A calendar past its last
		/// day is left out by the client.
		/// </summary>
		object Lgn1110(Request request)
		{
			PlayerState p = request.Player;
			string today = Today.ToString("yyyyMMdd");
			if (p.BonusDay != today)
			{
				p.BonusDay = today;
				p.CommonBonusDays = p.CommonBonusDays % CommonBonus.Length + 1;
				p.EventBonusDays++;
				GiveDay(p, CommonBonus, p.CommonBonusDays);
				GiveDay(p, EventBonus, p.EventBonusDays);
			}
			NodeDataLGN1110 data = new NodeDataLGN1110();
			data.result = 1;
			data.total_num = p.CommonBonusDays;
			data.common = Calendar("ログインボーナス", CommonBonus, p.CommonBonusDays);
			data.@event = new List<LoginBonusList> { Calendar("イベントログインボーナス", EventBonus, p.EventBonusDays) };
			return data;
		}

		static void GiveDay(PlayerState p, LoginBonusList.Reward[] calendar, int day)
		{
			foreach (LoginBonusList.Reward reward in calendar)
			{
				if (reward.days == day)
				{
					p.Give(reward.item_type, reward.item_id, reward.item_count);
				}
			}
		}

		static LoginBonusList Calendar(string message, LoginBonusList.Reward[] rewards, int day)
		{
			LoginBonusList list = new LoginBonusList();
			list.period_num = day;
			list.message = message;
			list.image = "common_bg_01";
			list.reward = new List<LoginBonusList.Reward>(rewards);
			return list;
		}

		static LoginBonusList.Reward Reward(int days, string type, int id, int count)
		{
			LoginBonusList.Reward reward = new LoginBonusList.Reward();
			reward.days = days;
			reward.item_type = type;
			reward.item_id = id;
			reward.item_count = count;
			return reward;
		}
	}
}
