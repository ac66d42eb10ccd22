/// <summary>
/// バトルの種類 (AI の選択に使う)
/// </summary>
public enum BattleMode
{
	VSCPU,
	AIPLAYER,
	AIARCADE,
	ARCADE,
	FRIEND,
	MULTI,
	REPLAY,
	TUTORIAL
}
