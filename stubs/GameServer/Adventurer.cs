// Stand-in for the game's server: the adventurer league (leg1110, leg1210, leg1220, leg1230). A season is the
// stand-in's day: a search gives the rivals of the player's floor (data/league.json, their decks the master data's
// enemydeck rows), each fought once; enough wins move the player up a floor; the season's reward is given once,
// when every rival is fought, the day is past, or the setting GAME_SERVER_LEAGUE_OVER=1 ends it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;

namespace GameServer
{
	public partial class PlayerState
	{
		/// <summary>The league floor (rank), from 1.</summary>
		public int LeagueRank = 1;
		/// <summary>The season's day (yyyyMMdd), the floor its rivals come from, and its rivals; null before the first search.</summary>
		public string LeagueSeason;
		public int LeagueFloor;
		public List<MatchingListLEG1110> LeagueRivals;
		/// <summary>The season's wins and losses, whether it moved the player up, its reward (0 until given).</summary>
		public int LeagueWins;
		public int LeagueLosses;
		public bool LeagueRankUp;
		public int LeagueReward;
		/// <summary>The rival of the battle leg1210 started (0 for none).</summary>
		public int LeagueMatch;
	}

	public partial class Server
	{
		/// <summary>node_head.battle_type of a league battle still to be reported (LoginSystem sends leg1220 then).</summary>
		public const int LeagueBattle = 35;
		/// <summary>battle_status of a rival: not fought, won, lost; closed when the season ended before the battle.</summary>
		public const int RivalOpen = 1;
		public const int RivalWon = 2;
		public const int RivalLost = 3;
		public const int RivalClosed = 0;

		/// <summary>The season of today is over (GAME_SERVER_LEAGUE_OVER=1): its rivals left can't be fought, its reward is due.</summary>
		public bool LeagueOver = Settings.EnvInt("GAME_SERVER_LEAGUE_OVER", 0) != 0;

		JsonData league;

		void AddAdventurerHandlers()
		{
			handlers["leg1110"] = Leg1110;
			handlers["leg1210"] = Leg1210;
			handlers["leg1220"] = Leg1220;
			handlers["leg1230"] = Leg1230;
		}

		/// <summary>
		/// The player's floor and season. With no season, or a past one whose reward was given, a search gives the
		/// floor's rivals (is_matching 1). Once the season is over the rivals not fought are closed.
		/// </summary>
		object Leg1110(Request request)
		{
			PlayerState p = request.Player;
			NodeDataLEG1110 data = new NodeDataLEG1110();
			if (p.LeagueSeason == null || p.LeagueReward > 0 && p.LeagueSeason != Today.ToString("yyyyMMdd"))
			{
				p.LeagueSeason = Today.ToString("yyyyMMdd");
				p.LeagueFloor = p.LeagueRank;
				p.LeagueRivals = new List<MatchingListLEG1110>();
				JsonData rivals = Floor(p.LeagueFloor)["rivals"];
				for (int i = 0; i < rivals.Count; i++)
				{
					p.LeagueRivals.Add(new MatchingListLEG1110 { number = i + 1, name = (string)rivals[i]["name"], battle_status = RivalOpen });
				}
				p.LeagueWins = p.LeagueLosses = p.LeagueReward = 0;
				p.LeagueRankUp = false;
				data.is_matching = 1;
			}
			if (SeasonOver(p))
			{
				p.LeagueRivals.ForEach(r => r.battle_status = r.battle_status == RivalOpen ? RivalClosed : r.battle_status);
			}
			JsonData floor = Floor(p.LeagueFloor);
			data.result = 1;
			data.rank = p.LeagueRank.ToString();
			data.rankup_win = floor["rankup_win"].ToString();
			data.league_reward_info = new LeagueRewardInfoLEG1110();
			data.league_reward_info.league_item_id = (int)league["item_id"];
			data.league_reward_info.league_item_num = p.LeagueReward > 0 ? p.LeagueReward : (int)floor["item_num"];
			data.league_reward_info.received = p.LeagueReward > 0 ? 1 : 0;
			data.matching_list = p.LeagueRivals;
			return data;
		}

