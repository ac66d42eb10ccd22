// Stand-in for the game's server: the arcade's codes (acd1110, acd1120, lby1210, lby1220, lby1230, abt1210,
// abt1220, mbt1240, rep1110, rep1120, rep1130, rep1210), answered from the players it holds and data/arcade.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;

namespace GameServer
{
	public partial class PlayerState
	{
		/// <summary>Grade points (trophies) of the arcade season; the grade follows from them.</summary>
		public int GradePoint;
		/// <summary>The highest grade reached, whose reaching rewards were given.</summary>
		public int ArcadeBestGrade = 1;
		/// <summary>Wins in a row.</summary>
		public int ArcadeStreak;
		/// <summary>The lobby the player waits in (31 casual, 32 ranked; 0 none) and the polls answered since.</summary>
		public int LobbyType;
		public int LobbyPolls;
		/// <summary>The deck the player takes into a battle against another player (lby1210, prm1262).</summary>
		public int ArcadeDeckId;
		/// <summary>The AI battle abt1210 set up, its battle type, and the last reported result (mbt1240).</summary>
		public Dictionary<string, object> ArcadeBattle;
		public int ArcadeBattleType;
		public NodeDataMBT1240 ArcadeResult;
	}

	/// <summary>A kept battle: its list entry, the grade its player held, its set-up and its acts.</summary>
	public class Replay
	{
		public RepReplayList Entry;
		public string Owner;
		public int Grade;
		public Dictionary<string, object> SetUp;
		public object Acts;
	}

	public partial class Server
	{
		/// <summary>lby1220: no opponent found; lby1230: not in the lobby; rep1110/rep1130: no replays.</summary>
		public const int ResultNoOpponent = 16;
		public const int ResultNotWaiting = 14;
		public const int ResultNoReplay = 14;
		const int ArcadeRankingPage = 30;
		const int Legend = 11;
		const int RankedMatch = 32;

		JsonData arcade;
		readonly List<Replay> replays = new List<Replay>();

		void AddArcadeHandlers()
		{
			handlers["acd1110"] = Acd1110;
			handlers["acd1120"] = Acd1120;
			handlers["lby1210"] = Lby1210;
			handlers["lby1220"] = Lby1220;
			handlers["lby1230"] = Lby1230;
			handlers["abt1210"] = Abt1210;
			handlers["abt1220"] = Abt1220;
			handlers["mbt1240"] = Mbt1240;
			handlers["rep1110"] = Rep1110;
			handlers["rep1130"] = Rep1130;
			handlers["rep1120"] = ReplayData;
			handlers["rep1210"] = ReplayData;
			AddArcadeRoomHandlers();
		}

		JsonData Arcade
		{
			get
			{
				if (arcade == null)
				{
					arcade = JsonMapper.ToObject(File.ReadAllText(Path.Combine(DataDir, "arcade.json")));
				}
				return arcade;
			}
		}

		/// <summary>The grade of these points: 1, and one more for each grade_points step reached (11 is LEGEND).</summary>
		public int Grade(int point)
		{
			int grade = 1;
			for (int i = 1; i < Arcade["grade_points"].Count; i++)
			{
				grade += point >= (int)Arcade["grade_points"][i] ? 1 : 0;
			}
			return grade;
		}

		/// <summary>The players by points, most first (the same points by name); a player's ranking is its place from 1.</summary>
		List<PlayerState> Ranking()
		{
			return Players.OrderByDescending(p => p.GradePoint).ThenBy(p => p.Name, StringComparer.Ordinal).ThenBy(p => p.Guid, StringComparer.Ordinal).ToList();
		}

		int PointL(int point)
		{
			return Math.Max(0, point - (int)Arcade["grade_points"][Legend - 1]);
		}

		/// <summary>The season (from today for season_days), the player's grade, points and ranking, and the three reward tables.</summary>
		object Acd1110(Request request)
		{
			PlayerState p = request.Player;
			NodeDataACD1110 data = new NodeDataACD1110();
			data.result = 1;
			data.event_status = 1;
			data.grade = Grade(p.GradePoint);
			data.point = p.GradePoint;
			data.point_l = PointL(p.GradePoint);
			data.ranking = Ranking().IndexOf(p) + 1;
			DateTimeOffset open = new DateTimeOffset(Today.Date, TimeSpan.Zero);
			data.open_date = (int)open.ToUnixTimeSeconds();
			data.close_date = open.AddDays((int)Arcade["season_days"]).ToUnixTimeSeconds();
			data.reward = new Reward();
			data.reward.ng_reward = new List<RewardDefault>();
			data.reward.g_reward = GradeRewards("grade_reward");
			data.reward.gr_reward = GradeRewards("evaluation_reward");
			data.reward.r_reward = new List<RankingReward>();
			foreach (JsonData row in Arcade["ranking_reward"])
			{
				data.reward.r_reward.Add(new RankingReward { upper = (string)row["upper"], lower = (string)row["lower"], reward = new List<RewardDefault> { ArcadeReward(row) } });
			}
			return data;
		}

