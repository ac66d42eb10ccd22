using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Placement runs as a start check, start, position select, then put or cancel.
/// </summary>
public interface IBattleHandCardUI
{
	#region 配置
	/// <summary>
	/// 指定したカードを配置可能か、配置可能な位置情報の取得
	/// (ターン中、行動回数の上限、配置場所の上限チェック等)
	/// </summary>
	bool IActionPutStartEnabled(BattleMain.BattleCard battleCard);
	/// <summary>
	/// Implementations must assign battlePositions even when returning false, because C# requires
	/// out parameters to be set.
	/// </summary>
	bool IActionPutEnabled(BattleMain.BattleCard battleCard, out List<int> battlePositions);

	/// <summary>
	/// カード配置開始時
	/// </summary>
	void IActionPutStart(BattleMain.BattleCard battleCard);

	/// <summary>
	/// カード配置位置選択時(ターゲットボタン、ドラッグ)
	/// </summary>
	void IActionPutSelect(bool isPutDrag, BattleMain.BattleCard battleCard, int position);

	/// <summary>
	/// カード配置時
	/// </summary>
	void IActionPutCard(BattleMain.BattleCard battleCard, int position);

	/// <summary>
	/// カード配置キャンセル時、スキルのターゲット選択に移行する場合に呼ばれる
	/// </summary>
	void IActionPutCancel();
	#endregion
}
