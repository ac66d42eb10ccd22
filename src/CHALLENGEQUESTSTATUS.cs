/*
 * Loads the rows of the "challenge_quest" CSV asset into a static list on first access and returns
 * that same list on later reads. ReleaseDic sets it to null, so the next read loads the asset
 * bundle again.
 */
using System.Collections.Generic;

public class CHALLENGEQUESTSTATUS
{
	private static List<ChallengeQuestData> _ChallengeQuest;

	public static List<ChallengeQuestData> ChallengeQuest
	{
		get
		{
			if (_ChallengeQuest == null)
			{
				_ChallengeQuest = new List<ChallengeQuestData>();
				var table = AssetBundleManager.Instance.GetDataFromAssetBundle<CSVChallengeQuestData>("csv", "challenge_quest");

				// For each row in the loaded CSV file
				foreach (ChallengeQuestData tmp in table.challengeQuestData)
				{
					_ChallengeQuest.Add(tmp);
				}
			}

			return _ChallengeQuest;
		}
	}

	public static void ReleaseDic()
	{
		_ChallengeQuest = null;
	}
	public CHALLENGEQUESTSTATUS()
	{
	}
}
