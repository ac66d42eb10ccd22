/// <summary>
/// The only member is Clear with the value 0, which is also the default.
/// </summary>
public enum QuestRewardType
{
	Clear		// クリア報酬
}
