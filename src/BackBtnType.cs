/// <summary>
/// クエスト画面の戻るボタンの履歴
/// </summary>
public enum BackBtnType
{
	/// <summary>
	/// None is 0, so an unset field of this type reads as None.
	/// </summary>
	None,
	QuestSelect,
	QuestChalenge,
	ChallengeQuestSelect,
	ChallengeQuestLst,
	SubEpisode
}
