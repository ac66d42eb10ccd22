// Stand-in for the game's server: the deck codes (dec1210 save, dec1220 copy, dec1230 rename, dec1240 delete) and
// the deck recipe codes (rcp1210 publish, rcp1110 import), each answered from the player's decks and cards.
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace GameServer
{
	public static partial class StarterKit
	{
		/// <summary>The commons that fill each other hero's default deck; not the top-level common, whose copies the bulk sell finds.</summary>
		public static readonly int[] DeckCommons = { 5002, 5003 };
	}

	public partial class Server
	{
		/// <summary>Deck ids of saved decks start here; below are the heroes' default decks.</summary>
		public const int SavedDeckIds = 200;
		public const int DeckSize = 10;
		public const int DecksPerJob = 3;
		/// <summary>result of a deck or recipe code the server refuses.</summary>
		public const int DeckRefused = 3;

		/// <summary>Published recipes by code: the deck's job id and card ids, for any player to import.</summary>
		readonly Dictionary<string, KeyValuePair<int, List<int>>> recipes = new Dictionary<string, KeyValuePair<int, List<int>>>();

		void AddDeckHandlers()
		{
			handlers["dec1210"] = Dec1210;
			handlers["dec1220"] = Dec1220;
			handlers["dec1230"] = Dec1230;
			handlers["dec1240"] = Dec1240;
			handlers["rcp1210"] = Rcp1210;
			handlers["rcp1110"] = Rcp1110;
		}

		/// <summary>
		/// Each hero's default deck (101 to 104, below the saved ids), which deck edit's default mode copies: the
		/// fighter's is the starting deck, each other hero's a full deck of its first cards and the kit's commons,
		/// given to the new player where not owned.
		/// </summary>
		void AddDefaultDecks(PlayerState p)
		{
			foreach (JsonData job in Rows("job_status", "jobData"))
			{
				int jobId = (int)job["JOB_ID"];
				if (jobId % 10 != 1 || JobOf(jobId) == null)
				{
					continue;
				}
				UserDeckData deck = new UserDeckData();
				deck.deck_id = SavedDeckIds - 100 + jobId / 10;
				deck.deck_name = (string)job["NAME"];
				deck.job_id = jobId;
				deck.card_map = jobId == StarterKit.DeckJobId
					? new List<int>(p.Decks.Find(d => d.deck_id == StarterKit.DeckId).card_map)
					: DefaultDeck(p, MasterRows<CardData>("cardstatus", "cardData").Where(card => card.job == JobOf(jobId)).Select(card => card.card_id)
						.Take(DeckSize - StarterKit.DeckCommons.Length).Concat(StarterKit.DeckCommons));
				deck.leader_id = deck.card_map[0];
				p.Decks.Add(deck);
			}
		}

		/// <summary>The owned-card indexes of these card ids, each given to the player first when not owned.</summary>
		static List<int> DefaultDeck(PlayerState p, IEnumerable<int> cardIds)
		{
			return cardIds.Select(id =>
			{
				if (p.Cards.All(card => card.card_id != id))
				{
					p.Give(ItemType.mCard, id, 1);
				}
				return p.Cards.Find(card => card.card_id == id).index;
			}).ToList();
		}

		/// <summary>
		/// Saves a deck: ten slots (0 for empty), at least one card, each an owned card of the deck's hero or common,
		/// none twice; a new deck only while its hero has fewer than three.
		/// </summary>
		object Dec1210(Request request)
		{
			PlayerState p = request.Player;
			int deckId = request.Int("deck_id");
			int jobId = request.Int("job_id");
			List<int> cardMap = new List<int>();
			foreach (JsonData index in request.Param["card_map"])
			{
				cardMap.Add((int)index);
			}
			UserDeckData deck = p.Decks.Find(d => d.deck_id == deckId);
			bool fits = deckId >= SavedDeckIds && JobOf(jobId) != null && cardMap.Count == DeckSize && cardMap.Any(index => index > 0)
				&& (deck != null || JobDecks(p, jobId).Count < DecksPerJob)
				&& cardMap.Where(index => index > 0).All(index => cardMap.Count(other => other == index) == 1 && IsDeckCard(p, index, jobId));
			if (!fits)
			{
				return Decks(p, DeckRefused);
			}
			if (deck == null)
			{
				deck = new UserDeckData();
				deck.deck_id = deckId;
				p.Decks.Add(deck);
			}
			deck.deck_name = request.Str("name");
			deck.job_id = jobId;
			deck.card_map = cardMap;
			deck.leader_id = cardMap[0];
			return Decks(p, 1);
		}

		/// <summary>Copies a saved deck into an unused id, while its hero has room.</summary>
		object Dec1220(Request request)
		{
			PlayerState p = request.Player;
			UserDeckData source = p.Decks.Find(d => d.deck_id == request.Int("src_deck_id"));
			int copyId = request.Int("dst_deck_id");
			if (source == null || copyId < SavedDeckIds || p.Decks.Any(d => d.deck_id == copyId) || JobDecks(p, source.job_id).Count >= DecksPerJob)
			{
				return Decks(p, DeckRefused);
			}
			UserDeckData copy = new UserDeckData();
			copy.deck_id = copyId;
			copy.deck_name = source.deck_name;
			copy.job_id = source.job_id;
			copy.card_map = new List<int>(source.card_map);
			copy.leader_id = source.leader_id;
			p.Decks.Add(copy);
			return Decks(p, 1);
		}

		/// <summary>Renames a deck; names are refused as registration refuses them.</summary>
		object Dec1230(Request request)
		{
			PlayerState p = request.Player;
			UserDeckData deck = p.Decks.Find(d => d.deck_id == request.Int("deck_id"));
			string name = request.Str("deck_name");
			if (deck == null || !IsGoodName(name))
			{
				return Decks(p, DeckRefused);
			}
			deck.deck_name = name;
			return Decks(p, 1);
		}

		/// <summary>Deletes a saved deck; when it was the deck on display, the first deck left is shown.</summary>
		object Dec1240(Request request)
		{
			PlayerState p = request.Player;
			int deckId = request.Int("deck_id");
			if (deckId < SavedDeckIds || p.Decks.RemoveAll(d => d.deck_id == deckId) == 0)
			{
				return Decks(p, DeckRefused);
			}
			if (p.DeckDisplay == deckId)
			{
				p.DeckDisplay = p.Decks.OrderByDescending(d => d.deck_id).First().deck_id;
			}
			return Decks(p, 1);
		}

		/// <summary>Publishes a deck's recipe: a code that stands for its hero and card ids.</summary>
		object Rcp1210(Request request)
		{
			PlayerState p = request.Player;
			UserDeckData deck = p.Decks.Find(d => d.deck_id == request.Int("deck_id"));
			NodeDataRCP1210 data = new NodeDataRCP1210();
			if (deck == null)
			{
				data.result = DeckRefused;
				return data;
			}
			string code;
			do
			{
				code = new string(Enumerable.Range(0, 8).Select(i => LinkCodeLetters[random.Next(LinkCodeLetters.Length)]).ToArray());
			}
			while (recipes.ContainsKey(code));
			List<int> cardIds = deck.card_map.Select(index => p.Cards.Find(card => card.index == index)).Where(card => card != null).Select(card => card.card_id).ToList();
			recipes[code] = new KeyValuePair<int, List<int>>(deck.job_id, cardIds);
			data.result = 1;
			data.recipe_id = code;
			return data;
		}

		/// <summary>The deck a published recipe code stands for; result 3 for a code never published.</summary>
		object Rcp1110(Request request)
		{
			NodeDataRCP1110 data = new NodeDataRCP1110();
			KeyValuePair<int, List<int>> recipe;
			if (!recipes.TryGetValue(request.Str("recipe_id") ?? string.Empty, out recipe))
			{
				data.result = DeckRefused;
				return data;
			}
			data.result = 1;
			data.job_id = recipe.Key;
			data.card_list = recipe.Value;
			return data;
		}

		NodeDataDEC1240 Decks(PlayerState p, int result)
		{
			NodeDataDEC1240 data = new NodeDataDEC1240();
			data.result = result;
			data.user_deck_data = p.Decks;
			data.deck_display = p.DeckDisplay;
			return data;
		}

		static List<UserDeckData> JobDecks(PlayerState p, int jobId)
		{
			return p.Decks.FindAll(d => d.deck_id >= SavedDeckIds && JobOf(d.job_id) == JobOf(jobId));
		}

		/// <summary>The hero of a job id (11-14 FIGHTER, 21-23 NINJA, 31-33 ELF, 41-43 PRIEST), null for none.</summary>
		static string JobOf(int jobId)
		{
			int hero = jobId / 10;
			return hero >= 1 && hero <= StarterKit.JobTypes.Length ? StarterKit.JobTypes[hero - 1] : null;
		}

		bool IsDeckCard(PlayerState p, int index, int jobId)
		{
			UserCardData card = p.Cards.Find(c => c.index == index && c.num > 0);
			return card != null && (CardMaster(card.card_id).job == "COMMON" || CardMaster(card.card_id).job == JobOf(jobId));
		}
	}
}
