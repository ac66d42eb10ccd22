/// <summary>
/// Values are implicit, from SELECT as 0 to NEW_CARD_R2 as 14, so new members go at the end.
/// </summary>
public enum SKILL_TARGET
{
	/// <summary>
	/// プレイヤー選択
	/// </summary>
	SELECT,
	/// <summary>
	/// 対象敵選択
	/// </summary>
	SELECT_ENEMY,
	/// <summary>
	/// 本人
	/// </summary>
	SELF,
	/// <summary>
	/// 味方全体
	/// </summary>
	FRIEND_ALL,		
	/// <summary>
	/// 相手のランダム１体
	/// </summary>
	ENEMY_R1,	
	/// <summary>
	/// ランダムで相手2体
	/// </summary>
	ENEMY,
	/// <summary>
	/// 相手の全員
	/// </summary>
	ENEMY_ALL,		
	/// <summary>
	/// カードを攻撃中の敵
	/// </summary>
	ENEMY_AD,
	/// <summary>
	/// プレイヤー本人
	/// </summary>
	PLAYER,	
	/// <summary>
	/// プレイヤー味方全体
	/// </summary>
	PLAYER_FRIEND_ALL,		
	/// <summary>
	/// プレイヤー敵全体
	/// </summary>
	ENEMY_PLAYER,
	/// <summary>
	/// プレイヤー敵全体
	/// </summary>
	ENEMY_PLAYER_ENEMY_ALL,    
	/// <summary>
	/// 新しく出たカードのみ
	/// </summary>
	NEW_CARD,
	/// <summary>
	/// 新しく出たランダム1枚
	/// </summary>
	NEW_CARD_R1,
	/// <summary>
	/// 新しく出たランダム2枚
	/// </summary>
	NEW_CARD_R2
}
