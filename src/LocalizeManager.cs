using UnityEngine;

/// <summary>
/// The language the texts are shown in: the device's, Japanese or else English.
/// </summary>
public static class LocalizeManager
{
	public static LANGUAGE GetLanguage()
	{
		return Application.systemLanguage == SystemLanguage.Japanese ? LANGUAGE.Japanese : LANGUAGE.English;
	}
}
