using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// SP calls take the acting player. IActionSPStart hands back the target getter as a delegate, so
/// the target list is fetched when the caller invokes it rather than when SP starts.
/// </summary>
public interface IBattleSPUI
{
	#region SP表示
	/// <summary>
	/// バトルカードSP(魔法)長押し開始時
	/// </summary>
	void IActionBeginHoldSP(SPAttack sp);

	/// <summary>
	/// バトルカードSP(魔法)長押し終了時
	/// </summary>
	void IActionEndHoldSP(SPAttack sp);
	#endregion

	#region SP攻撃
	/// <summary>
	/// 利用者がSPを使用可能かを判定
	/// </summary>
	bool IActionSPEnabled(BattleMain.BattlePlayer player, SPAttack sp);

	/// <summary>
	/// バトルカードSP(魔法)使用開始時
	/// </summary>
	void IActionSPStart(BattleMain.BattlePlayer player, SPAttack sp, out Func<List<BattleMain.BattleCard>> GetTargets);

	/// <summary>
	/// バトルカードSP(魔法)使用カード選択時(ターゲットボタン、ドラッグ)
	/// </summary>
	void IActionSPSelect(BattleMain.BattlePlayer player, SPAttack sp, bool isSelect, BattleMain.BattleCard targetCard);

	/// <summary>
	/// バトルカードSP(魔法)使用時
	/// </summary>
	void IActionSPAttack(BattleMain.BattlePlayer player, SPAttack sp, BattleMain.BattleCard targetCard);

	/// <summary>
	/// バトルカードSP(魔法)キャンセル時
	/// </summary>
	void IActionSPCancel();
	#endregion
}
