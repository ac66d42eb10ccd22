// Stand-in for the game's server: the tutorial's step code (usr1250).
using System.Collections.Generic;

namespace GameServer
{
	public partial class Server
	{
		/// <summary>usr1250: any other result than 1 leaves the client's count where it was.</summary>
		const int TutorialRefused = 2;

		void AddTutorialHandlers()
		{
			handlers["usr1250"] = Usr1250;
		}

		/// <summary>
		/// The tutorial moves on one step: tutorial_count must be the player's count plus one, else it is refused.
		/// login is 0: the tutorial comes before the login bonus on every start, so the day's bonus is still due when it ends.
		/// </summary>
		object Usr1250(Request request)
		{
			PlayerState p = request.Player;
			Dictionary<string, object> data = new Dictionary<string, object>();
			int count = request.Int("tutorial_count");
			if (count != p.TutorialCount + 1)
			{
				data["result"] = TutorialRefused;
				return data;
			}
			p.TutorialCount = count;
			data["result"] = 1;
			data["login"] = 0;
			return data;
		}
	}
}
