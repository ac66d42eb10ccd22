// Stand-in for Unity's Social API: a device signed in to no game service; each report is recorded (StandIn.Device.Calls) and answers false.
using System;

namespace UnityEngine
{
	public static class Social
	{
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			StandIn.Device.Record("Social.ReportProgress " + achievementID + " " + progress);
			callback(false);
		}
	}
}
