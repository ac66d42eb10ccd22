// Stand-in for the game's server: the quest map's codes (qst1110, qst1210, qst1220, mem1210) and the deck
// choice before a battle (dec1250), answered from the player's state and the master data's quest rows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;

namespace GameServer
{
	public partial class PlayerState
	{
		/// <summary>The quest qst1210 started and qst1220 reports: its id (0 for none), difficulty (0 Normal, 1 Hard) and deck.</summary>
		public int QuestId;
		public int QuestDifficulty;
		public int QuestDeckId;
		/// <summary>Battle records met, as "quest:difficulty:index"; each is rewarded the first time only.</summary>
		public HashSet<string> RecordsMet = new HashSet<string>();
		/// <summary>Side-story contents (memory_world_content) read.</summary>
		public HashSet<int> MemoriesRead = new HashSet<int>();
	}

	public partial class Server
	{
		/// <summary>qst1210: refused when the player's LP is below the quest's cost.</summary>
		public const int ResultNoLp = 2;
		/// <summary>Gems (free crystals) for a battle record met the first time.</summary>
		public const int RecordReward = 5;
		/// <summary>qst1220 win: the battle's win value for a won battle (UserData.IsClear).</summary>
		const int Won = 1;
		/// <summary>Cards in the opening hand of a battle.</summary>
		const int HandSize = 4;
		const int EnemyHp = 15;

		JsonData masterData;

		void AddQuestHandlers()
		{
			handlers["qst1110"] = Qst1110;
			handlers["qst1210"] = Qst1210;
			handlers["qst1220"] = Qst1220;
			handlers["mem1210"] = Mem1210;
			handlers["dec1250"] = Dec1250;
		}

		/// <summary>The map's state: the records of every battle quest open on each difficulty, and the unread side stories.</summary>
		object Qst1110(Request request)
		{
			PlayerState p = request.Player;
			NodeDataQST1110 data = new NodeDataQST1110();
			data.result = 1;
			data.battle_record_list = new List<BattleRecordList>();
			foreach (JsonData row in Rows("quest_difficulty", "questDifficulityData"))
			{
				int difficulty = (int)row["DIFFICULITY_ID"];
				if ((int)row["STORY"] == 0 && (int)row["QUEST_ID"] <= ClearedQuest(p, difficulty) + 1)
				{
					data.battle_record_list.AddRange(Records(p, row, null));
				}
			}
			data.memory_unread_list = new List<MemoryUnreadList>();
			foreach (int id in UnreadMemories(p))
			{
				MemoryUnreadList unread = new MemoryUnreadList();
				unread.content_id = id;
				data.memory_unread_list.Add(unread);
			}
			return data;
		}

		/// <summary>
		/// Starts a quest of the difficulty with the deck: a story needs nothing; a battle spends the quest's LP
		/// (result 2 and nothing spent when the player has less) and answers the VSCPU set-up BattleMain reads,
		/// the player's job and deck against the quest's enemy, whose deck the client's master data holds.
		/// </summary>
		object Qst1210(Request request)
		{
			PlayerState p = request.Player;
			int difficulty = request.Int("difficulty_id");
			JsonData row = QuestRow(request.Int("quest_id"), difficulty);
			UserDeckData deck = p.Decks.Find(d => d.deck_id == request.Int("deck_id"));
			Dictionary<string, object> data = new Dictionary<string, object>();
			if (row == null || (int)row["QUEST_ID"] > ClearedQuest(p, difficulty) + 1 || ((int)row["STORY"] == 0 && deck == null))
			{
				data["result"] = 0;
				return data;
			}
			int cost = (int)row["COST"];
			if (p.ActionPoint < cost)
			{
				data["result"] = ResultNoLp;
				return data;
			}
			p.ActionPoint -= cost;
			p.QuestId = (int)row["QUEST_ID"];
			p.QuestDifficulty = difficulty;
			p.QuestDeckId = deck == null ? 0 : deck.deck_id;
			data["result"] = 1;
			if ((int)row["STORY"] != 0)
			{
				return data;
			}

