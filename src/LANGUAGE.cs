/// <summary>
/// Language selection: Key is the zero value, followed by Japanese and English.
/// </summary>
public enum LANGUAGE
{
	Key,
	Japanese,
	English
}
