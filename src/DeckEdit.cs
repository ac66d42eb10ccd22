/*
 * Builds an automatic deck of card indices for one job from a card collection. GetAutoDeck scores
 * each card of that job or of the COMMON job, sorts them best first, and hands the ranked list to
 * SelectCards. SelectCards takes the top card as leader and then fills cost quotas, returning at
 * most ten indices. AutoCostCardSet is a separate selector: it ranks cards of one cost by a stat
 * total and breaks ties at the cutoff by job and then rarity or cost.
 */
using System.Collections.Generic;
using System.Linq;

public class DeckEdit {
	/// <summary>
	/// Returns card indices, not CardStatus objects, with the leader's index first.
	/// </summary>
	static public List<int> GetAutoDeck(List<CardStatus> cardList, JOB_TYPE type) {
		List<int> Deck = new List<int>();
		var cardScores = new List<CardScore>();

		foreach (var card in cardList.Where(x => { return x.jobType == type || x.jobType == JOB_TYPE.COMMON; })) {
			cardScores.Add(new CardScore() {
				score = GetCardScore(card),
				subscore = GetCardSubscore(card),
				card = card
			});
		}

		//降順
		cardScores.Sort((x, y) => {
			//score
			if (x.score < y.score) return 1;
			if (y.score < x.score) return -1;
			//subscore
			if (x.subscore < y.subscore) return 1;
			if (y.subscore < x.subscore) return -1;
			//あとで指定したindexのカードの方を優先できると嬉しいので
			if (x.index < y.index) return 1;
			// The comparator returns 0 only when score, subscore and index all match. A higher
			// index sorts earlier, so on equal scores the card with the larger index wins.
			if (y.index < x.index) return -1;
			return 0;
		});

		// SelectCards is a lazy iterator, so ToList is what actually runs the selection.
		Deck = SelectCards(cardScores).ToList();

		return Deck;
	}

	/// <summary>
	/// Pairs a card with its two sort keys. The index property reads through to the wrapped card.
	/// </summary>
	class CardScore {
		public int score;
		public int subscore;

        public CardStatus card;
        public int index { get { return card.index; } }
    }

    /// <summary>
    /// cardsに格納される要素は既にソート済みであるため、
    /// それを元にスクリプトも記述する。
    /// <br/>
    /// リーダーから順番にカードを選んでいき、
    /// それをyield returnで返す。
    /// </summary>
    static private IEnumerable<int> SelectCards(IEnumerable<CardScore> cards) {
		// The leader is simply the first card seen, which is the top-ranked one after sorting. It
		// is still filed into its cost bucket like any other card.
		CardScore leader = null;
		List<CardScore> cost2 = new List<CardScore>();
		List<CardScore> cost3 = new List<CardScore>();
		List<CardScore> cost4 = new List<CardScore>();
		List<CardScore> cost5 = new List<CardScore>();
		List<CardScore> others = new List<CardScore>();

		foreach (var x in cards) {
			if (leader == null) {
				leader = x;
			}

			//コスト別に分ける
			switch (x.card.cost) {
			// The quotas are 2 cost-2, 3 cost-3, 3 cost-4 and 2 cost-5 cards, 10 in total. Cards
			// over quota, and cards of any other cost, go to others.
			case 2:
				if (cost2.Count < 2) cost2.Add(x);
				else others.Add(x);
				break;
			case 3:
				if (cost3.Count < 3) cost3.Add(x);
				else others.Add(x);
				break;
			case 4:
				if (cost4.Count < 3) cost4.Add(x);
				else others.Add(x);
				break;
			case 5:
				if (cost5.Count < 2) cost5.Add(x);
				else others.Add(x);
				break;
			default:
				others.Add(x);
				break;
			}

			// Scanning stops once the four quota buckets hold 10 cards, so others only contains
			// cards seen before that point.
			if (cost2.Count + cost3.Count + cost4.Count + cost5.Count >= 10) break;
		}

		yield return leader.index;

		// After the leader, up to 9 more indices are emitted in bucket order: cost2, cost3, cost4,
		// cost5, then others. The leader is skipped by reference, so it is never emitted twice.
		int n = 0;
		foreach (var card in cost2.Concat(cost3).Concat(cost4).Concat(cost5).Concat(others)) {
			if (card != leader) {
				yield return card.index;
				if (++n >= 9) break;
			}
		}
	}

	static int GetCardScore(CardStatus status) {
		// All arithmetic here is integer. For example, atk 30 and def 48 give 10*48/24 = 20 and
		// (30+20)/2 = 25. With skill values summing to 5 and cost 3, the score is 30/3 = 10.
		int atk = (status.atk + 10 * status.def / 24) / 2;
		int skillCount = 0;
		if (status.skillList != null) {
			foreach (var skill in status.skillList) {
				skillCount += skill.value;
			}
		}
		return (atk + skillCount)/status.cost;
	}

	static int GetCardSubscore(CardStatus status) {
		// The weights make favorite outrank rarity and rarity outrank level, and a nonzero jobType
		// adds 1. For example, favorite 1, rare 3, lv 5 and a job-specific card give 1351.
		return 1000 * status.favorite + 100 * status.rare + 10 * status.lv + ((int)status.jobType == 0 ? 0 : 1);
	}