			return VsCpu(p, deck, (int)row["ENEMY_ID"], data);
		}

		/// <summary>Adds to the reply the VSCPU set-up BattleMain reads: the player's job and deck against the enemy, whose deck the client's master data holds.</summary>
		Dictionary<string, object> VsCpu(PlayerState p, UserDeckData deck, int enemyId, Dictionary<string, object> data)
		{
			UserJobData job = Job(p, deck.job_id);
			Dictionary<string, object> player = new Dictionary<string, object>();
			player["player"] = 1;
			player["group"] = 1;
			player["name"] = p.Name;
			player["job_id"] = deck.job_id;
			player["def"] = (int)JobLevel(job.job_type, job.lv)["HP"];
			player["sp"] = 0;
			player["index"] = 1001;
			player["lv"] = job.lv;
			player["lv_const"] = (double)JobLevel(job.job_type, job.lv)["LV_CONST"];
			Dictionary<string, object> enemy = new Dictionary<string, object>();
			enemy["player"] = 2;
			enemy["group"] = 2;
			enemy["enemy_id"] = enemyId;
			enemy["def"] = EnemyHp;
			enemy["index"] = 1002;

			Deal(data, p, deck);
			data["pc_status"] = new List<object> { player };
			data["npc_status"] = new List<object> { enemy };
			return data;
		}

		/// <summary>
		/// What every battle's set-up holds beside its two sides: a new seed, the player's side (1 offline), the clock
		/// and the field, and the player's deck dealt, its first HandSize cards to the hand, numbered as the engine
		/// reserves the opening hands' indexes (1 to 4 for side 1, 5 to 8 for side 2; it numbers every later card from there).
		/// </summary>
		void Deal(Dictionary<string, object> data, PlayerState p, UserDeckData deck, int side = 1)
		{
			List<object> hand = new List<object>();
			List<object> rest = new List<object>();
			foreach (int index in deck.card_map)
			{
				UserCardData card = p.Cards.Find(c => c.index == index);
				if (card != null)
				{
					(hand.Count < HandSize ? hand : rest).Add(BattleCard(card.card_id, card.card_lv, hand.Count < HandSize ? (side - 1) * HandSize + hand.Count + 1 : card.index));
				}
			}
			data["seed"] = random.Next(1, 100000);
			data["player"] = side;
			data["time"] = 300;
			data["attack_speed"] = 3;
			data["bg"] = "battle_bg_01";
			data["bgm"] = "bgm002";
			data["hand_cards"] = new Dictionary<string, object> { { "cardarray", hand } };
			data["deck_cards"] = new Dictionary<string, object> { { "cardarray", rest } };
		}

