/// <summary>
/// Skill continuation kinds: NONE, which is the zero default, or ALIVE.
/// </summary>
public enum SKILL_CONTINUE
{
	NONE,
	ALIVE
}
