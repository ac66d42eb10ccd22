// Stand-in helper for the device services (AR, gallery, sharing, clipboard, tracking, sign-in): the record of what the game asked.
using System.Collections.Generic;

namespace StandIn
{
	public static class Device
	{
		/// <summary>
		/// One line per call, e.g. "AppsFlyer.trackRichEvent af_login".
		/// </summary>
		public static readonly List<string> Calls = new List<string>();

		internal static void Record(string call)
		{
			Calls.Add(call);
		}
	}
}