	/// <summary>
	/// A cost of -1 accepts any cost, and jobType 0 cards are accepted for every job. Cards whose
	/// index is in ignoreList are skipped. The method returns at most evaluationNumber indices.
	/// </summary>
	static private List<int> AutoCostCardSet(List<CardStatus> cardList,JOB_TYPE Jobtype,int cost,int evaluationNumber,int[] ignoreList = null) {
		List<int> CardIndexSet = new List<int>();
		List<CardStatus> CardSetByJob = new List<CardStatus>();
		CardSetByJob = cardList.FindAll((x) => {
			return (cost == -1 || x.cost == cost) && (x.jobType == Jobtype || (int)x.jobType == 0) && (ignoreList == null || !ignoreList.Contains(x.index));
		});

		List<CardStatusWithEvaluation> CardSetWithEvaluation = new List<CardStatusWithEvaluation>();
		for (int i = 0; i < CardSetByJob.Count; i++) {
			// Uses the same stat mix as GetCardScore but is not divided by cost.
			int atk = CardSetByJob[i].atk / 2;//攻撃のスコア
			int def = 10 * CardSetByJob[i].def / 48;//DEFのスコア
			int skill = 0;
			if (CardSetByJob[i].skillList != null) {
				foreach (var item in CardSetByJob[i].skillList) {
					skill += item.value;
				}
			}
			int totalscore = atk + def + skill;
			CardSetWithEvaluation.Add(new CardStatusWithEvaluation(CardSetByJob[i], totalscore));
		}

		CardSetWithEvaluation.Sort((a, b) => {
			return a.Evaluation - b.Evaluation;
		});
		// The ascending sort followed by Reverse gives descending evaluation.
		CardSetWithEvaluation.Reverse();

		if (CardSetWithEvaluation.Count > evaluationNumber) {
			bool[] flag = new bool[evaluationNumber];
			// Tie handling runs only when the last kept slot and the first dropped card share an
			// evaluation. This indexing needs evaluationNumber to be at least 1.
			if (CardSetWithEvaluation[evaluationNumber - 1].Evaluation == CardSetWithEvaluation[evaluationNumber].Evaluation) {
				for (int i = 0; i < evaluationNumber; i++) {
					flag[i] = false;
				}
				// For example, with evaluationNumber 3 and evaluations 9,7,7,7,5, the 9 is taken
				// and Empty drops to 2. That leaves three 7s for two slots, so the tie-break below
				// decides.
				int evaluatethree = CardSetWithEvaluation[evaluationNumber - 1].Evaluation;
				int Empty = evaluationNumber;
				int cardcount = 0;
				//狭間から離れた場所をすでに詰めてしまう
				for (int i = 0; i < evaluationNumber - 1; i++) {
					if (CardSetWithEvaluation[i].Evaluation != CardSetWithEvaluation[evaluationNumber - 1].Evaluation) {
						CardIndexSet.Add(CardSetWithEvaluation[i].Cardstatus.index);
						flag[i] = true;
						cardcount++;
					}
				}
				// Flagged entries are removed from the end backwards so that the earlier indices
				// stay valid.
				for (int i = evaluationNumber - 1; i >= 0; i--) {
					if (flag[i] == true) {
						CardSetWithEvaluation.RemoveAt(i);
						Empty--;
					}
				}

				CardSetWithEvaluation = CardSetWithEvaluation.FindAll((x) => {
					return x.Evaluation == evaluatethree;
				});

				//ここに加える　すでにすべて詰め得た
				if (CardSetWithEvaluation.Count == evaluationNumber - cardcount) {
					for (int i = 0; i < evaluationNumber - CardIndexSet.Count; i++) {
						CardIndexSet.Add(CardSetWithEvaluation[i].Cardstatus.index);
					}
				} else
				  {
					// The tie-break first takes cards of the requested job by rarity descending,
					// then COMMON cards by cost descending. Each card is added only while Empty is
					// positive.
					List<CardStatusWithEvaluation> jobcostperson = CardSetWithEvaluation.FindAll((x) => {
						return x.Cardstatus.jobType == Jobtype;
					});
					jobcostperson.Sort((a, b) => {
						return a.Cardstatus.rare - b.Cardstatus.rare;
					});
					jobcostperson.Reverse();
					for (int i = 0; i < jobcostperson.Count; i++) {
						if (Empty > 0) {
							CardIndexSet.Add(jobcostperson[i].Cardstatus.index);
							Empty--;
						}
					}

					List<CardStatusWithEvaluation> costperson = CardSetWithEvaluation.FindAll((x) => {
						return x.Cardstatus.jobType == JOB_TYPE.COMMON;
					});
					costperson.Sort((a, b) => {
						return a.Cardstatus.cost - b.Cardstatus.cost;
					});
					costperson.Reverse();
					for (int i = 0; i < costperson.Count; i++) {
						if (Empty > 0) {
							CardIndexSet.Add(costperson[i].Cardstatus.index);
							Empty--;
						}
					}
				}
			} else {
				// With no tie at the boundary, the first evaluationNumber cards are taken as they
				// are.
				for (int i = 0; i < evaluationNumber; i++) {
					CardIndexSet.Add(CardSetWithEvaluation[i].Cardstatus.index);
				}
			}
		} else {
			// With no more candidates than slots, all of them are returned.
			for (int i = 0; i < CardSetWithEvaluation.Count; i++) {
				CardIndexSet.Add(CardSetWithEvaluation[i].Cardstatus.index);
			}
		}
		return CardIndexSet;
	}

	public class CardStatusWithEvaluation {
		public CardStatus Cardstatus;
		public int Evaluation;
		public CardStatusWithEvaluation(CardStatus cardstatus, int evaluation) {
			this.Cardstatus = cardstatus;
			this.Evaluation = evaluation;
		}
	}
}
