/// <summary>
/// The outcome of a battle as the battle scene leaves it in UserData.IsClear.
/// </summary>
public enum BattleResultType
{
	Lose = 0,
	Win = 1,
	Surrended = 2,
}
