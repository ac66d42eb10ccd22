/// <summary>
/// バトルオブザーバーの命令
/// </summary>
public enum BATTLE_ORDER
{
	/// <summary>
	/// Values are numbered from 0 here, so inserting a member renumbers every later one.
	/// </summary>
	STOP,
	WAIT,
	TEXT,
	IMAGE_ADD,
	IMAGE_DEL,
	IMAGE_MOV,
	SET_SP,
	EVENT_PUT,
	EVENT_SP,
	EXIT
}
