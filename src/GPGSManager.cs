using UnityEngine;

/// <summary>
/// The missions' Google Play Games achievements, reported through Unity's Social API.
/// </summary>
public class GPGSManager : SingletonMonoBehaviour<GPGSManager>
{
	/// <summary>
	/// Shows the achievement with the mission's progress in percent.
	/// </summary>
	public void RevealingAchievement(string achievementId, float percent)
	{
		Social.ReportProgress(achievementId, percent, success => { });
	}

	/// <summary>
	/// Sets the achievement's steps to the mission's count; a mission with no achievement (null) reports nothing.
	/// </summary>
	public void IncrementAchievementSet(string achievementId, int steps)
	{
		if (achievementId == null)
		{
			return;
		}
		Social.ReportProgress(achievementId, steps, success => { });
	}
}
