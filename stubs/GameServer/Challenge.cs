// Stand-in for the game's server: the challenge hub's codes (chl1110, chl1210, chl1220, chl1130), answered from the
// player's state, the master data's challenge and challenge_quest rows and the rewards of data/challenge.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using LitJson;

namespace GameServer
{
	public partial class PlayerState
	{
		/// <summary>The challenge quest chl1210 started and chl1220 reports (0 for none), and its deck.</summary>
		public int ChallengeId;
		public int ChallengeQuestId;
		public int ChallengeDeckId;
		/// <summary>challenge_id -> points won (the ranking's score), and battles won (advance_clear_num).</summary>
		public Dictionary<int, int> ChallengePoints = new Dictionary<int, int>();
		public Dictionary<int, int> ChallengeClears = new Dictionary<int, int>();
		/// <summary>Clear rewards given, as "challenge:clear_num"; each is given once.</summary>
		public HashSet<string> ChallengeRewardsGiven = new HashSet<string>();
	}

	/// <summary>One challenge of data/challenge.json: the event points a win gives, and its ranking and clear rewards.</summary>
	public class ChallengeRewards
	{
		public int challenge_id;
		public int points;
		public List<RankingRewardsCHL1110> ranking_rewards;
		public List<ClearNumRewardsCHL1110> clear_num_rewards;
	}

	public partial class Server
	{
		/// <summary>Rows of one ranking page (ChallengeRanking.CountPerPage).</summary>
		public const int RankingPage = 30;
		/// <summary>chl1130 type: the top players, or the players around the asking one.</summary>
		const int TopPlayers = 0;
		/// <summary>The turns a challenge quest's "win within" battle record allows.</summary>
		const int ChallengeTurns = 10;

		List<ChallengeRewards> challengeRewards;

		void AddChallengeHandlers()
		{
			handlers["chl1110"] = Chl1110;
			handlers["chl1210"] = Chl1210;
			handlers["chl1220"] = Chl1220;
			handlers["chl1130"] = Chl1130;
			foreach (JsonData row in Rows("item", "itemData"))
			{
				ItemNames[(int)row["item_id"]] = (string)row["name"];
			}
		}

		/// <summary>
		/// The challenges open on the stand-in's date (OPEN_DATE to CLOSE_DATE; one outside its window is not listed), each with
		/// the player's event items, rank, points, wins and records, and its rewards; and the records of their quests.
		/// </summary>
		object Chl1110(Request request)
		{
			PlayerState p = request.Player;
			NodeDataCHL1110 data = new NodeDataCHL1110();
			data.result = 1;
			data.challenge_list = new List<ChallengeList>();
			data.battle_record_list = new List<BattleRecordListChallenge>();
			foreach (JsonData row in Rows("challenge", "challengeData"))
			{
				if (Date(row["OPEN_DATE"]) > Today || Date(row["CLOSE_DATE"]) < Today)
				{
					continue;
				}
				int id = (int)row["CHALLENGE_ID"];
				ChallengeRewards rewards = Rewards(id);
				ChallengeList challenge = new ChallengeList();
				challenge.challenge_id = id;
				challenge.challenge_type = (int)row["CHALLENGE_TYPE"];
				challenge.spshop_id = (int)row["SPSHOP_ID"];
				challenge.event_item_id = (int)row["EVENT_ITEM_ID"];
				challenge.event_web_id = (int)row["EVENT_WEB_ID"];
				challenge.name = (string)row["NAME"];
				challenge.explain = (string)row["EXPLAIN"];
				challenge.summary = (string)row["SUMMARY"];
				challenge.banner_image = (string)row["BANNER_IMAGE"];
				challenge.open_date = (string)row["OPEN_DATE"];
				challenge.close_date = (string)row["CLOSE_DATE"];
				challenge.day = (int)row["DAY"];
				challenge.event_info = new EventInfoCHL1110();
				UserItemData item = p.Items.Find(i => i.item_id == challenge.event_item_id);
				challenge.event_info.event_item_num = item == null ? 0 : item.num;
				challenge.event_info.ranking = Ranked(id).IndexOf(p) + 1;
				challenge.event_info.ranking_point = Count(p.ChallengePoints, id);
				challenge.event_info.advance_clear_num = Count(p.ChallengeClears, id);
				challenge.event_info.ranking_rewards = rewards.ranking_rewards;
				challenge.event_info.clear_num_rewards = rewards.clear_num_rewards;
				foreach (JsonData quest in ChallengeQuests(id))
				{
					foreach (BattleRecordList record in Records(p, RecordRow(quest), null))
					{
						data.battle_record_list.Add(new BattleRecordListChallenge { challenge_id = id, quest_id = record.quest_id, status = record.status, index = record.index, name = record.name, sum = record.sum });
						challenge.event_info.record_clear_num += record.status;
					}
				}
				data.challenge_list.Add(challenge);
			}
			return data;
		}

