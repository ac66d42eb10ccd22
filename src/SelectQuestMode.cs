/// <summary>
/// Story is 0, so it is the default mode.
/// </summary>
public enum SelectQuestMode
{
	Story,		// ストーリークエスト
	Battle		// バトルクエスト
}
