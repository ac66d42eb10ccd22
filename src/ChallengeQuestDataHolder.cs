/*
 * Wraps one quest row of a challenge and links it to its parent ChallengeDataHolder. That link
 * lets it filter the parent's battle records down to this quest and get a completion flag from
 * QuestUtility. Advance quests are an exception: they read records filed under the challenge's
 * ADVANCE == 1 quest instead of their own id.
 */
using System;
using System.Collections.Generic;
using System.Linq;


public class ChallengeQuestDataHolder
{

	readonly ChallengeDataHolder challenge;
	readonly ChallengeQuestData challengeQuestData;

	public ChallengeQuestDataHolder(ChallengeDataHolder challengeData, ChallengeQuestData challengeQuestData)
	{
		if (challengeData == null || challengeQuestData == null)
		{
			throw new ArgumentNullException();
		}
		this.challenge = challengeData;
		this.challengeQuestData = challengeQuestData;
	}

	public ChallengeQuestData ChallengeQuestData { get { return challengeQuestData; } }

	public List<BattleRecordListChallenge> BattleRecordList
	{
		get
		{
			int quest_id = this.battleRecordQuestId;
			// The id is read into a local once, so the lookup is not repeated for every record,
			// and each call builds a new list.
			return this.challenge.BattleRecordList.Where(x => x.quest_id == quest_id).ToList();
		}
	}

	public int Id
	{
		get { return challengeQuestData.QUEST_ID; }
	}

	public string Name
	{
		get { return challengeQuestData.NAME; }
	}

	public int Cost
	{
		get { return challengeQuestData.COST; }
	}

	public int CompleteFlag
	{
		// This rebuilds the filtered record list on every read.
		get { return QuestUtility.GetBattleRecordCompleteFlag(challengeQuestData.CHALLENGE_ID, battleRecordQuestId, this.BattleRecordList); }
	}

	int battleRecordQuestId
	{
		get 
		{
			// For example, if advance quest 11 belongs to a challenge whose quest 10 has ADVANCE
			// == 1, quest 10's records are used. If no such row exists, the id is 0 and matches no
			// record.
			if (challengeQuestData.ADVANCE > 0)
			{
				var t = CHALLENGEQUESTSTATUS.ChallengeQuest.FirstOrDefault(x => x.CHALLENGE_ID == challenge.Id && x.ADVANCE == 1);
				return t != null ? t.QUEST_ID : 0;
			}
			return this.Id;
		}
	}

	public ChallengeType ChallengeType { get { return challenge.Type; } }

	public int TimeLimit
	{
		get { return 123; }
	}

	public int CountLimit
	{
		get { return 12; }
	}

}
