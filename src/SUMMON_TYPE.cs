/// <summary>
/// Summon kinds: UR is zero, and COST1 to COST10 take ordinals one to ten, matching their numbers.
/// </summary>
public enum SUMMON_TYPE
{
	UR,
	COST1,
	COST2,
	COST3,
	COST4,
	COST5,
	COST6,
	COST7,
	COST8,
	COST9,
	COST10
}
