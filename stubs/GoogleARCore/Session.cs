// Stand-in for ARCore's GoogleARCore.Session, Frame and trackables: a device with no AR support (never tracking, no planes, no hits),
// or with the setting StandIn.Device.Ar one that tracks one plane, which every raycast hits at a stand-in pose.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleARCore
{
	public enum ApkAvailabilityStatus
	{
		UnknownError,
		UnsupportedDeviceNotCapable,
		SupportedApkTooOld,
		SupportedNotInstalled,
		SupportedInstalled
	}

	public enum SessionStatus
	{
		Tracking,
		ErrorPermissionNotGranted,
		ErrorSessionConfigurationNotSupported
	}

	public static class SessionStatusExtensions
	{
		public static bool IsError(this SessionStatus status)
		{
			return status != SessionStatus.Tracking;
		}

		public static bool IsValid(this SessionStatus status)
		{
			return !status.IsError();
		}
	}

	public static class Session
	{
		public static SessionStatus Status
		{
			get { return StandIn.Device.Ar ? SessionStatus.Tracking : SessionStatus.ErrorSessionConfigurationNotSupported; }
		}

		public static AsyncTask<ApkAvailabilityStatus> CheckApkAvailability()
		{
			StandIn.Device.Record("GoogleARCore.Session.CheckApkAvailability");
			return new AsyncTask<ApkAvailabilityStatus>(StandIn.Device.ArApk);
		}

		/// <summary>
		/// The game drops the task this answers with, so nothing is returned: the install is refused.
		/// </summary>
		public static void RequestApkInstallation(bool userRequested)
		{
			StandIn.Device.Record("GoogleARCore.Session.RequestApkInstallation " + userRequested);
		}

		// The one plane of a device with AR: new to the first query.
		internal static readonly TrackedPlane plane = new TrackedPlane();
		internal static bool planesFound;

		/// <summary>
		/// The list is emptied, then holds the plane the device tracks, if any. The filter is the repo's TrackableQueryFilter.
		/// </summary>
		public static void GetTrackables<T>(List<T> trackables, Enum filter = null) where T : Trackable
		{
			trackables.Clear();
			if (!StandIn.Device.Ar || plane as T == null || (filter != null && filter.ToString() == "New" && planesFound))
			{
				return;
			}
			planesFound = true;
			trackables.Add((T)(Trackable)plane);
		}
	}

	/// <summary>
	/// The device answers at once, so every task is already complete.
	/// </summary>
	public class AsyncTask<T>
	{
		internal AsyncTask(T result)
		{
			Result = result;
		}

		public T Result { get; private set; }

		public CustomYieldInstruction WaitForCompletion()
		{
			return new WaitUntil(() => true);
		}
	}

	public static class Frame
	{
		/// <summary>
		/// A device with AR hits its plane inside the polygon, at the stand-in pose; without, nothing. The filter is the repo's TrackableHitFlags.
		/// </summary>
		public static bool Raycast(float x, float y, Enum filter, out TrackableHit hitResult)
		{
			hitResult = new TrackableHit();
			if (!StandIn.Device.Ar)
			{
				return false;
			}
			StandIn.Device.Record("GoogleARCore.Frame.Raycast " + x + " " + y);
			hitResult.Pose = new Pose(StandIn.Device.PlaneHit, Quaternion.identity);
			hitResult.Trackable = Session.plane;
			hitResult.Flags = new StandIn.ArValue(1);
			return true;
		}
	}

	public struct TrackableHit
	{
		public Pose Pose { get; internal set; }
		public Trackable Trackable { get; internal set; }
		public StandIn.ArValue Flags { get; internal set; }
	}

	public abstract class Trackable
	{
		internal Trackable()
		{
		}

		public StandIn.ArValue TrackingState
		{
			get { return new StandIn.ArValue(StandIn.Device.Ar ? "Tracking" : "Stopped"); }
		}

		public Anchor CreateAnchor(Pose pose)
		{
			GameObject obj = new GameObject("Anchor");
			obj.transform.position = pose.position;
			obj.transform.rotation = pose.rotation;
			return obj.AddComponent<Anchor>();
		}
	}

	public class TrackedPlane : Trackable
	{
		internal TrackedPlane()
		{
		}
	}

	public class TrackedPoint : Trackable
	{
		internal TrackedPoint()
		{
		}
	}

	public class Anchor : MonoBehaviour
	{
	}
}

namespace StandIn
{
	/// <summary>
	/// A value of one of the repo's own ARCore enums (TrackableHitFlags, TrackingState), which this
	/// assembly cannot name: it compares with them by name, or combines with them by bits.
	/// </summary>
	public struct ArValue
	{
		readonly long bits;
		readonly string name;

		internal ArValue(string name)
		{
			this.name = name;
			bits = 0;
		}

		internal ArValue(long bits)
		{
			this.bits = bits;
			name = null;
		}

		public static ArValue operator &(ArValue a, Enum b)
		{
			return new ArValue(a.bits & Convert.ToInt64(b));
		}

		public static bool operator ==(ArValue a, Enum b)
		{
			return a.name != null ? a.name == b.ToString() : a.bits == Convert.ToInt64(b);
		}

		public static bool operator !=(ArValue a, Enum b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return obj is Enum && this == (Enum)obj;
		}

		public override int GetHashCode()
		{
			return name != null ? name.GetHashCode() : bits.GetHashCode();
		}

		public override string ToString()
		{
			return name ?? bits.ToString();
		}
	}
}

namespace GoogleARCoreInternal
{
	public class LifecycleManager
	{
		static readonly LifecycleManager instance = new LifecycleManager();

		public static LifecycleManager Instance
		{
			get { return instance; }
		}

		public void DestroySession()
		{
			StandIn.Device.Record("GoogleARCore.LifecycleManager.DestroySession");
		}
	}
}

namespace GoogleARCore.HelloAR
{
	public class TrackedPlaneVisualizer : MonoBehaviour
	{
		public void Initialize(TrackedPlane plane)
		{
		}
	}
}

namespace GoogleARCore.Examples.Common
{
	public class PointcloudVisualizer : MonoBehaviour
	{
		public void PointHide()
		{
		}
	}
}
