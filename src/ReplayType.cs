/// <summary>
/// None is 0, so a default value means the battle is not a replay.
/// </summary>
public enum ReplayType
{
	None,				// リプレイじゃない
	Myself,				// 自分の保存したリプレイ
	Others,				// 他人が保存したリプレイ
	Official			// 公式のリプレイ(神リプレイ)
}