		/// <summary>Starts a challenge quest with the deck, as qst1210 a battle quest: its LP spent (result 2 when short), the VSCPU set-up.</summary>
		object Chl1210(Request request)
		{
			PlayerState p = request.Player;
			int challengeId = request.Int("challenge_id");
			JsonData row = ChallengeQuests(challengeId).FirstOrDefault(q => (int)q["QUEST_ID"] == request.Int("quest_id"));
			UserDeckData deck = p.Decks.Find(d => d.deck_id == request.Int("deck_id"));
			Dictionary<string, object> data = new Dictionary<string, object>();
			if (row == null || deck == null)
			{
				data["result"] = 0;
				return data;
			}
			if (p.ActionPoint < (int)row["COST"])
			{
				data["result"] = ResultNoLp;
				return data;
			}
			p.ActionPoint -= (int)row["COST"];
			p.ChallengeId = challengeId;
			p.ChallengeQuestId = (int)row["QUEST_ID"];
			p.ChallengeDeckId = deck.deck_id;
			data["result"] = 1;
			return VsCpu(p, deck, (int)row["ENEMY_ID"], data);
		}

		/// <summary>
		/// Ends the started challenge quest. A win (win 1) pays the row's gold and job exp, the challenge's event points (as its
		/// event item), marks the quest cleared and counts the win; each clear reward reached and each battle record met
		/// for the first time is given once. A loss or a surrender gives nothing.
		/// </summary>
		object Chl1220(Request request)
		{
			PlayerState p = request.Player;
			int id = p.ChallengeId;
			JsonData row = ChallengeQuests(id).FirstOrDefault(q => (int)q["QUEST_ID"] == p.ChallengeQuestId);
			NodeDataCHL1220 data = new NodeDataCHL1220();
			data.reward = new RewardQST1220();
			data.reward.j_exp = new List<JExp> { new JExp() };
			data.reward.w_reward = new List<W_Reward>();
			data.reward.gs_reward = new List<GS_Reward>();
			data.battle_record_list = new List<BattleRecordList>();
			data.member = new List<Member>();
			data.user_challenge_data = p.Challenges;
			data.user_item_data = p.Items;
			data.user_job_data = p.Jobs;
			if (row == null)
			{
				data.result = 0;
				return data;
			}
			bool won = request.Int("win") == Won;
			UserDeckData deck = p.Decks.Find(d => d.deck_id == p.ChallengeDeckId);
			UserJobData job = deck == null ? null : Job(p, deck.job_id);
			data.battle_record_list = Records(p, RecordRow(row), won ? request.Param["battle_log"] : null);
			if (job != null)
			{
				data.reward.j_exp[0].job_type = job.job_type;
			}
			if (won)
			{
				if (job != null)
				{
					data.reward.j_exp[0].exp = (int)row["JOB_EXP"];
					AddJobExp(job, data.reward.j_exp[0].exp);
				}
				data.reward.gold = (int)row["GOLD"];
				p.Gold += data.reward.gold;
				if (!p.Challenges.Exists(c => c.challenge_id == id && c.quest_id == p.ChallengeQuestId))
				{
					data.reward.gs_reward = Surprise(p.ChallengeQuestId);
					p.Challenges.Add(new UserChallengeData { challenge_id = id, quest_id = p.ChallengeQuestId });
				}
				ChallengeRewards rewards = Rewards(id);
				JsonData challenge = Rows("challenge", "challengeData").Cast<JsonData>().First(c => (int)c["CHALLENGE_ID"] == id);
				if (rewards.points > 0)
				{
					p.ChallengePoints[id] = Count(p.ChallengePoints, id) + rewards.points;
					GiveReward(p, data.reward.w_reward, ItemType.mItem, (int)challenge["EVENT_ITEM_ID"], rewards.points);
				}
				p.ChallengeClears[id] = Count(p.ChallengeClears, id) + 1;
				foreach (ClearNumRewardsCHL1110 reached in rewards.clear_num_rewards.Where(r => r.clear_num <= p.ChallengeClears[id]))
				{
					if (p.ChallengeRewardsGiven.Add(id + ":" + reached.clear_num))
					{
						reached.reward.ForEach(r => GiveReward(p, data.reward.w_reward, r.type, r.id, r.num));
					}
				}
				PayRecords(p, data.battle_record_list, data.reward.w_reward);
			}
			p.ChallengeId = 0;
			data.result = 1;
			data.gold = p.Gold;
			return data;
		}

