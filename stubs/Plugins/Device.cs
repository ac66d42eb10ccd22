// Stand-in helper for the device services (AR, gallery, sharing, clipboard, tracking, sign-in): the record of what the game asked, and the device's settings.
using System;
using System.Collections.Generic;

namespace StandIn
{
	public static class Device
	{
		/// <summary>
		/// One line per call, e.g. "AppsFlyer.trackRichEvent af_login".
		/// </summary>
		public static readonly List<string> Calls = new List<string>();

		/// <summary>
		/// The device supports AR (setting UNITY_AR=1): ARCore is installed and its session tracks, ARKit's too,
		/// and a touch on the screen hits one detected plane. Without it the device has no AR.
		/// </summary>
		public static bool Ar;

		/// <summary>
		/// What ARCore's availability check answers: installed with AR, not capable without. A test may set another.
		/// </summary>
		public static GoogleARCore.ApkAvailabilityStatus ArApk
		{
			get { return apk ?? (Ar ? GoogleARCore.ApkAvailabilityStatus.SupportedInstalled : GoogleARCore.ApkAvailabilityStatus.UnsupportedDeviceNotCapable); }
			set { apk = value; }
		}

		static GoogleARCore.ApkAvailabilityStatus? apk;

		/// <summary>
		/// The Android API level the bridge answers (SDK_INT). A test may set another.
		/// </summary>
		public static int AndroidSdk;

		/// <summary>
		/// The file the gallery's pick returns (setting UNITY_GALLERY_PICK); none, nothing is picked.
		/// </summary>
		public static string GalleryPick;

		// Where a touch meets the detected plane: a table half a metre below the camera, a metre ahead.
		internal static readonly UnityEngine.Vector3 PlaneHit = new UnityEngine.Vector3(0f, -0.5f, 1f);

		static Device()
		{
			Reset();
		}

		/// <summary>
		/// A fresh record and the settings as the environment gives them; the world's reset calls it.
		/// </summary>
		public static void Reset()
		{
			Calls.Clear();
			Ar = Environment.GetEnvironmentVariable("UNITY_AR") == "1";
			apk = null;
			AndroidSdk = 28;
			GalleryPick = Environment.GetEnvironmentVariable("UNITY_GALLERY_PICK");
			GoogleARCore.Session.planesFound = false;
		}

		internal static void Record(string call)
		{
			Calls.Add(call);
		}
	}
}
