/// <summary>
/// Story command kinds, with ordinals BGM 0, IMAGE 1 and VOICE_TEXT 2.
/// </summary>
public enum STORY_COMMAND
{
	BGM,
	IMAGE,
	VOICE_TEXT
}
