// Stand-in for the game's server: the main page (hom1210: banners and missions), mission rewards (msn1210) and the
// store's product list (pnt1111).
using System;
using System.Collections.Generic;

namespace GameServer
{
	public partial class PlayerState
	{
		/// <summary>Mission id -> the day (yyyyMMdd) its reward was claimed; a daily mission counts only today's claim.</summary>
		public Dictionary<int, string> MissionClaims = new Dictionary<int, string>();
		/// <summary>When the limited sale offered to this player ends; set at the first product list.</summary>
		public DateTime SaleEnds;
	}

	public partial class Server
	{
		/// <summary>A mission: what it asks (its progress read from the player's state) and its reward.</summary>
		class Mission
		{
			public int Id;
			public string Group;
			public string Name;
			public string Sum;
			public int Bias;
			public Func<PlayerState, Server, int> Progress;
			public string RewardType;
			public int RewardId;
			public int RewardCount;
		}

		/// <summary>
		/// The missions: mission_group DAILY (claimed again each day), UNIQUE (achievements) and EVENT. Reward ids are those of
		/// data/bundles/csv.json (item, cardstatus).
		/// </summary>
		static readonly Mission[] Missions =
		{
			new Mission { Id = 101, Group = "DAILY", Name = "ログイン", Sum = "ゲームにログインしよう", Bias = 1, Progress = (p, s) => 1, RewardType = ItemType.mGold, RewardCount = 500 },
			new Mission { Id = 102, Group = "DAILY", Name = "ログインボーナス", Sum = "ログインボーナスを受け取ろう", Bias = 1, Progress = (p, s) => p.BonusDay == s.Today.ToString("yyyyMMdd") ? 1 : 0, RewardType = ItemType.mItem, RewardId = 1, RewardCount = 1 },
			new Mission { Id = 201, Group = "UNIQUE_CARD", Name = "カードコレクター", Sum = "カードを10種類集めよう", Bias = 10, Progress = (p, s) => p.Cards.Count, RewardType = ItemType.mCrystal, RewardCount = 10 },
			new Mission { Id = (int)MISSIONID.NUMBER_OF_POSSESSION_CARD_20, Group = "UNIQUE_CARD", Name = "カードマスター", Sum = "カードを20種類集めよう", Bias = 20, Progress = (p, s) => p.Cards.Count, RewardType = ItemType.mCraftPoint1, RewardCount = 100 },
			new Mission { Id = (int)MISSIONID.USER_LEVEL_10, Group = "UNIQUE_LEVEL", Name = "成長の証", Sum = "ユーザーレベル10を達成しよう", Bias = 10, Progress = (p, s) => p.Lv, RewardType = ItemType.mGachaTicket, RewardCount = 1 },
			new Mission { Id = 301, Group = "EVENT_LOGIN", Name = "イベント参加", Sum = "イベント期間中にログインしよう", Bias = 1, Progress = (p, s) => p.EventBonusDays, RewardType = ItemType.mGold, RewardCount = 1000 },
			new Mission { Id = 302, Group = "EVENT_LOGIN", Name = "皆勤賞", Sum = "イベント期間中に5日ログインしよう", Bias = 5, Progress = (p, s) => p.EventBonusDays, RewardType = ItemType.mCard, RewardId = 1010, RewardCount = 1 },
		};

		/// <summary>hom1210: the banners, each with a link SceneController.JumpLink follows (a scene name, or an http address for the browser).</summary>
		static readonly BannerData[] Banners =
		{
			new BannerData { banner_id = 1, image = "banner_gacha_01.png", link = "GACHA" },
			new BannerData { banner_id = 2, image = "banner_challenge_01.png", link = "CHALLENGE:1" },
			new BannerData { banner_id = 3, image = "banner_news_01.png", link = "https://www.game.example/news/" },
		};

		/// <summary>pnt1111: the gem packs (ItemDataManager.GetGemImage's product ids) and the 72-hour limited pack.</summary>
		static readonly int[] GemPacks = { 5, 30, 65, 240, 370, 750 };
		const string ProductPrefix = "com.zaltarix.darma.";
		static readonly TimeSpan SaleTime = TimeSpan.FromHours(72);

		void AddMainPageHandlers()
		{
			handlers["hom1210"] = Hom1210;
			handlers["msn1210"] = Msn1210;
			handlers["pnt1111"] = Pnt1111;
		}