		/// <summary>
		/// A page of a challenge's ranking, of the players the stand-in holds with points in it, most points first: from the
		/// top (type 0), or from the rows around the asking player (type 1; none while the player has no points). offset is the page.
		/// </summary>
		object Chl1130(Request request)
		{
			PlayerState p = request.Player;
			int id = request.Int("challenge_id");
			List<PlayerState> ranked = Ranked(id);
			int first = 0;
			if (request.Int("type") != TopPlayers)
			{
				int mine = ranked.IndexOf(p);
				first = mine < 0 ? ranked.Count : Math.Max(0, mine - RankingPage / 2);
			}
			NodeDataCHL1130 data = new NodeDataCHL1130();
			data.result = 1;
			data.total_num = ranked.Count - first;
			data.challenge_ranking = new List<ChallengeRankingCHL1130>();
			for (int i = first + request.Int("offset") * RankingPage; i >= 0 && i < ranked.Count && data.challenge_ranking.Count < RankingPage; i++)
			{
				PlayerState one = ranked[i];
				UserDeckData deck = one.Decks.Find(d => d.deck_id == one.DeckDisplay);
				data.challenge_ranking.Add(new ChallengeRankingCHL1130
				{
					ranking = i + 1, point = one.ChallengePoints[id], name = one.Name, lv = one.Lv,
					job_id = deck == null ? 0 : deck.job_id, own_type = one == p ? 1 : 0,
				});
			}
			return data;
		}

		/// <summary>The players with points in the challenge, most first.</summary>
		List<PlayerState> Ranked(int challengeId)
		{
			return Players.Where(one => Count(one.ChallengePoints, challengeId) > 0)
				.OrderByDescending(one => one.ChallengePoints[challengeId]).ThenBy(one => one.UserCode).ToList();
		}

		static int Count(Dictionary<int, int> counts, int challengeId)
		{
			int count;
			return counts.TryGetValue(challengeId, out count) ? count : 0;
		}

		static void GiveReward(PlayerState p, List<W_Reward> given, string type, int id, int num)
		{
			p.Give(type, id, num);
			given.Add(new W_Reward { type = type, id = id, num = num });
		}

		IEnumerable<JsonData> ChallengeQuests(int challengeId)
		{
			return Rows("challenge_quest", "challengeQuestData").Cast<JsonData>().Where(q => (int)q["CHALLENGE_ID"] == challengeId);
		}

		/// <summary>A challenge quest as the battle-record rules read a quest row; its ids are apart from the quest map's.</summary>
		static JsonData RecordRow(JsonData quest)
		{
			JsonData row = new JsonData();
			row["QUEST_ID"] = (int)quest["QUEST_ID"];
			row["DIFFICULITY_ID"] = 0;
			row["TURN_ATTACK"] = ChallengeTurns;
			return row;
		}

		/// <summary>The rewards of data/challenge.json (read once) of a challenge; none when it has no entry.</summary>
		ChallengeRewards Rewards(int challengeId)
		{
			if (challengeRewards == null)
			{
				challengeRewards = JsonMapper.ToObject<List<ChallengeRewards>>(File.ReadAllText(Path.Combine(DataDir, "challenge.json")));
			}
			return challengeRewards.Find(r => r.challenge_id == challengeId)
				?? new ChallengeRewards { ranking_rewards = new List<RankingRewardsCHL1110>(), clear_num_rewards = new List<ClearNumRewardsCHL1110>() };
		}

		static DateTime Date(JsonData value)
		{
			return DateTime.ParseExact((string)value, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
		}
	}
}
