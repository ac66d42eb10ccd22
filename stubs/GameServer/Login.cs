// Stand-in for the game's server: the title, login, registration and account-link codes
// (rut1110, usr1110, usr1210, cnt1210, usr1231, usr1242).
using System;
using System.Collections.Generic;
using System.Text;

namespace GameServer
{
	public partial class Server
	{
		/// <summary>usr1210: names the server refuses are blank, longer than this or hold control characters.</summary>
		const int NameMaxLength = 16;
		const string LinkCodeLetters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";

		/// <summary>cnt1210: the contract texts by type (1: terms at registration, 4: terms and policies from the menu); blocks end at "\n\n\n".</summary>
		static readonly Dictionary<int, string> Contracts = new Dictionary<int, string>
		{
			{ 1, "利用規約\n\n本規約は、本アプリの利用条件を定めるものです。\n\n\n第1条（適用）\n本規約は、利用者と運営者との間の本アプリの利用に関わる一切の関係に適用されます。\n\n\n第2条（禁止事項）\n利用者は、法令に違反する行為、他の利用者に迷惑をかける行為、不正な手段でのデータ改変を行ってはなりません。\n\n\n第3条（免責）\n運営者は、本アプリの中断・終了によって利用者に生じた損害について責任を負いません。" },
			{ 4, "利用規約\n\n本規約は、本アプリの利用条件を定めるものです。禁止事項・免責については登録時に同意いただいた内容のとおりです。\n\n\n資金決済法に基づく表示\n有償ジェムの有効期限はありません。\n\n\nプライバシーポリシー\n運営者は、利用者の端末識別子とプレイデータをサービスの提供のためにのみ利用します。" },
		};

		readonly System.Random random = new System.Random();
		int userCount;

		void AddLoginHandlers()
		{
			handlers["rut1110"] = Rut1110;
			handlers["usr1110"] = Usr1110;
			handlers["usr1210"] = Usr1210;
			handlers["cnt1210"] = Cnt1210;
			handlers["usr1231"] = Usr1231;
			handlers["usr1242"] = Usr1242;
		}

		/// <summary>Routing: the API and the CDN are this server.</summary>
		object Rut1110(Request request)
		{
			NodeDataRUT1110 data = new NodeDataRUT1110();
			data.result = 1;
			data.api_url = Url;
			data.cdn_url = Url + "cdn/";
			return data;
		}

		/// <summary>
		/// Login of the device (sid): result 3 when no account is linked to it, else the account with a new
		/// login id. login is 0 on the first login of a day (the login bonus is due), 1 after.
		/// </summary>
		object Usr1110(Request request)
		{
			PlayerState p = request.Player;
			if (p == null)
			{
				NodeData unregistered = new NodeData();
				unregistered.result = 3;
				return unregistered;
			}
			p.LoginId = NewId();
			string today = Today.ToString("yyyyMMdd");
			int login = p.LastLoginDay == today ? 1 : 0;
			p.LastLoginDay = today;

			NodeData data = new NodeData();
			data.result = 1;
			data.guid = p.Guid;
			data.lid = p.LoginId;
			data.user_code = p.UserCode;
			data.support_code = p.SupportCode;
			data.name = p.Name;
			data.lv = p.Lv;
			data.exp = p.Exp;
			data.gold = p.Gold;
			data.login = login;
			data.user_card_data = p.Cards;
			data.user_deck_data = p.Decks;
			data.user_item_data = p.Items;
			data.user_job_data = p.Jobs;
			data.user_challenge_data = p.Challenges;
			data.clear_quest_id = p.ClearQuestId;
			data.clear_quest_id_difficulty_01 = p.ClearQuestIdHard;
			data.deck_display = p.DeckDisplay;
			data.tutorial_count = p.TutorialCount;
			return data;
		}

