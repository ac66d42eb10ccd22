/// <summary>
/// Skill condition kinds: NONE is the zero default, followed by NON_DAMAGED and UPPER_HPM.
/// </summary>
public enum SKILL_CON
{
	NONE,
	NON_DAMAGED,
	UPPER_HPM
}
