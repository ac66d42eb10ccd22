/*
 * Shows a one-time introduction modal for a scene the first time the player reaches it. Static
 * tables hold each scene's title, page count, button label, image names and page texts, and they
 * are parsed lazily into a dictionary keyed by scene. checkOnetimeWithOpenModal looks up the scene
 * and reads that scene's flag from encrypted player prefs. While the flag is 0 it opens the modal,
 * and closing the modal sets the flag to 1 so the intro does not return. Otherwise it runs the
 * caller's alternative action for the main page only.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Onetime
{
    private class OnetimeData
    {
        /// <summary>
        /// Raw table entries. SCENE must exactly match a SceneName member name because it is parsed
        /// with Enum.Parse, and "#n" in TEXT marks a line break.
        /// </summary>
        static List<Dictionary<string, object>> dataList = new List<Dictionary<string, object>>()
        {
			new Dictionary<string, object>()
			{
				{ "SCENE","MAINPAGE" },
				{ "FLAG", "onetime_main" },
				{ "TITLE", "メインページ紹介" },
				{ "PAGE", 7L },
				{ "BUTTON", "閉じる" },
				{ "IMAGE", new List<string>(){"onetime_im_main01","onetime_im_main02","onetime_im_main03","onetime_im_main04","onetime_im_main05","onetime_im_main06","onetime_im_main06"} },
				{ "TEXT", new List<string>(){
					"メインページでは、#n重要なお知らせ#nデッキの作成・削除#nミッションの確認#nといった機能を確認することが出来ます。",
					"ヒーローを左右にフリックすることで、#nデッキを作成・確認したいヒーローへ#n切り替えることが出来ます。",
					"デイリーでミッションが配信されます。#nクリアしてミッション項目をタップすることで#n報酬を得ることが出来ます。",
					"ヒーローは1人毎に3つまで#nデッキを持つことが出来ます。",
					"所持カードからカードをドラッグして、#n10枚組み込むことでデッキが完成します。#n左上のリーダーカードは、#nバトルの開始時、必ず最初の手札に#n持つことが出来るカードになります。",
					"10枚入れてOKを押すとデッキを#n完成させることが出来ます。#n完成しているデッキはレシピを発行して#n周りに共有することも可能です。",
					"ログインボーナスでジェムが#n配られているので、ガチャを回して#nデッキを作成してみましょう！",} },
			},
			new Dictionary<string, object>()
			{
				{ "SCENE","QUEST" },
				{ "FLAG", "onetime_quest" },
				{ "TITLE", "クエストページ紹介" },
				{ "PAGE", 4L },
				{ "BUTTON", "閉じる" },
				{ "IMAGE", new List<string>(){"onetime_im_quest01","onetime_im_quest02","onetime_im_memory01","onetime_im_memory03"} },
				{ "TEXT", new List<string>(){
					"クエストは、マップ上のシンボルを#nタップすることでカード＆ダークネス#n物語を進める事ができます。",
					"ストーリーとバトルをクリアすることで#n次のシンボルが開放されます。#nバトルは条件を満たすと1度だけ#n報酬が貰えるバトルレコードがあります。",
					"クエストを一定数クリアすると#n人物や地域の出来事に関する#n真世界の記憶が追加されます。",
					"真世界の記憶を閲覧すると#n最初の１回だけ報酬を#n入手することができます。",} },
			},
			new Dictionary<string, object>()
			{
				{ "SCENE","CARDMANEGEMENT" },
				{ "FLAG", "onetime_card" },
				{ "TITLE", "カードページ紹介" },
				{ "PAGE", 2L },
				{ "BUTTON", "閉じる" },
				{ "IMAGE", new List<string>(){"onetime_im_card01","onetime_im_card02"} },
				{ "TEXT", new List<string>(){
					"所持しているカードが#n一覧で表示されており、#nパラメータを確認出来ます。",
					"カードをタップした詳細画面では、#n所持スキルやストーリーの確認、#nLvアップに必要な枚数を持っていれば#nLvアップさせることが出来ます。",} },
			},
			new Dictionary<string, object>()
			{
				{ "SCENE","ARCADE" },
				{ "FLAG", "onetime_arcade"  },
				{ "TITLE", "アリーナページ紹介" },
				{ "PAGE", 4L },
				{ "BUTTON", "閉じる" },
				{ "IMAGE", new List<string>(){"onetime_im_arena01","onetime_im_arena02","onetime_im_arena06","onetime_im_arena07"} },
				{ "TEXT", new List<string>(){
					"アリーナでは、他のプレイヤーと#n対戦することが出来ます。#n対戦で使用したいデッキはここを#nタップすることで変更できます",
					"ランクマッチではトロフィーを#n獲得することが出来、#n集めることでグレードが上昇します。",
					"プライベートマッチは、#nルームIDを共有したユーザーとだけ#n対戦できる機能です。#n対戦したいユーザーに教えることで#n特定のユーザーと対戦ができます。",
					"直前までに対戦した結果を#n確認することが出来ます。#n相手のコンボなどを確認しましょう。",} },
			},
		};

        /// <summary>
        /// Cache filled on the first read of onetimeDic. Null means it has not been built yet, so
        /// the parsing below runs once per process.
        /// </summary>
        static Dictionary<SceneName, OnetimeData> _onetimeDic = null;
        public static Dictionary<SceneName, OnetimeData> onetimeDic 
        { get {
                if (_onetimeDic == null)
                {
                    _onetimeDic = new Dictionary<SceneName, OnetimeData>();
                    foreach (var data in dataList)
                    {
                        var onetimeData = new OnetimeData(); ;
                        // Enum.Parse throws for a SCENE string that is not a SceneName member.
                        onetimeData.scene = (SceneName)Enum.Parse(typeof(SceneName), (string)data["SCENE"]);
                        onetimeData.flag = (string)data["FLAG"];
                        onetimeData.title = (string)data["TITLE"];
                        // PAGE is stored boxed as a long (for example 7L), and a boxed long can
                        // only be unboxed as long. So it is unboxed to long first and then
                        // narrowed to int.
                        onetimeData.page = (int)(long)data["PAGE"];
                        onetimeData.button = (string)data["BUTTON"];
                        onetimeData.imageList = (List<string>)data["IMAGE"];
                        var text = (List<string>)data["TEXT"];
                        // Rewrites the TEXT list in place, replacing "#n" with a newline in the
                        // first page entries only. The cache guard keeps this from running twice
                        // on the same list.
                        for (int i = 0; i < onetimeData.page; i++)
                        {
                            text[i] = text[i].Replace("#n", "\n");
                        }
                        onetimeData.textList = text;

                        // Dictionary.Add throws if two table entries name the same scene.
                        _onetimeDic.Add(onetimeData.scene, onetimeData);
                    }
                }
                return _onetimeDic;
            }
        }

        public SceneName scene;
        public string flag;
        public string title;
        public int page;
        public string button;
        public List<string> imageList;
        public List<string> textList;
    }


    /// <summary>
    /// Returns true when the intro modal was opened and false when its flag was already set. The
    /// scene must be a key in the table, or the dictionary indexer throws KeyNotFoundException.
    /// </summary>
    public static bool checkOnetimeWithOpenModal(SceneName scene, Action closeAction = null, Action otherAction = null)
    {
        var onetime = OnetimeData.onetimeDic[scene];
        // A flag value of 0 means this scene's intro has not been closed yet.
        if (onetime != null && EncryptedPlayerPrefs.GetInt(onetime.flag) == 0)
        {
            GameObject modalMenu = ModalWindow.ModalOneTime();
            modalMenu.GetComponent<OnetimeModal>().Init(onetime.title, onetime.imageList, onetime.textList, onetime.button, () =>
            {
                switch (scene)
                {
                    case SceneName.MAINPAGE:
                        {
                        }
                        break;

                    case SceneName.QUEST:
                        {
                        }
                        break;

                    case SceneName.CARDMANEGEMENT:
                        {
                        }
                        break;

                    case SceneName.ARCADE:
                        {
                        }
                        break;
                }
                // Adding to a null closeAction leaves only the flag-setting delegate, so the
                // Invoke below works even without a callback. When a callback was given, it runs
                // before the flag is saved.
                closeAction += () => { EncryptedPlayerPrefs.SetInt(onetime.flag, 1); };
                closeAction.Invoke();
            });
            return true;
        }
        else
        {
            // If no modal is shown, only MAINPAGE invokes otherAction. Every other scene simply
            // returns false.
            switch (scene)
            {
                case SceneName.MAINPAGE:
                    {
                        otherAction?.Invoke();
                    }
                    break;
            }
            return false;
        }
    }
}
