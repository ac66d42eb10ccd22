/// <summary>
/// Job categories: COMMON, then fighter, ninja, elf and priest.
/// </summary>
public enum JOB_TYPE
{
	COMMON,
	FIGHTER,
	NINJA,
	ELF,
	PRIEST
}
