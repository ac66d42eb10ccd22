/*
 * Wraps one challenge record and the player's battle records for it, and exposes the record's
 * fields as read-only properties. The constructor keeps the challenge record and the record list.
 * Quests is a lazy sequence. Each time it is enumerated it rescans the global
 * CHALLENGEQUESTSTATUS.ChallengeQuest table for this challenge's rows, wraps them in
 * ChallengeQuestDataHolder objects, and each holder refers back to this object for its records and
 * type.
 */
using System;
using System.Collections.Generic;
using System.Linq;


public class ChallengeDataHolder
{

	readonly ChallengeList challengeList;
	readonly List<BattleRecordListChallenge> battleRecordList;

	public ChallengeDataHolder(ChallengeList challengeList, ChallengeData challengeData, List<BattleRecordListChallenge> battleRecordList)
	{
		// Any null argument throws ArgumentNullException, so challengeList and battleRecordList
		// are never null once the object exists.
		if (challengeList == null || challengeData == null || battleRecordList == null)
		{
			throw new ArgumentNullException();
		}
		this.challengeList = challengeList;
		this.battleRecordList = battleRecordList;
	}

	public int Order { get; set; }

	public List<BattleRecordListChallenge> BattleRecordList
	{
		get { return battleRecordList; }
	}
	
	
	public int Id
	{
		get { return challengeList.challenge_id; }
	}

	public virtual ChallengeType Type
	{
		get { return (ChallengeType)(byte)challengeList.challenge_type; }
	}

	public string Name
	{
		get { return challengeList.name; }
	}

	public string Explain
	{
		get { return challengeList.explain; }
	}

	public string CloseTime
	{
		get { return challengeList.close_date; }
	}

	public string Summary
	{
		get { return challengeList.summary; }
	}

	public string BannerImage
	{
		get { return challengeList.banner_image; }
	}

	public int EventItemId
	{
		get { return challengeList.event_item_id; }
	}

	public bool IsNew
	{
		// The result is false when the user's challenge list is null, and true only if that list
		// has an entry whose challenge_id equals Id.
		get { return UserData.Instance.Userchallangedata != null && UserData.Instance.Userchallangedata.Any(x => x.challenge_id == this.Id); }
	}

	public IEnumerable<ChallengeQuestDataHolder> Quests
	{
		get
		{
			// Quests whose ADVANCE is 0 are always returned, but an advance quest is returned only
			// when it is the current AdvanceQuestId. For example, normal quests 1 and 2 plus
			// advance quests 10 and 11 with AdvanceQuestId 11 yield 1, 2 and 11.
			foreach (var challlengeQuest in CHALLENGEQUESTSTATUS.ChallengeQuest.FindAll(x => x.CHALLENGE_ID == this.Id))
			{
				if (challlengeQuest.ADVANCE > 0 && challlengeQuest.QUEST_ID != this.AdvanceQuestId)
				{
					continue;
				}
				yield return new ChallengeQuestDataHolder(this, challlengeQuest);
			}
			yield break;
		}
	}

	public int CollectionItemCount
	{
		// This accessor and the other event_info accessors below read challengeList.event_info
		// directly, so they require it to be non-null.
		get { return challengeList.event_info.event_item_num; }
	}

	public int Ranking
	{
		get { return challengeList.event_info.ranking; }
	}

	public int TotalPoint
	{
		get { return challengeList.event_info.ranking_point; }
	}

	public int AdvanceQuestId
	{
		get { return challengeList.event_info.advance_quest_id; }
	}

	public int AdvanceClearNum
	{
		get { return challengeList.event_info.advance_clear_num; }
	}
	
	public List<RankingRewardsCHL1110> RankingRewards
	{
		get { return challengeList.event_info.ranking_rewards; }
	}

	public List<ClearNumRewardsCHL1110> ClearNumRewards
	{
		get { return challengeList.event_info.clear_num_rewards; }
	}

	public int RecordClearNum
	{
		get { return challengeList.event_info.record_clear_num; }
	}

	public int RewardCardId
	{
		get { return 4010; }
	}

	public int BestDefeatedCount
	{
		get { return 12; }
	}

	public int TotalDefeatedCount
	{
		get { return 123456; }
	}

}
