/// <summary>
/// 戦略 AI の行動: カード配置
/// </summary>
public class BattlePlayerPutCardAction
{
	public BattleInstance.BICard PutCard;
	public int PutPosition;		// 配置位置 1～3
	public int PutSelectIndex;	// スキル対象カードの index (0 はなし)
}
