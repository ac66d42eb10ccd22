/// <summary>
/// Values follow declaration order from CANCEL as 0. Inserting a member renumbers every later one,
/// which changes any stored or compared number.
/// </summary>
public enum SKILL_EFFECT
{
	/// <summary>
	/// キャンセル
	/// </summary>
	CANCEL,
	/// <summary>
	/// ステータスアップ
	/// </summary>
	STATUS_UP,
	/// <summary>
	/// ステータスダウン
	/// </summary>
	STATUS_DOWN,
	/// <summary>
	/// ダメージ倍率ダウン
	/// </summary>
	COUNTER_DOWN,
	/// <summary>
	/// スキル2重化
	/// </summary>
	SKILL_DUP,
	/// <summary>
	/// エネルギーアップ
	/// </summary>
	ENERGY_UP,
	/// <summary>
	/// エネルギー停止
	/// </summary>
	ENERGY_STOP,
	/// <summary>
	/// 回復
	/// </summary>
	HEAL,
	/// <summary>
	/// 体力移動
	/// </summary>
	HPM_MOV,
	/// <summary>
	/// ダメージ
	/// </summary>
	DAMAGE,
	/// <summary>
	/// 対象は敵の場合ナイアガラ
	/// </summary>
	DAMAGE_OVER,
	/// <summary>
	/// 攻撃力分のダメージを与える
	/// </summary>
	DAMAGE_ATK,
	/// <summary>
	/// シールド化
	/// </summary>
	SHIELD,
	/// <summary>
	/// 召喚
	/// </summary>
	SUMMON,
	/// <summary>
	/// 召喚コストの加算
	/// </summary>
	SUMMON_ADD,
	/// <summary>
	/// デッキ召喚できるURコスト加算
	/// </summary>
	SUMMON_DECK_R1COST_ADD,
	/// <summary>
	/// 召喚できるURコスト加算
	/// </summary>
	SUMMON_R1COST_ADD,
	/// <summary>
	/// カード破棄
	/// </summary>
	DESTROY,
	/// <summary>
	/// 移動コスト数変動
	/// </summary>
	SPEED_MOV,
	/// <summary>
	/// 移動防止
	/// </summary>
	SPEED_STOP,
	/// <summary>
	/// 必殺技大
	/// </summary>
	SKILL_R1USE
}