		/// <summary>
		/// Ends the started quest. A story is cleared whatever win says; a battle is cleared on a win (win 1), which
		/// pays the quest row's gold, job exp (to the deck's job) and player exp, and each battle record met for
		/// the first time pays RecordReward gems. The next quest opens through clear_quest_id; a loss opens nothing.
		/// </summary>
		object Qst1220(Request request)
		{
			PlayerState p = request.Player;
			JsonData row = QuestRow(p.QuestId, p.QuestDifficulty);
			NodeDataQST1220 data = new NodeDataQST1220();
			data.reward = new RewardQST1220();
			data.reward.j_exp = new List<JExp>();
			data.reward.w_reward = new List<W_Reward>();
			data.reward.gs_reward = new List<GS_Reward>();
			data.battle_record_list = new List<BattleRecordList>();
			if (row == null)
			{
				data.result = 0;
				return data;
			}
			bool story = (int)row["STORY"] != 0;
			bool won = story || request.Int("win") == Won;
			UserDeckData deck = p.Decks.Find(d => d.deck_id == p.QuestDeckId);
			UserJobData job = deck == null ? null : Job(p, deck.job_id);
			if (job != null)
			{
				JExp exp = new JExp();
				exp.job_type = job.job_type;
				data.reward.j_exp.Add(exp);
			}
			if (!story)
			{
				data.battle_record_list = Records(p, row, won ? request.Param["battle_log"] : null);
			}
			if (won)
			{
				if (p.QuestId > ClearedQuest(p, p.QuestDifficulty))
				{
					data.reward.gs_reward = Surprise(p.QuestId);
					if (p.QuestDifficulty == 0)
					{
						p.ClearQuestId = p.QuestId;
					}
					else
					{
						p.ClearQuestIdHard = p.QuestId;
					}
				}
				data.reward.gold = (int)row["GOLD"];
				p.Gold += data.reward.gold;
				p.Exp += (int)row["EXP"];
				if (job != null)
				{
					data.reward.j_exp[0].exp = (int)row["JOB_EXP"];
					AddJobExp(job, data.reward.j_exp[0].exp);
				}
				PayRecords(p, data.battle_record_list, data.reward.w_reward);
			}
			p.QuestId = 0;
			data.result = 1;
			data.clear_quest_id = ClearedQuest(p, p.QuestDifficulty);
			data.clear_difficulty_id = p.QuestDifficulty;
			data.gold = p.Gold;
			data.user_job_data = p.Jobs;
			data.user_card_data = p.Cards;
			return data;
		}

		/// <summary>Marks the listed side-story contents read; answers the ones still unread.</summary>
		object Mem1210(Request request)
		{
			PlayerState p = request.Player;
			JsonData read = request.Param["memory_read_list"];
			for (int i = 0; read != null && read.IsArray && i < read.Count; i++)
			{
				p.MemoriesRead.Add((int)read[i]["content_id"]);
			}
			NodeDataMem1210 data = new NodeDataMem1210();
			data.result = 1;
			data.memory_unread_list = new List<MemoryUnreadListData>();
			foreach (int id in UnreadMemories(p))
			{
				MemoryUnreadListData unread = new MemoryUnreadListData();
				unread.content_id = id;
				data.memory_unread_list.Add(unread);
			}
			return data;
		}

		/// <summary>The chosen deck becomes the main deck (deck_display); result 3 for a deck the player hasn't.</summary>
		object Dec1250(Request request)
		{
			PlayerState p = request.Player;
			NodeDataDEC1250 data = new NodeDataDEC1250();
			int deckId = request.Int("deck_id");
			if (p.Decks.Exists(d => d.deck_id == deckId))
			{
				p.DeckDisplay = deckId;
				data.result = 1;
			}
			else
			{
				data.result = 3;
			}
			return data;
		}

		static int ClearedQuest(PlayerState p, int difficulty)
		{
			return difficulty == 0 ? p.ClearQuestId : p.ClearQuestIdHard;
		}

		/// <summary>
		/// The battle records of a battle quest row: a win; a win within the row's TURN_ATTACK turns; a win that
		/// defeats three cards. status 1: met before, 2: met in this battle (battle_log: clear_time, kill), 0: not.
		/// </summary>
		List<BattleRecordList> Records(PlayerState p, JsonData row, JsonData battleLog)
		{
			int turns = (int)row["TURN_ATTACK"];
			string[] names = { "勝利する", turns + "ターン以内に勝利する", "敵カードを3枚倒して勝利する" };
			bool[] met = { battleLog != null, battleLog != null && LogValue(battleLog, "clear_time") <= turns, battleLog != null && LogValue(battleLog, "kill") >= 3 };
			List<BattleRecordList> records = new List<BattleRecordList>();
			for (int i = 0; i < names.Length; i++)
			{
				BattleRecordList record = new BattleRecordList();
				record.quest_id = (int)row["QUEST_ID"];
				record.difficulty_id = (int)row["DIFFICULITY_ID"];
				record.index = i + 1;
				record.name = names[i];
				record.sum = "ジェム×" + RecordReward;
				string key = record.quest_id + ":" + record.difficulty_id + ":" + record.index;
				record.status = p.RecordsMet.Contains(key) ? 1 : 0;
				if (record.status == 0 && met[i])
				{
					p.RecordsMet.Add(key);
					record.status = 2;
				}
				records.Add(record);
			}
			return records;
		}