		object Hom1210(Request request)
		{
			NodeDataHOM1210 data = new NodeDataHOM1210();
			data.result = 1;
			data.user_mission_data = MissionRows(request.Player);
			data.user_mission_clear_num = data.user_mission_data.FindAll(m => m.achieved == 1).Count;
			data.banner_data = new List<BannerData>(Banners);
			data.user_item_data = request.Player.Items;
			return data;
		}

		/// <summary>Claims the rewards of the listed missions that are achieved and not yet claimed; the others are left as they are.</summary>
		object Msn1210(Request request)
		{
			PlayerState p = request.Player;
			NodeDataMSN1210 data = new NodeDataMSN1210();
			data.reward_data = new List<RewardData>();
			List<UserMissionData> rows = MissionRows(p);
			foreach (int id in MissionIds(request))
			{
				UserMissionData row = rows.Find(m => m.mission_id == id);
				if (row == null || row.achieved != 1)
				{
					continue;
				}
				p.Give(row.reward_type, row.reward_id, row.reward_count);
				p.MissionClaims[id] = Today.ToString("yyyyMMdd");
				data.reward_data.Add(new RewardData { type = row.reward_type, id = row.reward_id, num = row.reward_count });
			}
			data.result = 1;
			data.user_mission_data = MissionRows(p);
			data.user_mission_clear_num = data.user_mission_data.FindAll(m => m.achieved == 1).Count;
			if (data.reward_data.Count > 0)
			{
				data.reward_type = data.reward_data[0].type;
				data.reward_id = data.reward_data[0].id;
				data.reward_count = data.reward_data[0].num;
			}
			return data;
		}

		object Pnt1111(Request request)
		{
			NodeDataPNT1111 data = new NodeDataPNT1111();
			data.result = 1;
			data.price = GemPackRows(request.Player);
			return data;
		}

		/// <summary>The gem packs with how many of each the player has bought (pnt1211).</summary>
		List<ShopData> GemPackRows(PlayerState p)
		{
			if (p.SaleEnds == DateTime.MinValue)
			{
				p.SaleEnds = DateTime.Now + SaleTime;
			}
			List<ShopData> price = new List<ShopData>();
			foreach (int gems in GemPacks)
			{
				price.Add(new ShopData { product_id = ProductPrefix + "j" + gems, item_name = "ジェム" + gems + "個", item_description = "ジェムを" + gems + "個購入します", num = gems, shop_type = 1 });
			}
			int left = (int)Math.Max(0, (p.SaleEnds - DateTime.Now).TotalSeconds);
			price.Add(new ShopData { product_id = ProductPrefix + "jpack", item_name = "72時間限定パック", item_description = "ジェム100個とゴールドのお得なパック（お一人様1回限り）", num = 100, buy_limit = 1, is_time_limit = 1, expire_time = left, shop_type = 2, confirm_type = 1 });
			price.ForEach(row => row.buy_count = p.GemPurchases.FindAll(bought => bought.ProductId == row.product_id).Count);
			return price;
		}

		/// <summary>Every mission with the player's progress: achieved 0 in progress, 1 reward waiting, 2 claimed.</summary>
		List<UserMissionData> MissionRows(PlayerState p)
		{
			string today = Today.ToString("yyyyMMdd");
			List<UserMissionData> rows = new List<UserMissionData>();
			foreach (Mission m in Missions)
			{
				string claimed;
				bool done = p.MissionClaims.TryGetValue(m.Id, out claimed) && (m.Group != "DAILY" || claimed == today);
				int num = Math.Min(m.Progress(p, this), m.Bias);
				rows.Add(new UserMissionData
				{
					mission_id = m.Id,
					name = m.Name,
					mission_group = m.Group,
					sum = m.Sum,
					bias = m.Bias,
					num = num,
					achieved = done ? 2 : num >= m.Bias ? 1 : 0,
					category = m.Group,
					reward_type = m.RewardType,
					reward_id = m.RewardId,
					reward_count = m.RewardCount,
				});
			}
			return rows;
		}

		static List<int> MissionIds(Request request)
		{
			List<int> ids = new List<int>();
			if (((System.Collections.IDictionary)request.Param).Contains("mission_id") && request.Param["mission_id"].IsArray)
			{
				foreach (LitJson.JsonData id in request.Param["mission_id"])
				{
					ids.Add((int)id);
				}
			}
			return ids;
		}
	}
}
