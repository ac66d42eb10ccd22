/*
 * Checks that the client's master data, after a full download and load, matches the server's
 * bundle files. The tests read csv.json and text.json from the server's data directory with
 * System.Text.Json and compare row counts and text with what the game's classes loaded. They also
 * check a new player's cards, deck and items against that data, and check how asset bundles are
 * looked up by group and by number.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>After a full download and load, as the login leaves it for a player past the tutorial.</summary>
	public class MasterDataTests
	{
		static World LoggedInPastTheTutorial()
		{
			var world = new World();
			world.PastTheTutorial();
			return world;
		}

		// The rows of one table of data/bundles/csv.json
		static List<JsonElement> Rows(World world, string table)
		{
			// The document is disposed on return, so each row is cloned to stay usable afterwards.
			using (JsonDocument csv = JsonDocument.Parse(File.ReadAllText(Path.Combine(world.Server.DataDir, "bundles", "csv.json"))))
			{
				// Single demands exactly one asset with that name and exactly one property under
				// its fields, which holds the row array.
				JsonElement fields = csv.RootElement.GetProperty("assets").EnumerateArray().Single(a => a.GetProperty("name").GetString() == table).GetProperty("fields");
				return fields.EnumerateObject().Single().Value.EnumerateArray().Select(row => row.Clone()).ToList();
			}
		}

		static int PagedRows(World world, string table, Func<int, int> rowsOfPage)
		{
			// For data the game loads page by page, sums rowsOfPage over each distinct page number
			// in the table: pages 1, 1 and 2 give rowsOfPage(1) + rowsOfPage(2).
			return Rows(world, table).Select(row => row.GetProperty("page").GetInt32()).Distinct().Sum(rowsOfPage);
		}

		[Fact]
		public void EveryMasterDataClassReadsItsWholeTable()
		{
			using (var world = LoggedInPastTheTutorial())
			{
				// Maps each table name to how many rows the game holds for it. Paged tables are
				// summed page by page, and enemydeck counts only enemies whose deck resolves to
				// cards with no null among them.
				var read = new Dictionary<string, int>
				{
					{ "cardstatus", CardStatus.CardStatusDic.Count },
					{ "skill", Skill.SkillDic.Count },
					{ "cardlevelup", CardLevelup.CardLevelupDic.Count },
					{ "job_status", JOBSTATUS.JobDic.Count },
					{ "job_levels", JOBLEVELSTATUS.JobLvDic.Count },
					{ "item", Item.ItemDic.Count },
					{ "help", Help.HelpDic.Count },
					{ "opening", PagedRows(world, "opening", page => TutorialOpening.OpeningDataListPage(page).Count) },
					{ "quest", QUESTSTATUS.QuestDic.Count },
					{ "quest_difficulty", QUESTDIFFICULITYSTATUS.QuestDic.Count },
					{ "map", MAPSTATUS.MapDic.Count },
					{ "sp", SPAttack.SpDic.Count },
					{ "stamp", BattleStamp.StampDic.Count },
					{ "summon", BattleSummon.SummonDic.Count },
					{ "enemy", BattleEnemy.EnemyDic.Count },
					{ "enemydeck", Rows(world, "enemydeck").Count(row => EnemyDeck.GetEnemyDeckCardArray(row.GetProperty("enemy_id").GetInt32()).All(card => card != null)) },
					{ "challenge", CHALLENGESTATUS.ChallengeDic.Count },
					{ "challenge_quest", CHALLENGEQUESTSTATUS.ChallengeQuest.Count },
					{ "memory_world", WORLDMEMORYSTATUS.MemoryWorld.Count },
					{ "memory_world_content", WORLDMEMORYCONTENTSTATUS.MemoryWorldContent.Count },
					{ "1", PagedRows(world, "1", page => Story.StoryDataListPage("1", page).Count) },
					{ "tutorial_script_01", AssetBundleManager.Instance.GetDataFromAssetBundle<CSVBattleObserverData>("csv", "tutorial_script_01").observerData.Count },
				};
				foreach (KeyValuePair<string, int> table in read)
				{
					int rows = Rows(world, table.Key).Count;
					// When the counts differ, the message names the table and gives both numbers.
					Assert.True(rows == table.Value, table.Key + ": " + table.Value + " of " + rows + " rows read");
				}
			}
		}

		[Fact]
		public void ANewPlayersCardsDeckAndItemsAreThoseOfTheMasterData()
		{
			using (LoggedInPastTheTutorial())
			{
				UserData user = UserData.Instance;
				Assert.NotEmpty(user.Usercarddata);
				// Every owned card id must be a key in the card master data.
				Assert.All(user.Usercarddata, card => Assert.True(CardStatus.CardStatusDic.ContainsKey(card.cardId), card.cardId + " is no card"));
				// The selected deck must exist exactly once, and each card index in it must belong
				// to a card the player owns.
				UserDeckData deck = user.Userdeckdata.Single(d => d.deck_id == user.NowSelectDeckID);
				Assert.All(deck.card_map, index => Assert.Contains(user.Usercarddata, card => card.index == index));
				Assert.NotEmpty(user.Useritemdata);
				Assert.All(user.Useritemdata, item => Assert.True(Item.ItemDic.ContainsKey(item.item_id), item.item_id + " is no item"));
				Assert.True(user.Gold > 0);
			}
		}

		[Fact]
		public void BundlesAreFoundByTheirGroupAndByTheirNumber()
		{
			using (var world = LoggedInPastTheTutorial())
			{
				AssetBundleManager bundles = AssetBundleManager.Instance;
				// A sprite is found through its group name or its numbered bundle, but not through
				// a bundle with another number.
				Assert.NotNull(bundles.GetDataFromAssetBundle<Sprite>("card", "card02001"));
				Assert.NotNull(bundles.GetDataFromAssetBundle<Sprite>("card02", "card02001"));
				Assert.Null(bundles.GetDataFromAssetBundle<Sprite>("card01", "card02001"));
				// Lists every clip in the voice group, so voices from both the opening and the
				// tutorial must be present.
				List<string> voices = bundles.GetDataListFromAssetBundle<AudioClip>("voice").Select(clip => clip.name).ToList();
				Assert.Contains("voice_op_001", voices);
				Assert.Contains("voice_tu_001", voices);
				// The text bundle reaches the game encoded and is read through its own decode.
				string script = bundles.GetDataFromAssetBundle<TextAsset>("text", "tutorial_battle_01").text;
				using (JsonDocument text = JsonDocument.Parse(File.ReadAllText(Path.Combine(world.Server.DataDir, "bundles", "text.json"))))
				{
					// The decoded text must equal the text of the first asset in text.json.
					Assert.Equal(text.RootElement.GetProperty("assets")[0].GetProperty("text").GetString(), script);
				}
			}
		}
	}
}
