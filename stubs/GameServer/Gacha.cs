// Stand-in for the game's server: the gacha codes (gac1110, gac1210), drawn from the lottery tables of data/gacha.json.
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;

namespace GameServer
{
	public partial class PlayerState
	{
		/// <summary>gacha_id -> day (yyyyMMdd, server time) of the player's last daily draw of that gacha.</summary>
		public Dictionary<int, string> DailyDraws = new Dictionary<int, string>();
	}

	/// <summary>One gacha of data/gacha.json: its costs in its currency (price_type) and its lottery table.</summary>
	public class GachaTable
	{
		public int gacha_id;
		public int period_type;
		public string price_type;
		/// <summary>Paths under the web root (Config.WEBROOT) of the banner image and the info page.</summary>
		public string banner;
		public string page;
		public int price;
		public int price_10;
		public int price_paid;
		/// <summary>Whether it has the once-a-day draw (gacha_type 2, costing price_paid in paid gems).</summary>
		public bool daily;
		/// <summary>The quest (or challenge quest) whose first win offers this gacha (gs_reward); 0 for none.</summary>
		public int surprise_quest;
		public List<LotteryEntry> lottery;
	}

	public class LotteryEntry
	{
		public int card_id;
		public int weight;
	}

	public partial class Server
	{
		public const int GachaOne = 0;
		public const int GachaTen = 1;
		public const int GachaDaily = 2;

		List<GachaTable> gachas;

		void AddGachaHandlers()
		{
			handlers["gac1110"] = Gac1110;
			handlers["gac1210"] = Gac1210;
		}

		/// <summary>The gachas of data/gacha.json, read once.</summary>
		public List<GachaTable> Gachas
		{
			get
			{
				if (gachas == null)
				{
					gachas = JsonMapper.ToObject<List<GachaTable>>(File.ReadAllText(Path.Combine(DataDir, "gacha.json")));
				}
				return gachas;
			}
		}

		/// <summary>The gachas open now; price_daily is 1 while the player's daily draw of one is still open today.</summary>
		object Gac1110(Request request)
		{
			NodeDataGAC1110 data = new NodeDataGAC1110();
			data.result = 1;
			data.gacha_list = new List<GachaList>();
			string web = Url + "cdn/web/";
			foreach (GachaTable table in Gachas)
			{
				GachaList gacha = new GachaList();
				gacha.gacha_id = table.gacha_id;
				gacha.period_type = table.period_type;
				gacha.price_type = table.price_type;
				gacha.banner_url = web + table.banner;
				gacha.url = web + table.page;
				gacha.price = table.price;
				gacha.price_10 = table.price_10;
				gacha.price_paid = table.price_paid;
				gacha.price_daily = table.daily && !DrawnToday(request.Player, table) ? 1 : 0;
				data.gacha_list.Add(gacha);
			}
			return data;
		}

		/// <summary>
		/// A draw: gacha_type 0 one card for price, 1 ten cards for price_10, 2 the daily card for price_paid paid gems.
		/// The cost is taken from the gacha's currency (free gems before paid ones), the cards drawn by the table's
		/// weights join the player's cards. Refused (null) for an unknown gacha, too little currency or a second daily draw.
		/// </summary>
		object Gac1210(Request request)
		{
			PlayerState p = request.Player;
			GachaTable table = Gachas.Find(g => g.gacha_id == request.Int("gacha_id"));
			int type = request.Int("gacha_type");
			if (table == null || (type == GachaDaily && (!table.daily || DrawnToday(p, table))) || !Pay(p, table, type))
			{
				return null;
			}
			if (type == GachaDaily)
			{
				p.DailyDraws[table.gacha_id] = DateTime.Now.ToString("yyyyMMdd");
			}
			NodeDataGAC1210 data = new NodeDataGAC1210();
			data.result = 1;
			data.card_list = new List<GachaResultCardData>();
			for (int i = 0; i < (type == GachaTen ? 10 : 1); i++)
			{
				GachaResultCardData card = new GachaResultCardData();
				card.card_id = Draw(table);
				data.card_list.Add(card);
				AddCard(p, card.card_id);
			}
			data.user_card_data = p.Cards;
			return data;
		}

		/// <summary>The gachas a first win of this quest offers, as a battle's reward sends them.</summary>
		List<GS_Reward> Surprise(int questId)
		{
			return Gachas.FindAll(g => g.surprise_quest == questId).ConvertAll(g => new GS_Reward { gacha_id = g.gacha_id });
		}

		static bool DrawnToday(PlayerState p, GachaTable table)
		{
			string day;
			return p.DailyDraws.TryGetValue(table.gacha_id, out day) && day == DateTime.Now.ToString("yyyyMMdd");
		}

		/// <summary>Takes the draw's cost from the gacha's currency; false (nothing taken) when the player has too little.</summary>
		static bool Pay(PlayerState p, GachaTable table, int type)
		{
			int cost = type == GachaTen ? table.price_10 : type == GachaDaily ? table.price_paid : table.price;
			switch (table.price_type)
			{
				case "CRYSTAL":
					int free = type == GachaDaily ? 0 : Math.Min(cost, p.CrystalFree);
					if (p.Crystal < cost - free)
					{
						return false;
					}
					p.CrystalFree -= free;
					p.Crystal -= cost - free;
					return true;
				case "GOLD":
					if (p.Gold < cost)
					{
						return false;
					}
					p.Gold -= cost;
					return true;
				case "G_TICKET":
					if (p.GachaTicket < cost)
					{
						return false;
					}
					p.GachaTicket -= cost;
					return true;
			}
			return false;
		}

		int Draw(GachaTable table)
		{
			int total = 0;
			foreach (LotteryEntry entry in table.lottery)
			{
				total += entry.weight;
			}
			int roll = random.Next(total);
			foreach (LotteryEntry entry in table.lottery)
			{
				roll -= entry.weight;
				if (roll < 0)
				{
					return entry.card_id;
				}
			}
			return table.lottery[table.lottery.Count - 1].card_id;
		}

		/// <summary>A drawn card adds one to the player's level-1 copy of it, else joins as a new owned card.</summary>
		static void AddCard(PlayerState p, int cardId)
		{
			int index = 0;
			foreach (UserCardData card in p.Cards)
			{
				if (card.card_id == cardId && card.card_lv == 1 && card.premium == 0)
				{
					card.num++;
					return;
				}
				index = Math.Max(index, card.index);
			}
			UserCardData added = new UserCardData();
			added.index = index + 1;
			added.card_id = cardId;
			added.card_lv = 1;
			added.num = 1;
			p.Cards.Add(added);
		}
	}
}
