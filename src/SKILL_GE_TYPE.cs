/// <summary>
/// IN_ORDER is 0, so it is the default ordering.
/// </summary>
public enum SKILL_GE_TYPE
{
	/// <summary>
	/// 表示順
	/// </summary>
	IN_ORDER,
	/// <summary>
	/// 同時
	/// </summary>
	SAME_ORDER,
	/// <summary>
	/// 一本線
	/// </summary>
	TARGET_LINEAR,
	/// <summary>
	/// 曲線
	/// </summary>
	TARGET_CURVE,
	/// <summary>
	/// 回転
	/// </summary>
	ROTATION
}
