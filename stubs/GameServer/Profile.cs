// Stand-in for the game's server: the profile codes (prf1110, usr1220).
using System;
using System.Collections.Generic;
using System.Text;

namespace GameServer
{
	public partial class Server
	{
		/// <summary>prf1110: the lowest arena grade (ProfileModal shows grades 1 to 11).</summary>
		const int FirstGrade = 1;

		void AddProfileHandlers()
		{
			handlers["prf1110"] = Prf1110;
			handlers["usr1220"] = Usr1220;
		}

		/// <summary>The profile of the player with this user_code; an empty one is the player's own.</summary>
		object Prf1110(Request request)
		{
			string userCode = request.Str("user_code");
			PlayerState p = string.IsNullOrEmpty(userCode) ? request.Player : null;
			foreach (PlayerState other in playersByGuid.Values)
			{
				if (other.UserCode == userCode)
				{
					p = other;
				}
			}
			NodeDataPrf1110 data = new NodeDataPrf1110();
			if (p == null)
			{
				return data;
			}
			data.result = 1;
			data.name = p.Name;
			data.user_code = p.UserCode;
			data.grade = FirstGrade;
			data.total_win_job = new List<JobWinData>();
			foreach (UserJobData job in p.Jobs)
			{
				data.total_win_job.Add(new JobWinData { job_type = job.job_type, job_lv = job.lv });
			}
			UserCardData favorite = p.Card(p.FavoriteCardIndex);
			if (favorite != null)
			{
				data.favorite_card_id = favorite.card_id;
				data.favorite_card_lv = favorite.card_lv;
			}
			UserDeckData deck = p.Decks.Find(d => d.deck_id == p.DeckDisplay);
			if (deck != null)
			{
				data.card_map = new List<MainDeckInCardData>();
				foreach (int index in deck.card_map)
				{
					UserCardData card = p.Cards.Find(c => c.index == index);
					data.card_map.Add(card == null ? new MainDeckInCardData() : new MainDeckInCardData { card_id = card.card_id, card_lv = card.card_lv });
				}
				data.card_map_leader_id = deck.leader_id;
			}
			return data;
		}

		/// <summary>Rename: name is Base64 of UTF-8; result 1 and the name is kept, 2 when the name is refused as at registration.</summary>
		object Usr1220(Request request)
		{
			NodeDataUSR1220 data = new NodeDataUSR1220();
			string name;
			try
			{
				name = Encoding.UTF8.GetString(Convert.FromBase64String(request.Str("name") ?? string.Empty));
			}
			catch (FormatException)
			{
				name = null;
			}
			if (!IsGoodName(name))
			{
				data.result = 2;
				return data;
			}
			request.Player.Name = name;
			data.result = 1;
			return data;
		}
	}
}