		/// <summary>
		/// Starts the battle against an open rival of the season with the player's deck: the AIPLAYER set-up BattleMain
		/// reads, the player's job and deck against the rival's job at the floor's level and its enemydeck cards.
		/// </summary>
		object Leg1210(Request request)
		{
			PlayerState p = request.Player;
			UserDeckData deck = p.Decks.Find(d => d.deck_id == request.Int("deck_id"));
			MatchingListLEG1110 rival = p.LeagueRivals == null ? null : p.LeagueRivals.Find(r => r.number == request.Int("matching_number"));
			Dictionary<string, object> data = new Dictionary<string, object>();
			if (deck == null || rival == null || rival.battle_status != RivalOpen || SeasonOver(p))
			{
				data["result"] = 0;
				return data;
			}
			p.LeagueMatch = rival.number;
			p.BattleType = LeagueBattle;
			JsonData floor = Floor(p.LeagueFloor);
			JsonData rivalRow = floor["rivals"][rival.number - 1];
			UserJobData job = Job(p, deck.job_id);
			List<object> enemyHand = new List<object>();
			List<object> enemyRest = new List<object>();
			foreach (JsonData row in Rows("enemydeck", "enemyDeckData"))
			{
				if ((int)row["enemy_id"] != (int)rivalRow["deck"])
				{
					continue;
				}
				for (int i = 0; ((IDictionary)row).Contains("card_id" + i); i++)
				{
					(enemyHand.Count < HandSize ? enemyHand : enemyRest).Add(BattleCard((int)row["card_id" + i], (int)row["card_lv" + i], 2001 + i));
				}
			}
			data["result"] = 1;
			Deal(data, p, deck);
			data["pc_status"] = Fighter(1, p.Name, deck.job_id, job.job_type, job.lv, 1001);
			data["npc_status"] = Fighter(2, rival.name, (int)rivalRow["job_id"], JobType((int)rivalRow["job_id"]), (int)floor["lv"], 1002);
			data["enemy_hand_cards"] = new Dictionary<string, object> { { "cardarray", enemyHand } };
			data["enemy_deck_cards"] = new Dictionary<string, object> { { "cardarray", enemyRest } };
			return data;
		}

		/// <summary>
		/// Reports the started battle: a win (win 1) marks the rival won and counts to the season, the floor's rankup_win
		/// wins move the player up one floor (once a season, not past the last); anything else is a loss. Nothing started: nothing moves.
		/// </summary>
		object Leg1220(Request request)
		{
			PlayerState p = request.Player;
			NodeDataLEG1220 data = new NodeDataLEG1220();
			MatchingListLEG1110 rival = p.LeagueMatch == 0 ? null : p.LeagueRivals.Find(r => r.number == p.LeagueMatch);
			p.LeagueMatch = 0;
			p.BattleType = 0;
			if (rival == null)
			{
				data.result = 0;
				return data;
			}
			if (request.Int("win") == Won)
			{
				rival.battle_status = RivalWon;
				p.LeagueWins++;
				if (!p.LeagueRankUp && p.LeagueWins >= (int)Floor(p.LeagueFloor)["rankup_win"] && FloorOf(p.LeagueRank + 1) != null)
				{
					p.LeagueRankUp = true;
					p.LeagueRank++;
				}
			}
			else
			{
				rival.battle_status = RivalLost;
				p.LeagueLosses++;
			}
			data.result = 1;
			return data;
		}

