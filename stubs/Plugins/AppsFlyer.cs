// Stand-in for the AppsFlyer SDK: tracking calls are only recorded.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AppsFlyer : MonoBehaviour
{
	/// <summary>
	/// The key is dropped here, neither kept nor written to the record, whereas the AppsFlyer
	/// plugin hands it to its native tracker.
	/// </summary>
	public static void setAppsFlyerKey(string key)
	{
		StandIn.Device.Record("AppsFlyer.setAppsFlyerKey");
	}

	public static void setAppID(string appleAppId)
	{
		StandIn.Device.Record("AppsFlyer.setAppID");
	}

	public static void init(string devKey, string callbackObject)
	{
		StandIn.Device.Record("AppsFlyer.init " + callbackObject);
	}

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
		string values = eventValues == null ? string.Empty : string.Join(",", eventValues.Select(kv => kv.Key + "=" + kv.Value));
		StandIn.Device.Record("AppsFlyer.trackRichEvent " + eventName + " " + values);
	}
}