		List<GradeReward> GradeRewards(string table)
		{
			List<GradeReward> list = new List<GradeReward>();
			foreach (JsonData row in Arcade[table])
			{
				int grade = (int)row["grade"];
				list.Add(new GradeReward { grade = grade, grade_name = (string)Arcade["grade_names"][grade - 1], reward = new List<RewardDefault> { ArcadeReward(row) } });
			}
			return list;
		}

		static RewardDefault ArcadeReward(JsonData row)
		{
			return new RewardDefault { type = (string)row["type"], id = (int)row["id"], num = (int)row["num"] };
		}

		/// <summary>
		/// A page of ArcadeRankingPage places: type 0 the LEGEND grade's players, type 1 everyone (offset 0: the page the
		/// player stands on). total_num counts the players of the view.
		/// </summary>
		object Acd1120(Request request)
		{
			PlayerState p = request.Player;
			List<PlayerState> ranking = Ranking();
			List<PlayerState> view = request.Int("type") == 0 ? ranking.Where(r => Grade(r.GradePoint) == Legend).ToList() : ranking;
			int page = request.Int("type") == 1 && request.Int("offset") == 0 ? Math.Max(0, view.IndexOf(p)) / ArcadeRankingPage : request.Int("offset");
			NodeDataACD1120 data = new NodeDataACD1120();
			data.result = 1;
			data.total_num = view.Count;
			data.arcade_ranking = new List<ArcadeRanking>();
			foreach (PlayerState r in view.Skip(page * ArcadeRankingPage).Take(ArcadeRankingPage))
			{
				UserDeckData deck = r.Decks.FirstOrDefault();
				data.arcade_ranking.Add(new ArcadeRanking
				{
					ranking = ranking.IndexOf(r) + 1, point = r.GradePoint, name = r.Name, lv = r.Lv,
					job_id = deck == null ? 0 : deck.job_id, own_type = r == p ? 1 : 0,
				});
			}
			return data;
		}

		/// <summary>Enters the lobby of the battle type (31 casual, 32 ranked) with the deck of deck_id.</summary>
		object Lby1210(Request request)
		{
			PlayerState p = request.Player;
			p.LobbyType = request.Int("battle_type");
			p.LobbyPolls = 0;
			p.ArcadeDeckId = request.Int("deck_id");
			return new NodeDataLBY1210 { result = 1 };
		}

		/// <summary>
		/// The lobby's poll: a second player waits in the same lobby: is_start 1 (their battle is the socket's); none
		/// after match_polls polls: ResultNoOpponent, and the client goes on to an AI battle; else keep waiting.
		/// </summary>
		object Lby1220(Request request)
		{
			PlayerState p = request.Player;
			NodeDataLBY1220 data = new NodeDataLBY1220();
			data.result = 1;
			if (p.LobbyType == 0)
			{
				data.result = ResultNotWaiting;
			}
			else if (Players.Exists(o => o != p && o.LobbyType == p.LobbyType))
			{
				data.is_start = 1;
			}
			else if (++p.LobbyPolls >= (int)Arcade["match_polls"])
			{
				data.result = ResultNoOpponent;
			}
			return data;
		}

		/// <summary>Leaves the lobby; ResultNotWaiting when the player was not in one.</summary>
		object Lby1230(Request request)
		{
			PlayerState p = request.Player;
			NodeDataLBY1230 data = new NodeDataLBY1230();
			data.result = p.LobbyType == 0 ? ResultNotWaiting : 1;
			p.ArcadeBattleType = p.LobbyType;
			p.LobbyType = 0;
			return data;
		}

