// Stand-in for the game's server: the notices (inf1110).
using System.Collections.Generic;

namespace GameServer
{
	public partial class Server
	{
		/// <summary>The notices, newest first; a link is followed by SceneController.JumpLink.</summary>
		static readonly WebInfoList[] Notices =
		{
			new WebInfoList { info_id = 3, tag = 1, subject = "イベントログインボーナス開催中", content = "期間中にログインすると、毎日ジェムやカードがもらえます。\n5日目にはカードが手に入ります。", content_image = "info_event_01.png", link = "MAINPAGE", open_date = "2026/12/10 12:00" },
			new WebInfoList { info_id = 2, tag = 2, subject = "72時間限定パック販売中", content = "ジェム100個とゴールドのお得なパックを、登録から72時間限定で販売しています。", content_image = "info_shop_01.png", link = "SHOP", open_date = "2026/12/05 12:00" },
			new WebInfoList { info_id = 1, tag = 3, subject = "サービス開始のお知らせ", content = "本日サービスを開始しました。ミッションを達成して報酬を受け取りましょう。", content_image = "info_open_01.png", link = "https://www.game.example/news/1", open_date = "2026/12/01 12:00" },
		};

		void AddNoticesHandlers()
		{
			handlers["inf1110"] = Inf1110;
		}

		object Inf1110(Request request)
		{
			NodeDataINF1110 data = new NodeDataINF1110();
			data.result = 1;
			data.web_info_list = new List<WebInfoList>(Notices);
			return data;
		}
	}
}
