/// <summary>
/// Backed by a byte with explicit values, so every member must stay within 0 to 255.
/// </summary>
public enum ChallengeType : byte
{
	/// <summary>
	/// 通常
	/// </summary>
	Normal = 0,
	/// <summary>
	///コレクション
	/// </summary>
	Collection = 1,
	/// <summary>
	/// 対戦記録
	/// </summary>
	BattleRecord = 2,
	/// <summary>
	/// ランキング
	/// </summary>
	Ranking = 3,
	/// <summary>
	/// タイムリミットチャレンジ
	/// </summary>
	TimeLimit = 4,
}