		/// <summary>Pays RecordReward gems for each battle record met for the first time in this battle (status 2).</summary>
		static void PayRecords(PlayerState p, List<BattleRecordList> records, List<W_Reward> rewards)
		{
			foreach (BattleRecordList record in records)
			{
				if (record.status == 2)
				{
					W_Reward gems = new W_Reward();
					gems.type = "CRYSTAL";
					gems.num = RecordReward;
					rewards.Add(gems);
					p.CrystalFree += RecordReward;
				}
			}
		}

		static int LogValue(JsonData log, string key)
		{
			if (!log.IsObject || !((IDictionary)log).Contains(key))
			{
				return 0;
			}
			return int.Parse(log[key].ToString());
		}

		/// <summary>Side-story contents opened by the Normal quests cleared and not read yet.</summary>
		List<int> UnreadMemories(PlayerState p)
		{
			List<int> ids = new List<int>();
			foreach (JsonData row in Rows("memory_world_content", "memoryworldcontentData"))
			{
				int id = (int)row["content_id"];
				if ((int)row["open_quest_id"] <= p.ClearQuestId && !p.MemoriesRead.Contains(id))
				{
					ids.Add(id);
				}
			}
			return ids;
		}

		JsonData QuestRow(int questId, int difficulty)
		{
			foreach (JsonData row in Rows("quest_difficulty", "questDifficulityData"))
			{
				if ((int)row["QUEST_ID"] == questId && (int)row["DIFFICULITY_ID"] == difficulty)
				{
					return row;
				}
			}
			return null;
		}

		/// <summary>The player's job that a deck of this job id (11-14 FIGHTER, 21-23 NINJA, ...) plays.</summary>
		UserJobData Job(PlayerState p, int jobId)
		{
			foreach (JsonData row in Rows("job_status", "jobData"))
			{
				if ((int)row["JOB_ID"] == jobId)
				{
					return p.Jobs.Find(j => j.job_type == (string)row["JOB_TYPE"]);
				}
			}
			return null;
		}

		JsonData JobLevel(string jobType, int lv)
		{
			foreach (JsonData row in Rows("job_levels", "jobLevelData"))
			{
				if ((string)row["JOBTYPE"] == jobType && (int)row["LV"] == lv)
				{
					return row;
				}
			}
			return null;
		}

		/// <summary>Adds exp to the job; each level's EXP (job_levels) used up raises it one level, up to the last.</summary>
		void AddJobExp(UserJobData job, int gain)
		{
			job.exp += gain;
			for (JsonData level = JobLevel(job.job_type, job.lv); level != null && job.exp >= (int)level["EXP"] && JobLevel(job.job_type, job.lv + 1) != null; level = JobLevel(job.job_type, job.lv))
			{
				job.exp -= (int)level["EXP"];
				job.lv++;
			}
		}

		/// <summary>The rows of a master-data table of data/bundles/csv.json (asset name, list field).</summary>
		JsonData Rows(string asset, string field)
		{
			if (masterData == null)
			{
				masterData = JsonMapper.ToObject(File.ReadAllText(Path.Combine(DataDir, "bundles", "csv.json")))["assets"];
			}
			for (int i = 0; i < masterData.Count; i++)
			{
				if ((string)masterData[i]["name"] == asset)
				{
					return masterData[i]["fields"][field];
				}
			}
			throw new KeyNotFoundException("no table " + asset + " in csv.json");
		}
	}
}
