// Stand-in for the game's server: what it keeps of one player for the run, and what a new player starts with.
using System;
using System.Collections.Generic;

namespace GameServer
{
	/// <summary>
	/// One account. The lists hold the game's own reply classes and go out as they are in replies.
	/// </summary>
	public partial class PlayerState
	{
		public string Guid;
		public string UserCode;
		public string SupportCode;
		public string Name;
		/// <summary>The login id of the latest usr1110; later requests must carry it as lid.</summary>
		public string LoginId;
		/// <summary>Devices (sid) that log in to this account: the one that registered, and those linked with usr1242.</summary>
		public List<string> Sids = new List<string>();

		public int Lv;
		public int Exp;
		public int Gold;
		public int Crystal;
		public int CrystalFree;
		public int CrystalShard;
		public int ActionPoint;
		public int ActionPointMax;
		/// <summary>The server time the next LP counts from (Server.Regain).</summary>
		public DateTime ActionPointTime;
		public int ArcadePoint;
		public int ArcadePointMax;
		public int CraftPoint;
		public int CraftPoint1;
		public int CraftPoint2;
		public int CraftPoint3;
		public int ChallengeTicket;
		public int GachaTicket;
		public int GiftNum;

		public int TutorialCount;
		public int ClearQuestId;
		public int ClearQuestIdHard;
		public int DeckDisplay;
		/// <summary>The battle still pending (node_head.battle_type / battle_scene); 0 for none.</summary>
		public int BattleType;
		public int BattleScene;

		public List<UserCardData> Cards = new List<UserCardData>();
		public List<UserDeckData> Decks = new List<UserDeckData>();
		public List<UserItemData> Items = new List<UserItemData>();
		public List<UserJobData> Jobs = new List<UserJobData>();
		public List<UserChallengeData> Challenges = new List<UserChallengeData>();

		/// <summary>The link code issued by usr1231 (null when none is open) and its end.</summary>
		public string LinkCode;
		public DateTime LinkCodeExpires;

		/// <summary>Day (yyyyMMdd, server time) of the last usr1110: the first login of a day answers login 0.</summary>
		public string LastLoginDay;
	}

	/// <summary>
	/// What a newly registered player holds. Every id here must exist in the master data
	/// (data/bundles/csv.json: cardstatus, item); they are kept in this one place.
	/// </summary>
	public static partial class StarterKit
	{
		/// <summary>Starting cards, one of each, owned-card indexes 1..10 in this order.</summary>
		public static readonly int[] CardIds = { 1001, 1002, 1003, 1004, 1005, 1006, 1007, 1008, 1009, 1010 };
		/// <summary>The default deck id the game uses (UserData.GetUnusedDeckID).</summary>
		public const int DeckId = 201;
		public const string DeckName = "デッキ1";
		/// <summary>FIGHTER (job ids: 11-14 FIGHTER, 21-23 NINJA, 31-33 ELF, 41-43 PRIEST).</summary>
		public const int DeckJobId = 11;
		/// <summary>Every job at level 1 with no experience.</summary>
		public static readonly string[] JobTypes = { "FIGHTER", "NINJA", "ELF", "PRIEST" };

		public const int Gold = 1000;
		public const int Crystal = 0;
		public const int CrystalFree = 100;
		public const int ActionPointMax = 20;
		public const int ArcadePointMax = 5;
		public const int GachaTicket = 1;
		/// <summary>A few LP potions (item 1).</summary>
		public const int PotionId = 1;
		public const int Potions = 3;

		public static PlayerState NewPlayer(string guid, string name, string userCode, string supportCode)
		{
			PlayerState p = new PlayerState();
			p.Guid = guid;
			p.Name = name;
			p.UserCode = userCode;
			p.SupportCode = supportCode;
			p.Lv = 1;
			p.Gold = Gold;
			p.Crystal = Crystal;
			p.CrystalFree = CrystalFree;
			p.ActionPoint = ActionPointMax;
			p.ActionPointMax = ActionPointMax;
			p.ArcadePoint = ArcadePointMax;
			p.ArcadePointMax = ArcadePointMax;
			p.GachaTicket = GachaTicket;

			List<int> cardMap = new List<int>();
			for (int i = 0; i < CardIds.Length; i++)
			{
				UserCardData card = new UserCardData();
				card.index = i + 1;
				card.card_id = CardIds[i];
				card.card_lv = 1;
				card.num = 1;
				p.Cards.Add(card);
				cardMap.Add(card.index);
			}

			UserDeckData deck = new UserDeckData();
			deck.deck_id = DeckId;
			deck.deck_name = DeckName;
			deck.job_id = DeckJobId;
			deck.card_map = cardMap;
			deck.leader_id = cardMap[0];
			p.Decks.Add(deck);
			p.DeckDisplay = DeckId;

			UserItemData potion = new UserItemData();
			potion.item_id = PotionId;
			potion.num = Potions;
			potion.name = "LPポーション";
			potion.image = "item_im_001";
			p.Items.Add(potion);

			foreach (string jobType in JobTypes)
			{
				UserJobData job = new UserJobData();
				job.job_type = jobType;
				job.lv = 1;
				p.Jobs.Add(job);
			}
			p.GiveWelcomePresents();
			AddMedals(p);
			AddCollection(p);
			return p;
		}
	}
}
