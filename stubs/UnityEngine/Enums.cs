// Stand-in for Unity's engine enums the game names: FilterMode, TextureWrapMode, RuntimePlatform, ScreenOrientation, TouchPhase, TextureFormat, AndroidActivityIndicatorStyle, KeyCode, NetworkReachability, SystemLanguage, TextAnchor.
namespace UnityEngine
{
	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1,
		Trilinear = 2,
	}

	public enum TextureWrapMode
	{
		Repeat = 0,
		Clamp = 1,
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		OSXDashboardPlayer = 4,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
	}

	public enum ScreenOrientation
	{
		Unknown = 0,
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		LandscapeRight = 4,
		AutoRotation = 5,
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4,
	}

	public enum TextureFormat
	{
		RGB24 = 3,
		RGBA32 = 4,
	}

	public enum AndroidActivityIndicatorStyle
	{
		DontShow = -1,
		Large = 0,
		InversedLarge = 1,
		Small = 2,
		InversedSmall = 3,
	}

	/// <summary>
	/// Only None and Escape here, where Unity's KeyCode names every key.
	/// </summary>
	public enum KeyCode
	{
		None = 0,
		Escape = 27,
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2,
	}

	/// <summary>
	/// Three members here; Unity's SystemLanguage lists many more languages.
	/// </summary>
	public enum SystemLanguage
	{
		English = 10,
		Japanese = 22,
		Unknown = 42,
	}

	public enum TextAnchor
	{
		UpperLeft = 0,
		UpperCenter = 1,
		UpperRight = 2,
		MiddleLeft = 3,
		MiddleCenter = 4,
		MiddleRight = 5,
		LowerLeft = 6,
		LowerCenter = 7,
		LowerRight = 8,
	}
}