		/// <summary>
		/// The season's reward, given once the season is over: the league item, the floor's item_num shared out by the
		/// rivals beaten (at least 1), and on a move up the floor's rank_up rewards. Before that, or a second time, result 0.
		/// </summary>
		object Leg1230(Request request)
		{
			PlayerState p = request.Player;
			NodeDataLEG1230 data = new NodeDataLEG1230();
			data.league_battle_result = new LeagueBattleResultLEG1230 { win = p.LeagueWins, lose = p.LeagueLosses };
			data.rank = p.LeagueRank;
			data.rank_up = p.LeagueRankUp ? 1 : 0;
			data.reward = new RewardLEG1230 { lw_reward = new LwRewardLEG1230[0], lr_reward = new LrRewardLEG1230[0] };
			data.user_item_data = p.Items;
			if (p.LeagueSeason == null || p.LeagueReward > 0 || !SeasonOver(p))
			{
				return data;
			}
			JsonData floor = Floor(p.LeagueFloor);
			p.LeagueReward = Math.Max(1, (int)floor["item_num"] * p.LeagueWins / p.LeagueRivals.Count);
			p.Give(ItemType.mItem, (int)league["item_id"], p.LeagueReward);
			data.reward.lw_reward = new[] { new LwRewardLEG1230 { reward_type = ItemType.mItem, reward_id = (int)league["item_id"], reward_count = p.LeagueReward, reward_status = 1 } };
			List<LrRewardLEG1230> rankUp = new List<LrRewardLEG1230>();
			for (int i = 0; p.LeagueRankUp && i < floor["rank_up"].Count; i++)
			{
				JsonData row = floor["rank_up"][i];
				p.Give((string)row["reward_type"], (int)row["reward_id"], (int)row["reward_count"]);
				rankUp.Add(new LrRewardLEG1230 { reward_type = (string)row["reward_type"], reward_id = row["reward_id"].ToString(), reward_count = row["reward_count"].ToString(), reward_status = "1" });
			}
			data.reward.lr_reward = rankUp.ToArray();
			data.result = 1;
			return data;
		}

		/// <summary>Over when every rival is fought, its day is past, or the setting ends it.</summary>
		bool SeasonOver(PlayerState p)
		{
			return LeagueOver || p.LeagueSeason != Today.ToString("yyyyMMdd") || !p.LeagueRivals.Exists(r => r.battle_status == RivalOpen);
		}

		/// <summary>The floor's row of data/league.json, the last one past its end.</summary>
		JsonData Floor(int rank)
		{
			return FloorOf(rank) ?? league["floors"][league["floors"].Count - 1];
		}

		JsonData FloorOf(int rank)
		{
			if (league == null)
			{
				league = JsonMapper.ToObject(File.ReadAllText(Path.Combine(DataDir, "league.json")));
				ItemNames[(int)league["item_id"]] = ItemName((int)league["item_id"]);
			}
			for (int i = 0; i < league["floors"].Count; i++)
			{
				if ((int)league["floors"][i]["rank"] == rank)
				{
					return league["floors"][i];
				}
			}
			return null;
		}

		string ItemName(int id)
		{
			foreach (JsonData row in Rows("item", "itemData"))
			{
				if ((int)row["item_id"] == id)
				{
					return (string)row["name"];
				}
			}
			return null;
		}

		string JobType(int jobId)
		{
			foreach (JsonData row in Rows("job_status", "jobData"))
			{
				if ((int)row["JOB_ID"] == jobId)
				{
					return (string)row["JOB_TYPE"];
				}
			}
			return null;
		}

		/// <summary>One side of an AIPLAYER battle as BattleMain reads it: its job, with the job level's HP.</summary>
		Dictionary<string, object> Fighter(int player, string name, int jobId, string jobType, int lv, int index)
		{
			JsonData level = JobLevel(jobType, lv);
			return new Dictionary<string, object>
			{
				{ "player", player }, { "group", player }, { "name", name }, { "job_id", jobId }, { "def", (int)level["HP"] },
				{ "index", index }, { "lv", lv }, { "lv_const", (double)level["LV_CONST"] },
			};
		}

		static Dictionary<string, object> BattleCard(int cardId, int lv, int index)
		{
			return new Dictionary<string, object> { { "card", new Dictionary<string, object> { { "card_id", cardId }, { "lv", lv }, { "index", index } } } };
		}
	}
}