		/// <summary>
		/// The AIARCADE set-up BattleMain reads: the player's job and deck against an AI player drawn from the master
		/// data, a job of job_status at the player's job level with a deck of enemydeck.
		/// </summary>
		object Abt1210(Request request)
		{
			PlayerState p = request.Player;
			UserDeckData deck = p.Decks.Find(d => d.deck_id == request.Int("deck_id")) ?? p.Decks.FirstOrDefault();
			Dictionary<string, object> data = new Dictionary<string, object>();
			if (deck == null)
			{
				data["result"] = 0;
				return data;
			}
			UserJobData job = Job(p, deck.job_id);
			JsonData jobs = Rows("job_status", "jobData");
			JsonData aiJob = jobs[random.Next(jobs.Count)];
			JsonData decks = Rows("enemydeck", "enemyDeckData");
			JsonData aiDeck = decks[random.Next(decks.Count)];
			List<object> aiHand = new List<object>();
			List<object> aiRest = new List<object>();
			for (int i = 0; aiDeck.ContainsKey("card_id" + i); i++)
			{
				(aiHand.Count < HandSize ? aiHand : aiRest).Add(BattleCard((int)aiDeck["card_id" + i], (int)aiDeck["card_lv" + i], 2001 + i));
			}
			data["result"] = 1;
			Deal(data, p, deck);
			data["pc_status"] = Fighter(1, p.Name, deck.job_id, job.job_type, job.lv, 1001);
			data["npc_status"] = Fighter(2, (string)aiJob["NAME"], (int)aiJob["JOB_ID"], (string)aiJob["JOB_TYPE"], job.lv, 1002);
			data["enemy_hand_cards"] = new Dictionary<string, object> { { "cardarray", aiHand } };
			data["enemy_deck_cards"] = new Dictionary<string, object> { { "cardarray", aiRest } };
			p.ArcadeBattle = data;
			return data;
		}

		/// <summary>
		/// Reports the AI battle abt1210 set up (win 1 won, 2 lost, 0 drawn): a ranked battle moves the grade points
		/// (win_point up, lose_point down, not below 0), each battle pays its gold, a grade reached for the first
		/// time pays its reward, and the battle is kept as the player's replay. Nothing set up: result 0.
		/// </summary>
		object Abt1220(Request request)
		{
			PlayerState p = request.Player;
			if (p.ArcadeBattle == null)
			{
				return new NodeDataMBT1240 { result = 0, reward = new RewardMBT1240() };
			}
			int win = request.Int("win");
			int before = Grade(p.GradePoint);
			NodeDataMBT1240 data = Settle(p, win);
			Keep(p, before, win, request.Param["battle_log"], request.Param["actarray"]);
			p.ArcadeBattle = null;
			return data;
		}

		/// <summary>The player's arcade result of a battle of its ArcadeBattleType, kept for mbt1240.</summary>
		NodeDataMBT1240 Settle(PlayerState p, int win)
		{
			NodeDataMBT1240 data = new NodeDataMBT1240();
			data.reward = new RewardMBT1240 { j_exp = new List<JExp>(), j_reward = new List<RewardDefault>(), w_reward = new List<RewardDefault>(), s_reward = new List<RewardDefault>(), p_reward = new List<RewardDefault>(), g_reward = new List<RewardDefault>(), dw_reward = new List<RewardDefault>() };
			int before = Grade(p.GradePoint);
			if (p.ArcadeBattleType == RankedMatch)
			{
				int point = win == 1 ? (int)Arcade["win_point"] : win == 2 ? -Math.Min(p.GradePoint, (int)Arcade["lose_point"]) : 0;
				p.GradePoint += point;
				data.reward.point = point;
			}
			p.ArcadeStreak = win == 1 ? p.ArcadeStreak + 1 : 0;
			data.reward.gold = win == 1 ? (int)Arcade["win_gold"] : (int)Arcade["lose_gold"];
			p.Gold += data.reward.gold;
			data.reward.w_reward.Add(new RewardDefault { type = ItemType.mGold, num = data.reward.gold });
			int grade = Grade(p.GradePoint);
			foreach (JsonData row in Arcade["grade_reward"])
			{
				if ((int)row["grade"] > p.ArcadeBestGrade && (int)row["grade"] <= grade)
				{
					data.reward.g_reward.Add(ArcadeReward(row));
					p.Give((string)row["type"], (int)row["id"], (int)row["num"]);
				}
			}
			p.ArcadeBestGrade = Math.Max(p.ArcadeBestGrade, grade);
			data.result = 1;
			data.win = win;
			data.gold = p.Gold;
			data.grade = grade;
			data.grade_promote = grade > before ? 1 : grade < before ? 2 : 0;
			data.point = p.GradePoint;
			data.point_l = PointL(p.GradePoint);
			data.ranking = Ranking().IndexOf(p) + 1;
			data.streak = p.ArcadeStreak;
			data.user_job_data = p.Jobs;
			p.ArcadeResult = data;
			return data;
		}

