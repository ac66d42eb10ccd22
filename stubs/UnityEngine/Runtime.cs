// Stand-in for Unity's runtime services: UnityEngine.Time (the stand-in's own clock), Application, Screen, Input (no touches), Random, QualitySettings, SleepTimeout, Handheld, RectTransformUtility.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class Time
	{
		internal static float now;
		internal static float realNow;
		internal static int frames;
		static float scale = 1f;

		internal static void ResetClock()
		{
			now = 0f;
			realNow = 0f;
			frames = 0;
			scale = 1f;
			fixedDeltaTime = 0.02f;
		}

		public static float time
		{
			get { return now; }
		}

		public static float deltaTime
		{
			get { return StandIn.Engine.FrameStep * scale; }
		}

		public static float unscaledDeltaTime
		{
			get { return StandIn.Engine.FrameStep; }
		}

		public static float realtimeSinceStartup
		{
			get { return realNow; }
		}

		public static int frameCount
		{
			get { return frames; }
		}

		public static float timeScale
		{
			get { return scale; }
			set { scale = Math.Max(0f, value); }
		}

		public static float fixedDeltaTime { get; set; } = 0.02f;
	}

	public sealed class Application
	{
		internal static readonly List<string> openedUrls = new List<string>();
		internal static bool quitRequested;

		/// <summary>
		/// Android, the build's target, unless the setting UNITY_PLATFORM names another (e.g. WindowsPlayer).
		/// </summary>
		public static RuntimePlatform platform
		{
			get
			{
				RuntimePlatform named;
				return Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_PLATFORM"), out named) ? named : RuntimePlatform.Android;
			}
		}

		public static string unityVersion
		{
			get { return "2019.1.0f2"; }
		}

		public static string version
		{
			get { return "1.0.0"; }
		}

		public static string dataPath
		{
			get { return Folder("data"); }
		}

		public static string persistentDataPath
		{
			get { return Folder("persistent"); }
		}

		public static string temporaryCachePath
		{
			get { return Folder("cache"); }
		}

		static string Folder(string name)
		{
			string path = Path.Combine(StandIn.Engine.Home, name);
			Directory.CreateDirectory(path);
			return path;
		}

		public static int targetFrameRate { get; set; }

		public static SystemLanguage systemLanguage
		{
			get { return SystemLanguage.Japanese; }
		}

		public static NetworkReachability internetReachability
		{
			get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
		}

		// Recorded: StandIn.Engine.OpenedUrls.
		public static void OpenURL(string url)
		{
			openedUrls.Add(url);
			Debug.Log("[OpenURL] " + url);
		}

		// Recorded: StandIn.Engine.QuitRequested. The world keeps running.
		public static void Quit()
		{
			quitRequested = true;
			StandIn.Life.ApplicationQuit();
		}
	}

	public sealed class Screen
	{
		public static int width
		{
			get { return 1080; }
		}

		public static int height
		{
			get { return 1920; }
		}

		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;

		public static bool autorotateToPortrait { get; set; } = true;

		public static bool autorotateToPortraitUpsideDown { get; set; } = true;

		public static bool autorotateToLandscapeLeft { get; set; } = true;

		public static bool autorotateToLandscapeRight { get; set; } = true;

		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public sealed class QualitySettings
	{
		public static int vSyncCount { get; set; }
	}

	// A device with no finger on the screen and no mouse button down, but for the finger or key that
	// StandIn.Pointer.Touch or StandIn.Pointer.Key puts down for one frame.
	public sealed class Input
	{
		internal static Touch[] fingers = new Touch[0];
		internal static KeyCode keyDown = KeyCode.None;

		public static Vector3 mousePosition
		{
			get { return Vector3.zero; }
		}

		public static int touchCount
		{
			get { return fingers.Length; }
		}

		public static Touch[] touches
		{
			get { return fingers; }
		}

		public static bool multiTouchEnabled { get; set; } = true;

		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= fingers.Length)
			{
				throw new ArgumentException("Index out of bounds.");
			}
			return fingers[index];
		}

		// A finger down counts as mouse button 0, as on a device.
		public static bool GetMouseButton(int button)
		{
			return button == 0 && fingers.Length > 0;
		}

		/// <summary>
		/// Always false in this stub; Unity returns true in the frame the button is released, a
		/// lifted finger counting as button 0 on a device.
		/// </summary>
		public static bool GetMouseButtonUp(int button)
		{
			return false;
		}

		public static bool GetKey(KeyCode key)
		{
			return key != KeyCode.None && key == keyDown;
		}
	}

	public sealed class Random
	{
		/// <summary>
		/// Seeded with 0, so every run gives the same numbers until StandIn.Engine.Seed changes
		/// them; Unity seeds its generator differently on each start.
		/// </summary>
		static System.Random random = new System.Random(0);

		// StandIn.Engine.Seed sets the sequence.
		internal static void Seed(int seed)
		{
			random = new System.Random(seed);
		}

		/// <summary>
		/// NextDouble stays below 1, so max is never returned in this stub, while Unity's float
		/// Range can return max.
		/// </summary>
		public static float Range(float min, float max)
		{
			return min + (float)random.NextDouble() * (max - min);
		}

		public static int Range(int min, int max)
		{
			return max <= min ? min : random.Next(min, max);
		}
	}

	public sealed class Handheld
	{
		internal static AndroidActivityIndicatorStyle indicatorStyle = AndroidActivityIndicatorStyle.DontShow;

		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style)
		{
			indicatorStyle = style;
		}
	}

	public sealed class RectTransformUtility
	{
		// The screen point relative to the rectangle's world position, as if the canvas were unscaled.
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			// The camera is ignored and the answer is always true, unlike Unity, which uses the
			// camera and can return false; the screen centre (540, 960) becomes (0, 0, 0) before
			// the inverse transform.
			Vector3 p = rect.InverseTransformPoint(new Vector3(screenPoint.x - Screen.width / 2f, screenPoint.y - Screen.height / 2f, 0));
			localPoint = new Vector2(p.x, p.y);
			return true;
		}
	}
}
