// Stand-in for the game's server: the header's LP recovery with gems (pnt1220) and over time.
using System;

namespace GameServer
{
	public partial class Server
	{
		/// <summary>pnt1220: the gems one full LP recovery costs (Header.ShopRecoverySetting).</summary>
		public const int LpRecoveryGems = 5;
		/// <summary>The seconds one LP takes to come back (UserData.ActionPointRemainTime).</summary>
		public const int LpSeconds = 180;

		void AddHeaderHandlers()
		{
			handlers["pnt1220"] = Pnt1220;
		}

		/// <summary>
		/// Adds a full LP on top of what is left for 5 gems, free gems spent first: result 1; 3 when LP is already
		/// full; 7 when the player holds fewer gems.
		/// </summary>
		object Pnt1220(Request request)
		{
			PlayerState p = request.Player;
			NodeDataPNT1220 data = new NodeDataPNT1220();
			if (p.ActionPoint >= p.ActionPointMax)
			{
				data.result = 3;
				return data;
			}
			if (!p.Take(ItemType.mCrystal, 0, LpRecoveryGems))
			{
				data.result = 7;
				return data;
			}
			p.ActionPoint += p.ActionPointMax;
			data.result = 1;
			return data;
		}

		/// <summary>
		/// Gives back one LP per LpSeconds of the server's clock since ActionPointTime, up to the maximum (while full the
		/// count starts now); answers the seconds to the next point, -1 when full (node_head.action_point_gain_time).
		/// </summary>
		int Regain(PlayerState p)
		{
			DateTime now = Now;
			int points = (int)((now - p.ActionPointTime).TotalSeconds / LpSeconds);
			if (p.ActionPoint + points >= p.ActionPointMax)
			{
				p.ActionPoint = Math.Max(p.ActionPoint, p.ActionPointMax);
				p.ActionPointTime = now;
				return -1;
			}
			p.ActionPoint += points;
			p.ActionPointTime = p.ActionPointTime.AddSeconds(points * LpSeconds);
			return LpSeconds - (int)(now - p.ActionPointTime).TotalSeconds;
		}
	}
}