		/// <summary>
		/// The last arcade battle's result, as it was settled, which ends the player's battle; ResultNoMatch when there
		/// is none (a battle cancelled).
		/// </summary>
		object Mbt1240(Request request)
		{
			PlayerState p = request.Player;
			if (p.ArcadeResult != null)
			{
				p.BattleType = 0;
				p.BattleScene = 0;
			}
			return p.ArcadeResult ?? new NodeDataMBT1240 { result = ResultNoMatch };
		}

		/// <summary>
		/// Keeps the reported battle: its set-up as a replay plays it (both sides as players) and its acts. The log
		/// gives the player's last HP; the AI's is 0 when it lost, else its HP at the start.
		/// </summary>
		void Keep(PlayerState p, int grade, int win, JsonData log, JsonData acts)
		{
			Dictionary<string, object> setUp = new Dictionary<string, object>(p.ArcadeBattle);
			Dictionary<string, object> pc = (Dictionary<string, object>)setUp["pc_status"];
			Dictionary<string, object> npc = (Dictionary<string, object>)setUp["npc_status"];
			setUp["pc_status"] = new List<object> { pc, npc };
			setUp.Remove("npc_status");
			Replay replay = new Replay { Owner = p.Guid, Grade = grade, SetUp = setUp, Acts = MiniJSON.Json.Deserialize(acts.ToJson()) };
			replay.Entry = new RepReplayList
			{
				replay_id = replays.Count + 1, battle_type = p.ArcadeBattleType, home_group = 1, home_player = 0,
				winner = win == 1 ? 1 : win == 2 ? 2 : 0, start_date = Today.ToString("yyyy/MM/dd HH:mm"),
				group_list = new List<RepGroupList> { Side(pc, p.UserCode), Side(npc, "") },
			};
			replay.Entry.group_list[0].last_hp = (int)log["player_hp"];
			replay.Entry.group_list[1].last_hp = win == 1 ? 0 : (int)npc["def"];
			replays.Add(replay);
		}

		static RepGroupList Side(Dictionary<string, object> player, string userCode)
		{
			RepPlayerList one = new RepPlayerList { player = (int)player["player"], name = (string)player["name"], job_id = (int)player["job_id"], user_code = userCode, deck_cards = new List<RepDeckCards>() };
			return new RepGroupList { group = (int)player["group"], player_list = new List<RepPlayerList> { one } };
		}

		/// <summary>The player's kept battles, newest first.</summary>
		object Rep1110(Request request)
		{
			List<RepReplayList> list = replays.Where(r => r.Owner == request.Player.Guid).Select(r => r.Entry).Reverse().ToList();
			return new NodeDataREP1110 { result = list.Count == 0 ? ResultNoReplay : 1, replay_list = list };
		}

		/// <summary>Every player's kept battles by the grade they were played at, the highest grade first, newest first.</summary>
		object Rep1130(Request request)
		{
			NodeDataREP1130 data = new NodeDataREP1130 { result = replays.Count == 0 ? ResultNoReplay : 1, grade_list = new List<RepGradeList>() };
			foreach (IGrouping<int, Replay> grade in replays.AsEnumerable().Reverse().GroupBy(r => r.Grade).OrderByDescending(g => g.Key))
			{
				data.grade_list.Add(new RepGradeList { grade = grade.Key, replay_list = grade.Select(r => r.Entry).ToList() });
			}
			return data;
		}

		/// <summary>rep1120 (own) and rep1210 (others'): a kept battle's set-up and acts for BattleMode.REPLAY; result 0 for an unknown id.</summary>
		object ReplayData(Request request)
		{
			Replay replay = replays.Find(r => r.Entry.replay_id == request.Int("replay_id"));
			if (replay == null)
			{
				return new Dictionary<string, object> { { "result", 0 } };
			}
			replay.Entry.view_count++;
			Dictionary<string, object> data = new Dictionary<string, object>(replay.SetUp);
			data["actarray"] = replay.Acts;
			return data;
		}
	}
}
