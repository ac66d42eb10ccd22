using System;

/// <summary>
/// One job line of the player: job_type is "FIGHTER", "NINJA", "ELF" or "PRIEST", lv starts at 1,
/// exp is the experience gained within the current level.
/// </summary>
[Serializable]
public class UserJobData
{
	public string job_type { get; set; }
	public int lv { get; set; }
	public int exp { get; set; }
}