		/// <summary>
		/// Registration of the device (sid) with a name: result 1 and the new account's support code; 4 when the
		/// device already has an account; 2 when the name is refused.
		/// </summary>
		object Usr1210(Request request)
		{
			NodeDataUsr1210 data = new NodeDataUsr1210();
			if (request.Player != null)
			{
				data.result = 4;
				data.support_code = request.Player.SupportCode;
				return data;
			}
			string name = request.Str("name");
			if (string.IsNullOrEmpty(request.Sid) || !IsGoodName(name))
			{
				data.result = 2;
				return data;
			}
			userCount++;
			PlayerState p = StarterKit.NewPlayer(NewId(), name, (100000000 + userCount).ToString(), NewSupportCode());
			p.TutorialCount = Settings.TutorialCount;
			AddDefaultDecks(p);
			playersByGuid[p.Guid] = p;
			LinkDevice(p, request.Sid);
			request.Player = p;
			data.result = 1;
			data.support_code = p.SupportCode;
			return data;
		}

		object Cnt1210(Request request)
		{
			NodeDataCNT1210 data = new NodeDataCNT1210();
			string text;
			if (Contracts.TryGetValue(request.Int("type"), out text))
			{
				data.result = 1;
				data.contract_detail = text;
			}
			else
			{
				data.contract_detail = string.Empty;
			}
			return data;
		}

		/// <summary>Issues a new link code for the account (replacing any open one); password holds the code.</summary>
		object Usr1231(Request request)
		{
			PlayerState p = request.Player;
			StringBuilder code = new StringBuilder();
			for (int i = 0; i < 12; i++)
			{
				if (i > 0 && i % 4 == 0)
				{
					code.Append('-');
				}
				code.Append(LinkCodeLetters[random.Next(LinkCodeLetters.Length)]);
			}
			p.LinkCode = code.ToString();
			// Valid to the end of tomorrow, as the menu's transfer popup tells the player.
			p.LinkCodeExpires = DateTime.Today.AddDays(2).AddSeconds(-1);

			NodeDataUSR1231 data = new NodeDataUSR1231();
			data.result = 1;
			data.password_info = new PasswordInfo();
			data.password_info.password = p.LinkCode;
			data.password_info.expiration_date = p.LinkCodeExpires.ToString("yyyy/MM/dd HH:mm");
			return data;
		}

		/// <summary>
		/// Links this device (sid) to the account whose open link code is the password; the code is then used up.
		/// result 16 for a wrong or expired code.
		/// </summary>
		object Usr1242(Request request)
		{
			NodeDataUsr1242 data = new NodeDataUsr1242();
			string password = (request.Str("password") ?? string.Empty).Trim();
			PlayerState owner = null;
			foreach (PlayerState p in playersByGuid.Values)
			{
				if (p.LinkCode != null && p.LinkCode == password && p.LinkCodeExpires > DateTime.Now)
				{
					owner = p;
				}
			}
			if (owner == null || string.IsNullOrEmpty(request.Sid))
			{
				data.result = 16;
				return data;
			}
			owner.LinkCode = null;
			LinkDevice(owner, request.Sid);
			request.Player = owner;
			data.result = 1;
			data.sid = request.Sid;
			data.name = owner.Name;
			data.support_code = owner.SupportCode;
			return data;
		}

		void LinkDevice(PlayerState p, string sid)
		{
			PlayerState before;
			if (playersBySid.TryGetValue(sid, out before))
			{
				before.Sids.Remove(sid);
			}
			playersBySid[sid] = p;
			p.Sids.Add(sid);
		}

		static bool IsGoodName(string name)
		{
			if (name == null || name.Trim().Length == 0 || new System.Globalization.StringInfo(name).LengthInTextElements > NameMaxLength)
			{
				return false;
			}
			foreach (char c in name)
			{
				if (char.IsControl(c))
				{
					return false;
				}
			}
			return true;
		}

		static string NewId()
		{
			return System.Guid.NewGuid().ToString("N");
		}

		string NewSupportCode()
		{
			while (true)
			{
				StringBuilder code = new StringBuilder();
				for (int i = 0; i < 8; i++)
				{
					code.Append(LinkCodeLetters[random.Next(LinkCodeLetters.Length)]);
				}
				bool used = false;
				foreach (PlayerState p in playersByGuid.Values)
				{
					used |= p.SupportCode == code.ToString();
				}
				if (!used)
				{
					return code.ToString();
				}
			}
		}
	}
}
