// Stand-in for the game's server: the arcade's private rooms (prm1210 to prm1280), held for the run by their
// six-digit number, with the players in them.
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class PlayerState
	{
		/// <summary>The private room the player is in (0 none).</summary>
		public int RoomNum;
	}

	public partial class Server
	{
		/// <summary>prm1210: no room number left; prm1220: the room is full (RoomNoVacancy) or there is none (RoomNotFound); the room is gone (RoomDissolved).</summary>
		public const int RoomNoVacancy = 15;
		public const int RoomNotFound = 16;
		public const int RoomDissolved = 11;
		/// <summary>PRMLobby.status: preparing, ready, choosing a deck.</summary>
		public const int Preparing = 0;
		public const int Ready = 1;
		public const int ChoosingDeck = 2;
		const int RoomSize = 2;
		const int RoomMessages = 6;

		readonly Dictionary<int, List<PRMLobby>> rooms = new Dictionary<int, List<PRMLobby>>();

		void AddArcadeRoomHandlers()
		{
			handlers["prm1210"] = Prm1210;
			handlers["prm1220"] = Prm1220;
			handlers["prm1230"] = Prm1230;
			handlers["prm1240"] = Prm1240;
			handlers["prm1250"] = Prm1250;
			handlers["prm1260"] = Prm1260;
			handlers["prm1262"] = Prm1262;
			handlers["prm1264"] = Prm1264;
			handlers["prm1270"] = Prm1270;
			handlers["prm1280"] = Prm1280;
		}

		/// <summary>The room as the client reads it (every prm reply has the shape of NodeDataPRM1280), is_start 1 once both are ready; a room that is gone: RoomDissolved.</summary>
		NodeDataPRM1280 Room(PlayerState p, int result = 1)
		{
			List<PRMLobby> lobby;
			if (!rooms.TryGetValue(p.RoomNum, out lobby))
			{
				return new NodeDataPRM1280 { result = RoomDissolved, room_num = p.RoomNum, lobby = new List<PRMLobby>() };
			}
			int start = lobby.Count == RoomSize && lobby.All(m => m.status == Ready) ? 1 : 0;
			return new NodeDataPRM1280 { result = result, is_start = start, room_num = p.RoomNum, lobby = lobby };
		}

		/// <summary>The player as a room lists it, with the job of its first deck.</summary>
		static PRMLobby Member(PlayerState p, int host)
		{
			UserDeckData deck = p.Decks.FirstOrDefault();
			return new PRMLobby { guid = p.Guid, name = p.Name, is_host = host, status = Preparing, job_id = deck == null ? 0 : deck.job_id, connection = 1 };
		}

		/// <summary>The player's own entry in its room, or null.</summary>
		PRMLobby Me(PlayerState p)
		{
			List<PRMLobby> lobby;
			return rooms.TryGetValue(p.RoomNum, out lobby) ? lobby.Find(m => m.guid == p.Guid) : null;
		}

		/// <summary>Creates a room with a free six-digit number, the player its host (leaving any room it was in).</summary>
		object Prm1210(Request request)
		{
			PlayerState p = request.Player;
			Leave(p);
			int number;
			do
			{
				number = random.Next(100000, 1000000);
			}
			while (rooms.ContainsKey(number));
			rooms[number] = new List<PRMLobby> { Member(p, 1) };
			p.RoomNum = number;
			return Room(p);
		}

		/// <summary>Joins the room of room_num as its guest: RoomNotFound for no such room, RoomNoVacancy for a full one.</summary>
		object Prm1220(Request request)
		{
			PlayerState p = request.Player;
			List<PRMLobby> lobby;
			int number = request.Int("room_num");
			if (!rooms.TryGetValue(number, out lobby))
			{
				return new NodeDataPRM1280 { result = RoomNotFound, lobby = new List<PRMLobby>() };
			}
			if (lobby.Count >= RoomSize && !lobby.Exists(m => m.guid == p.Guid))
			{
				return new NodeDataPRM1280 { result = RoomNoVacancy, lobby = new List<PRMLobby>() };
			}
			if (p.RoomNum != number)
			{
				Leave(p);
				lobby.Add(Member(p, 0));
				p.RoomNum = number;
			}
			return Room(p);
		}

		/// <summary>Leaves the room: a guest goes alone, the host dissolves it. Answers the room as it was left.</summary>
		object Prm1230(Request request)
		{
			PlayerState p = request.Player;
			NodeDataPRM1280 data = Room(p);
			data.lobby = new List<PRMLobby>(data.lobby);
			data.result = 1;
			Leave(p);
			return data;
		}

		void Leave(PlayerState p)
		{
			PRMLobby me = Me(p);
			if (me != null && me.is_host == 1)
			{
				rooms.Remove(p.RoomNum);
			}
			else if (me != null)
			{
				rooms[p.RoomNum].Remove(me);
			}
			p.RoomNum = 0;
		}

		/// <summary>Toggles the player's ready state (preparing, ready).</summary>
		object Prm1240(Request request)
		{
			PRMLobby me = Me(request.Player);
			if (me != null)
			{
				me.status = me.status == Ready ? Preparing : Ready;
			}
			return Room(request.Player);
		}

		/// <summary>Shows one of the canned messages (message_id, from 0) by the player.</summary>
		object Prm1250(Request request)
		{
			PRMLobby me = Me(request.Player);
			int message = request.Int("message_id");
			if (me != null && message >= 0 && message < RoomMessages)
			{
				me.message_id = message;
			}
			return Room(request.Player);
		}

		/// <summary>prm1260 opens the deck choice (the others see the player choosing); prm1264 closes it.</summary>
		object Prm1260(Request request)
		{
			return DeckChoice(request.Player, ChoosingDeck);
		}

		object Prm1264(Request request)
		{
			return DeckChoice(request.Player, Preparing);
		}

		NodeDataPRM1280 DeckChoice(PlayerState p, int status)
		{
			PRMLobby me = Me(p);
			if (me != null && me.status != Ready)
			{
				me.status = status;
			}
			return Room(p);
		}

		/// <summary>Chooses the deck of deck_id: its job shows in the room, and the choice closes.</summary>
		object Prm1262(Request request)
		{
			PlayerState p = request.Player;
			PRMLobby me = Me(p);
			UserDeckData deck = p.Decks.Find(d => d.deck_id == request.Int("deck_id"));
			if (me != null && deck != null)
			{
				me.job_id = deck.job_id;
				p.ArcadeDeckId = deck.deck_id;
			}
			return DeckChoice(p, Preparing);
		}

		/// <summary>The host sends the guest (tguid) out of the room; the guest's next poll finds itself gone.</summary>
		object Prm1270(Request request)
		{
			PlayerState p = request.Player;
			PRMLobby me = Me(p);
			PlayerState guest = Player(request.Str("tguid"));
			if (me != null && me.is_host == 1 && guest != null && guest != p && guest.RoomNum == p.RoomNum)
			{
				rooms[p.RoomNum].RemoveAll(m => m.guid == guest.Guid);
				guest.RoomNum = -p.RoomNum;
			}
			return Room(p);
		}

		/// <summary>The room's poll. A guest sent out sees the room without itself, once.</summary>
		object Prm1280(Request request)
		{
			PlayerState p = request.Player;
			if (p.RoomNum < 0)
			{
				List<PRMLobby> lobby;
				rooms.TryGetValue(-p.RoomNum, out lobby);
				NodeDataPRM1280 data = new NodeDataPRM1280 { result = 1, room_num = -p.RoomNum, lobby = lobby ?? new List<PRMLobby>() };
				p.RoomNum = 0;
				return data;
			}
			return Room(p);
		}
	}
}
