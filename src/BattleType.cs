/// <summary>
/// アリーナの対戦種別 (サーバーの 31, 32, 34)
/// </summary>
public enum BattleType
{
	CASUAL = 0,
	TOURNAMENT = 1,
	PRIVATE = 2
}
