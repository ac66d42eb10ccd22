using UnityEngine;

/// <summary>
/// Callbacks for a long press on a battle card, split into begin and end.
/// </summary>
public interface IBattleCardUI
{
	#region デッキ選択表示
	/// <summary>
	/// カード長押し開始時
	/// </summary>
	void IActionBeginHoldCard(BattleMain.BattleCard battleCard);

	/// <summary>
	/// カード長押し終了時
	/// </summary>
	void IActionEndHoldCard(BattleMain.BattleCard battleCard);
	#endregion
}
