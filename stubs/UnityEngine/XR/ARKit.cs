// Stand-in for the ARKit plugin (UnityEngine.XR.iOS): a device with no AR support, so hit tests find nothing; with the setting
// StandIn.Device.Ar every hit test finds the one detected plane at a stand-in pose.
using System.Collections.Generic;

namespace UnityEngine.XR.iOS
{
	public struct ARPoint
	{
		public double x;
		public double y;
	}

	public struct ARHitTestResult
	{
		public Matrix4x4 worldTransform;
	}

	public enum ARHitTestResultType
	{
		ARHitTestResultTypeFeaturePoint,
		ARHitTestResultTypeExistingPlaneUsingExtent
	}

	public enum UnityARAlignment
	{
		UnityARAlignmentGravity
	}

	public enum UnityARPlaneDetection
	{
		None,
		Horizontal
	}

	[System.Flags]
	public enum UnityARSessionRunOption
	{
		ARSessionRunOptionResetTracking = 1,
		ARSessionRunOptionRemoveExistingAnchors = 2
	}

	public struct ARKitWorldTrackingSessionConfiguration
	{
		public UnityARAlignment alignment;
		public UnityARPlaneDetection planeDetection;
		public bool getPointCloudData;
		public bool enableLightEstimation;

		public ARKitWorldTrackingSessionConfiguration(UnityARAlignment alignment, UnityARPlaneDetection planeDetection, bool getPointCloudData, bool enableLightEstimation)
		{
			this.alignment = alignment;
			this.planeDetection = planeDetection;
			this.getPointCloudData = getPointCloudData;
			this.enableLightEstimation = enableLightEstimation;
		}
	}

	public class UnityARSessionNativeInterface
	{
		static readonly UnityARSessionNativeInterface session = new UnityARSessionNativeInterface();

		public static UnityARSessionNativeInterface GetARSessionNativeInterface()
		{
			return session;
		}

		public List<ARHitTestResult> HitTest(ARPoint point, ARHitTestResultType types)
		{
			List<ARHitTestResult> hits = new List<ARHitTestResult>();
			if (StandIn.Device.Ar)
			{
				// The types argument only goes into the record, so feature-point and plane tests
				// get the same hit here, unlike ARKit.
				StandIn.Device.Record("ARKit.HitTest " + point.x + " " + point.y + " " + types);
				Vector3 p = StandIn.Device.PlaneHit;
				hits.Add(new ARHitTestResult { worldTransform = new Matrix4x4 { m00 = 1, m11 = 1, m22 = 1, m33 = 1, m03 = p.x, m13 = p.y, m23 = p.z } });
			}
			return hits;
		}

		public void RunWithConfigAndOptions(ARKitWorldTrackingSessionConfiguration config, UnityARSessionRunOption runOptions)
		{
			// Only records the call here, while the plugin starts an ARKit session with this
			// configuration.
			StandIn.Device.Record("ARKit.RunWithConfigAndOptions " + config.planeDetection + " " + runOptions);
		}

		public void RunWithConfig(ARKitWorldTrackingSessionConfiguration config)
		{
			StandIn.Device.Record("ARKit.RunWithConfig " + config.planeDetection);
		}
	}

	public class UnityARMatrixOps
	{
		/// <summary>
		/// The translation part of the matrix.
		/// </summary>
		public static Vector3 GetPosition(Matrix4x4 matrix)
		{
			return new Vector3(matrix.m03, matrix.m13, matrix.m23);
		}
	}

	public class UnityARAnchorManager
	{
		public void Destroy()
		{
			StandIn.Device.Record("ARKit.UnityARAnchorManager.Destroy");
		}
	}
}
