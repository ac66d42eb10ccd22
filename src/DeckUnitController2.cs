using System;
using System.Collections.Generic;
using System.Linq;
using PrideTor;
using UnityEngine;

/// <summary>
/// The deck list of the main page: one JobNode per hero (FIGHTER, NINJA, ELF, PRIEST), paged by
/// the job scroll, each with three deck slots. The deck menu and its popups take their prefabs
/// and the slots' decks from here.
/// </summary>
public class DeckUnitController2 : MonoBehaviour
{
	/// <summary>
	/// The hero nodes, in the order of the job scroll's items.
	/// </summary>
	public JobNode[] Jobnode;

	public GameObject DeckMenuModalPrefab;
	public GameObject ConfirmationModalPrefab;
	public GameObject CopyModalPrefab;
	public GameObject CreateModalPrefab;
	public GameObject DeleteModalPrefab;
	public GameObject RecipeModalPrefab;
	public GameObject RenameModalPrefab;

	/// <summary>
	/// Called after a deck was made from a recipe code.
	/// </summary>
	public Action CompletedDeckImport;

	[SerializeField]
	private InfiniteScroll jobScroll;

	// The heroes, one item each
	private const int JobCount = 4;

	// The cards of a complete deck
	private const int DeckSize = 10;

	void Start()
	{
		jobScroll.Init(JobCount);
		Jobnode = jobScroll.itemList.Select(item => item.GetComponentInChildren<JobNode>()).ToArray();
		ShowDeckList();
	}

	/// <summary>
	/// Puts each hero's saved decks (id 200 and up) in its slots by id; an empty slot offers a new
	/// deck and an incomplete deck is marked.
	/// </summary>
	public void ShowDeckList()
	{
		foreach (JobNode node in Jobnode)
		{
			List<UserDeckData> decks = JobDecks(node.jobType);
			for (int slot = 0; slot < node.DeckID.Length; slot++)
			{
				UserDeckData deck = slot < decks.Count ? decks[slot] : null;
				bool complete = deck != null && deck.NowCardNumber() >= DeckSize;
				node.DeckID[slot] = deck == null ? 0 : deck.deck_id;
				node.DeckName[slot].text = deck == null ? BuiltinText.DECKUNITCONTROLLER2_2 : complete ? deck.deck_name : deck.deck_name + BuiltinText.DECKUNITCONTROLLER2_1;
				node.LeaderShadow[slot].gameObject.SetActive(!complete);
				node.Deckpanel[slot].SetDeckData(deck);
				node.LeaderGraphic[slot].sprite = node.GetLeaderGraphic(slot);
			}
		}
	}

	public int GetUnusedDeckID()
	{
		return SingletonMonoBehaviour<UserData>.Instance.GetUnusedDeckID();
	}

	/// <summary>
	/// Makes a deck from a recipe code (rcp1110) with the player's own cards, and saves it
	/// (dec1210) as a new deck of the recipe's hero.
	/// </summary>
	public void InputRecipeID(string recipeId)
	{
		var param = new Dictionary<string, object>
		{
			{ "node_param", new Dictionary<string, object> { { "code", "rcp1110" }, { "recipe_id", recipeId } } }
		};
		SingletonMonoBehaviour<NetworkManager>.Instance.Connect<NodeDataRCP1110>(ConnectionCode.rcp1110, param, recipe =>
		{
			if (recipe.result != 1)
			{
				ModalWindow.ModalOk(BuiltinText.DECKUNITCONTROLLER2_3, BuiltinText.DECKUNITCONTROLLER2_4);
				return;
			}
			JOB_TYPE job = CardStatus.GetJobType(recipe.job_id);
			if (JobDecks(job).Count >= Jobnode[0].DeckID.Length)
			{
				string[] full = { BuiltinText.DECKUNITCONTROLLER2_6, BuiltinText.DECKUNITCONTROLLER2_7, BuiltinText.DECKUNITCONTROLLER2_8, BuiltinText.DECKUNITCONTROLLER2_9 };
				ModalWindow.ModalOk(BuiltinText.DECKUNITCONTROLLER2_5, full[(int)job - (int)JOB_TYPE.FIGHTER]);
				return;
			}
			// Each card of the recipe takes one owned card of that id not taken yet.
			List<CardStatus> owned = SingletonMonoBehaviour<UserData>.Instance.Usercarddata.Where(card => card.num > 0).ToList();
			List<int> cardMap = new List<int>();
			List<string> missing = new List<string>();
			foreach (int cardId in recipe.card_list)
			{
				CardStatus card = owned.FirstOrDefault(x => x.cardId == cardId && !cardMap.Contains(x.index));
				if (card == null)
				{
					missing.Add(CardStatus.CardStatusDic[cardId].name);
				}
				else
				{
					cardMap.Add(card.index);
				}
			}
			if (missing.Count > 0)
			{
				ModalWindow.ModalOk(BuiltinText.DECKUNITCONTROLLER2_10, string.Format(BuiltinText.DECKUNITCONTROLLER2_11, string.Join("、", missing.ToArray())));
				return;
			}
			SaveImportedDeck(recipe.job_id, cardMap);
		}, true);
	}

	void SaveImportedDeck(int jobId, List<int> cardMap)
	{
		var param = new Dictionary<string, object>
		{
			{ "node_param", new Dictionary<string, object>
				{
					{ "code", "dec1210" },
					{ "deck_id", GetUnusedDeckID() },
					{ "name", BuiltinText.DECKUNITCONTROLLER2_14 },
					{ "job_id", jobId },
					{ "card_map", cardMap },
					{ "leader_id", cardMap[0] },
				}
			}
		};
		SingletonMonoBehaviour<NetworkManager>.Instance.Connect<NodeDataDEC1240>(ConnectionCode.dec1210, param, saved =>
		{
			SingletonMonoBehaviour<UserData>.Instance.Userdeckdata = saved.user_deck_data;
			ShowDeckList();
			ModalWindow.ModalOk(BuiltinText.DECKUNITCONTROLLER2_12, BuiltinText.DECKUNITCONTROLLER2_13);
			if (CompletedDeckImport != null)
			{
				CompletedDeckImport();
			}
		}, true);
	}

	// The hero's saved decks, by id
	static List<UserDeckData> JobDecks(JOB_TYPE job)
	{
		return SingletonMonoBehaviour<UserData>.Instance.Userdeckdata
			.Where(deck => deck.deck_id >= 200 && CardStatus.GetJobType(deck.job_id) == job)
			.OrderBy(deck => deck.deck_id).ToList();
	}
}
