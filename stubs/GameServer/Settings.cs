// Stand-in for the game's server: the settings that make it answer as the real server would in a refusal.
using System;

namespace GameServer
{
	public class Settings
	{
		/// <summary>node_head.m_status 20 on every reply; only rut1110 is still answered.</summary>
		public bool Maintenance;

		/// <summary>node_head.appli: the app version the server asks for.</summary>
		public int AppVersion = Config.APP_VERSION;

		/// <summary>node_head.resource: the resource version, also the CDN folder the client asks for.</summary>
		public int Resource = 1;

		/// <summary>Codes answered with a node_error: "usr1110", "usr1110,cnt1210" or "all"; null for none.</summary>
		public string ErrorCodes;

		/// <summary>node_head.did; raising it makes a logged-in client log in again.</summary>
		public int Did = 1;

		/// <summary>The tutorial_count a newly registered player starts at; 4 and above: the tutorial is done.</summary>
		public int TutorialCount;

		/// <summary>Reads GAME_SERVER_MAINTENANCE, GAME_SERVER_APP_VERSION, GAME_SERVER_RESOURCE, GAME_SERVER_ERROR and GAME_SERVER_TUTORIAL_COUNT.</summary>
		public static Settings FromEnvironment()
		{
			Settings settings = new Settings();
			settings.Maintenance = EnvInt("GAME_SERVER_MAINTENANCE", 0) != 0;
			settings.AppVersion = EnvInt("GAME_SERVER_APP_VERSION", settings.AppVersion);
			settings.Resource = EnvInt("GAME_SERVER_RESOURCE", settings.Resource);
			string error = Environment.GetEnvironmentVariable("GAME_SERVER_ERROR");
			settings.ErrorCodes = string.IsNullOrEmpty(error) ? null : error;
			settings.TutorialCount = EnvInt("GAME_SERVER_TUTORIAL_COUNT", 0);
			return settings;
		}

		public bool IsRefused(string code)
		{
			if (ErrorCodes == null)
			{
				return false;
			}
			foreach (string one in ErrorCodes.Split(','))
			{
				string name = one.Trim();
				if (name == "all" || name == code)
				{
					return true;
				}
			}
			return false;
		}

		public static int EnvInt(string name, int defaultValue)
		{
			int value;
			return int.TryParse(Environment.GetEnvironmentVariable(name), out value) ? value : defaultValue;
		}
	}
}
