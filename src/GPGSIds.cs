/// <summary>
/// Holds 35 achievement identifiers as string constants. There are seven arcade win counts (10 to
/// 1000), four arcade damage totals (100 to 5000), and levels 5, 10, 20, 30, 40 and 50 for each of
/// the fighter, ninja, elf and priest jobs. Because they are const, each value is copied into its
/// callers at compile time, so callers in other assemblies must be rebuilt when a value changes.
/// </summary>
public static class GPGSIds
{
	/// <summary>
	/// Field names and values use different forms: the name ends in win50win while the value ends
	/// in WIN_50. Code refers to the field name, so the value string can change without editing
	/// callers.
	/// </summary>
	public const string achievement_arcade_win50win = "ACHIEVEMENT_ID_ARCADE_WIN_50";

	/// <summary>
	/// Each job's level thresholds run 5, 10, 20, 30, 40 and 50, but entries are neither grouped
	/// nor sorted, so search by job and number before adding one.
	/// </summary>
	public const string achievement_joblevel_fighterlevel_5_exceeded = "ACHIEVEMENT_ID_FIGHTER_LEVEL_5";

	public const string achievement_joblevel_priestlevel_10_exceeded = "ACHIEVEMENT_ID_PRIEST_LEVEL_10";

	public const string achievement_joblevel_fighterlevel_30_exceeded = "ACHIEVEMENT_ID_FIGHTER_LEVEL_30";

	public const string achievement_arcade_win300win = "ACHIEVEMENT_ID_ARCADE_WIN_300";

	public const string achievement_joblevel_priestlevel_30_exceeded = "ACHIEVEMENT_ID_PRIEST_LEVEL_30";

	public const string achievement_joblevel_fighterlevel_50_exceeded = "ACHIEVEMENT_ID_FIGHTER_LEVEL_50";

	/// <summary>
	/// The damage milestones are 100, 1000, 3000 and 5000, and they are spread through the class
	/// rather than kept together.
	/// </summary>
	public const string achievement_arcade_over_damage1000_damage = "ACHIEVEMENT_ID_ARCADE_DAMAGE_1000";

	public const string achievement_joblevel_elflevel_10_exceeded = "ACHIEVEMENT_ID_ELF_LEVEL_10";

	public const string achievement_joblevel_ninjalevel_10_exceeded = "ACHIEVEMENT_ID_NINJA_LEVEL_10";

	public const string achievement_arcade_win10win = "ACHIEVEMENT_ID_ARCADE_WIN_10";

	public const string achievement_joblevel_priestlevel_20_exceeded = "ACHIEVEMENT_ID_PRIEST_LEVEL_20";

	public const string achievement_arcade_over_damage3000_damage = "ACHIEVEMENT_ID_ARCADE_DAMAGE_3000";

	public const string achievement_joblevel_ninjalevel_30_exceeded = "ACHIEVEMENT_ID_NINJA_LEVEL_30";

	/// <summary>
	/// This is the highest arcade win milestone in the set 10, 30, 50, 100, 300, 500 and 1000.
	/// </summary>
	public const string achievement_arcade_win1000win = "ACHIEVEMENT_ID_ARCADE_WIN_1000";

	public const string achievement_joblevel_ninjalevel_50_exceeded = "ACHIEVEMENT_ID_NINJA_LEVEL_50";

	public const string achievement_joblevel_priestlevel_50_exceeded = "ACHIEVEMENT_ID_PRIEST_LEVEL_50";

	public const string achievement_arcade_over_damage5000_damage = "ACHIEVEMENT_ID_ARCADE_DAMAGE_5000";

	public const string achievement_joblevel_elflevel_30_exceeded = "ACHIEVEMENT_ID_ELF_LEVEL_30";

	public const string achievement_joblevel_fighterlevel_20_exceeded = "ACHIEVEMENT_ID_FIGHTER_LEVEL_20";

	public const string achievement_arcade_win100win = "ACHIEVEMENT_ID_ARCADE_WIN_100";

	public const string achievement_joblevel_elflevel_50_exceeded = "ACHIEVEMENT_ID_ELF_LEVEL_50";

	public const string achievement_arcade_win30win = "ACHIEVEMENT_ID_ARCADE_WIN_30";

	public const string achievement_joblevel_fighterlevel_40_exceeded = "ACHIEVEMENT_ID_FIGHTER_LEVEL_40";

	public const string achievement_arcade_win500win = "ACHIEVEMENT_ID_ARCADE_WIN_500";

	public const string achievement_joblevel_elflevel_40_exceeded = "ACHIEVEMENT_ID_ELF_LEVEL_40";

	public const string achievement_joblevel_priestlevel_40_exceeded = "ACHIEVEMENT_ID_PRIEST_LEVEL_40";

	public const string achievement_arcade_over_damage100_damage = "ACHIEVEMENT_ID_ARCADE_DAMAGE_100";

	public const string achievement_joblevel_ninjalevel_20_exceeded = "ACHIEVEMENT_ID_NINJA_LEVEL_20";

	public const string achievement_joblevel_elflevel_5_exceeded = "ACHIEVEMENT_ID_ELF_LEVEL_5";

	public const string achievement_joblevel_ninjalevel_40_exceeded = "ACHIEVEMENT_ID_NINJA_LEVEL_40";

	public const string achievement_joblevel_ninjalevel_5_exceeded = "ACHIEVEMENT_ID_NINJA_LEVEL_5";

	public const string achievement_joblevel_elflevel_20_exceeded = "ACHIEVEMENT_ID_ELF_LEVEL_20";

	public const string achievement_joblevel_priestlevel_5_exceeded = "ACHIEVEMENT_ID_PRIEST_LEVEL_5";

	public const string achievement_joblevel_fighterlevel_10_exceeded = "ACHIEVEMENT_ID_FIGHTER_LEVEL_10";
}
