// Stand-in for the EvraNix platform SDK (namespace EvraNix): a plain sign-in that always succeeds with a per-run player id.
using System;
using System.Collections.Generic;

namespace EvraNix
{
	public class Error
	{
		internal Error(int code, string message)
		{
			Code = code;
			Message = message;
		}

		public int Code { get; private set; }

		internal string Message { get; private set; }

		public override string ToString()
		{
			return "Error " + Code + ": " + Message;
		}
	}

	public class LaunchOptions
	{
	}

	public class ConfigBuilder
	{
		ConfigBuilder()
		{
		}

		public static ConfigBuilder Instance()
		{
			return new ConfigBuilder();
		}

		public ConfigBuilder LoadFromFile()
		{
			StandIn.Device.Record("EvraNix.ConfigBuilder.LoadFromFile");
			return this;
		}
	}

	public static class SDK
	{
		public static bool IsInitialized { get; private set; }

		public static string SDKVersion
		{
			get { return "stand-in"; }
		}

		public static void Initialize(ConfigBuilder configBuilder, Action<Error, LaunchOptions> callback)
		{
			StandIn.Device.Record("EvraNix.SDK.Initialize");
			IsInitialized = true;
			if (callback != null)
			{
				callback(null, new LaunchOptions());
			}
		}
	}

	/// <summary>
	/// The signed-in player of this run. The ids have a fixed format and are made once per run.
	/// </summary>
	public class UserSession
	{
		static readonly UserSession current = new UserSession();

		readonly string idToken;
		string inAppUserId;
		IDictionary<string, object> extras;

		UserSession()
		{
			string id = Guid.NewGuid().ToString("N");
			PlayerID = "player-" + id.Substring(0, 16);
			idToken = "idtoken-" + id;
		}

		public static UserSession GetCurrent()
		{
			return current;
		}

		public string PlayerID { get; private set; }

		public void SetInAppUserId(string inAppUserId, IDictionary<string, object> extras, Action<Error> callback)
		{
			StandIn.Device.Record("EvraNix.UserSession.SetInAppUserId " + inAppUserId);
			this.inAppUserId = inAppUserId;
			this.extras = extras;
			if (callback != null)
			{
				callback(null);
			}
		}

		public void GetInAppUserId(Action<Error, string, IDictionary<string, object>> callback)
		{
			StandIn.Device.Record("EvraNix.UserSession.GetInAppUserId");
			if (callback != null)
			{
				callback(null, inAppUserId, extras);
			}
		}

		public void GetIDToken(Action<Error, string> callback)
		{
			StandIn.Device.Record("EvraNix.UserSession.GetIDToken");
			if (callback != null)
			{
				callback(null, idToken);
			}
		}
	}
}
