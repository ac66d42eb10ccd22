/*
 * Builds a static dictionary of challenge rows from the "challenge" CSV asset on first access,
 * keyed by CHALLENGE_ID. ReleaseDic drops it so the next read reloads.
 */
using System.Collections.Generic;

public class CHALLENGESTATUS
{
	public static Dictionary<int, ChallengeData> ChallengeDic
	{
		get
		{
			if (_challengeDic == null)
			{
				_challengeDic = new Dictionary<int, ChallengeData>();
				var table = AssetBundleManager.Instance.GetDataFromAssetBundle<CSVChallengeData>("csv", "challenge");

				// For each row in the loaded CSV file
				foreach (ChallengeData tmp in table.challengeData)
				{
					var num = tmp.CHALLENGE_ID;
					// Dictionary.Add throws on a repeated key, so each CHALLENGE_ID may appear
					// only once in the asset.
					_challengeDic.Add(num, tmp);
				}
			}

			return _challengeDic;
		}
	}

	public static void ReleaseDic()
	{
		_challengeDic = null;
	}

	private static Dictionary<int, ChallengeData> _challengeDic = null;

}
