/// <summary>
/// Lists the eleven skill trigger events, NONE included, with NONE as the zero default.
/// </summary>
public enum SKILL_TRIGGER
{
	NONE,
	SP_ATTACK,
	PUT,
	PUT_SELECT,
	ATTACK_ENEMY,
	ATTACK_OVER,
	DAMAGE,
	DESTROY_SELF,
	ATTACKED_LIVE,
	ATTACKED_DEP,
	SUMMON
}
