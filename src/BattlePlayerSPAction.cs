/// <summary>
/// 戦略 AI の行動: 必殺技
/// </summary>
public class BattlePlayerSPAction
{
	public int Id;				// 必殺技 ID
	public int SelectIndex;		// 対象カードの index (0 はなし)
}
