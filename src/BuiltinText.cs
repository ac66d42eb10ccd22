/// <summary>
/// Provides the program's fixed UI text as public const strings on one static class, reached by
/// name such as BuiltinText.OK, with no state, methods or required call order. Entries sit under
/// headings and share a prefix and numeric suffix per group, and many groups pair a popup title
/// with its body text. Values containing {n} are .NET composite format strings, so whoever shows
/// them must pass them through string.Format or an equivalent with at least as many arguments as
/// the highest index plus one. Some values also carry rich-text color tags, embedded newlines or
/// trailing spaces as part of the text. Because const values are copied into each caller at compile
/// time, an edited value reaches only code rebuilt against this class.
/// </summary>
public static class BuiltinText
{
	/// <summary>
	/// The four job names plus JOB_TYPE_COMMON hold the labels shown for each hero class.
	/// DECKEDITMAIN_2 has the same text as JOB_TYPE_COMMON but is a separate constant, so editing
	/// one leaves the other unchanged.
	/// </summary>
	public const string JOB_TYPE_FIGHTER = "ファイター";
	public const string JOB_TYPE_NINJA = "ニンジャ";
	public const string JOB_TYPE_ELF = "エルフ";
	public const string JOB_TYPE_PRIEST = "プリースト";
	public const string JOB_TYPE_COMMON = "共通";
	/// <summary>
	/// OK and CANCEL are plain button captions. YES_EN/NO_EN and the Japanese YES/NO further down
	/// are separate pairs, so switching one pair's language does not touch the other.
	/// </summary>
	public const string OK = "OK";
	public const string CANCEL = "キャンセル";
	public const string CONFIRM = "確認";
	public const string MESSAGE = "メッセージ";
	public const string CLOSE = "閉じる";
	/// <summary>
	/// The four rarity strings differ only in star count, two for N up to five for UR, and each
	/// wraps its stars in the same color tag. A text component that does not interpret rich text
	/// will show the tag characters literally.
	/// </summary>
	public const string RARITY_N = "<color=#fff352>★★</color>";
	public const string RARITY_R = "<color=#fff352>★★★</color>";
	public const string RARITY_SR = "<color=#fff352>★★★★</color>";
	public const string RARITY_UR = "<color=#fff352>★★★★★</color>";
	public const string YES_EN = "Yes";
	public const string NO_EN = "No";
	public const string GOLD = "ゴールド";
	/// <summary>
	/// CRAFT_POINT is the general currency name and CRAFT_POINT_1 to _3 are its three colored
	/// tiers. The same tier names are repeated inside longer literals in the CardSellResultModal
	/// and CardVarietyMordal groups, so renaming a tier means editing those strings as well.
	/// </summary>
	public const string CRAFT_POINT = "エーテル";
	public const string CRAFT_POINT_1 = "ブルーエーテル";
	public const string CRAFT_POINT_2 = "パープルエーテル";
	public const string CRAFT_POINT_3 = "ゴールドエーテル";
	public const string C_TICKET = "チャレンジチケット";
	public const string G_TICKET = "ガチャチケット";
	/// <summary>
	/// CRYSTAL names the premium currency and CRYSTAL_SHARD its fragment item; HEADER_2 and
	/// HEADER_3 below label the unpaid and paid balances of the same currency.
	/// </summary>
	public const string CRYSTAL = "ジェム";
	public const string CRYSTAL_SHARD = "ジェムの欠片";
	public const string ITEM = "アイテム";
	public const string NORMAL = "Normal";
	public const string HARD = "Hard";
	public const string YES = "はい";
	public const string NO = "いいえ";
	/// <summary>
	/// Both values use the custom "00" format, which pads to at least two digits: arguments 5 and 7
	/// give "あと 05 : 07". A value of 125 prints all three digits, and a negative value keeps its
	/// minus sign, so -3 gives "-03".
	/// </summary>
	public const string HEADER_1 = "あと {0:00} : {1:00}";
	public const string HEADER_2 = "無償ジェム";
	public const string HEADER_3 = "有償ジェム";
	// LPが全回復したときのポップアップのヘッダーとコンテンツ
	public const string HEADER_4 = "回復完了";
	/// <summary>
	/// The body is three lines joined by \n, the last two forming a note marked with ※.
	/// </summary>
	public const string HEADER_5 = "LPを回復しました\n※回復前に残っていたLPも\n現在値に加算されています";
	// 回復出来るLPが残ってないときのポップアップのヘッダーとコンテンツ
	public const string HEADER_6 = "回復不要";
	public const string HEADER_7 = "LPはこれ以上回復できません。";
	// 回復確認ポップアップのヘッダーとコンテンツ
	public const string HEADER_8 = "回復確認";
	/// <summary>
	/// The gem cost of five is written into the literal as a full-width digit rather than a
	/// placeholder. The same wording appears in MENUSCENEMANAGER_17 and _46, NOLPALERTPOPUP_2 and
	/// SHOPSCENEMANAGER_08/_13, so a changed cost has to be edited in each of them.
	/// </summary>
	public const string HEADER_9 = "ジェムを５個消費して\nLPを全回復しますか？";
	/// <summary>
	/// MENUSCENEMANAGER_47 holds this same note wrapped in a color tag; the two are independent
	/// constants.
	/// </summary>
	public const string HEADER_10 = "※現在残っているLPは\n回復後に持ち越されます";

	// アンドアップ
	/// EvraNixInitialized
	public const string ANDAPPINITIALIZED_1 = "多重起動エラー";
	public const string ANDAPPINITIALIZED_2 = "すでにApplicationは起動しています";
	public const string ANDAPPINITIALIZED_3 = "AndAppエラー";
	public const string ANDAPPINITIALIZED_4 = "エラーコード";
	/// EvraNixSetId
	public const string ANDAPPSETID_1 = "認証エラー";
	/// <summary>
	/// Here the error code is part of the literal text rather than a {0} argument, so these
	/// messages cannot display any other code.
	/// </summary>
	public const string ANDAPPSETID_2 = "エラーコード-21061";
	public const string ANDAPPSETID_3 = "サーバーエラー";
	public const string ANDAPPSETID_4 = "ネットワーク接続を確認してください-21000";
	public const string ANDAPPSETID_5 = "AndApp認証";
	public const string ANDAPPSETID_6 = "認証エラー21062";
	/// SetKeyChains
	public const string ANDAPPSETID_7 = "AndApp認証";
	public const string ANDAPPSETID_8 = "認証エラー21062";
	public const string ANDAPPSETID_9 = "認証エラー";
	public const string ANDAPPSETID_10 = "認証に失敗しました";
	
	/// RunWindows
	public const string RUNWINDOWS_1 = "起動中です ";
	public const string RUNWINDOWS_2 = "起動確認 ";
	
	/// HelloARController
	public const string HELLOARCONTROLLER_1 = "このアプリケーションを実行するにはカメラ権限が必要です。";
	public const string HELLOARCONTROLLER_2 = "ARCoreに接続に問題が発生しました。アプリをもう一度起動してください。";
	public const string HELLOARCONTROLLER_3 = "AR確認";
	public const string HELLOARCONTROLLER_4 = "共有しますか？";
	public const string HELLOARCONTROLLER_5 = "ARモード確認";
	public const string HELLOARCONTROLLER_6 = "メインメニューに戻りますか？";
	public const string HELLOARCONTROLLER_7 = "AR画像確認";
	public const string HELLOARCONTROLLER_8 = "Screenshotを確認しますか？";
	public const string HELLOARCONTROLLER_9 = "ARモード確認";
	/// <summary>
	/// The same mode-selection body and mode names appear again in ARDECKMANAGER2_2–_4 and
	/// ARKITCONTROLLER2_2–_4. Each is a separate constant, so a wording change has to be made in
	/// all three places.
	/// </summary>
	public const string HELLOARCONTROLLER_10 = "平面に対してデッキを出現させる場合\n「平面モード」を選択してください\n\n空中にデッキを出現させる場合\n「空間モード」を選択してください";
	public const string HELLOARCONTROLLER_11 = "平面モード";
	public const string HELLOARCONTROLLER_12 = "空間モード";
	
	/// VersionCheck
	public const string VERSIONCHECK_1 = "ARモード確認";
	public const string VERSIONCHECK_2 = "お使いの端末のOSバージョンには対応していません。\nARモードの使用にはAndroid7.0以上のARCore対応端末が必要です。";
	public const string VERSIONCHECK_3 = "ARモード確認";
	public const string VERSIONCHECK_4 = "お使いの端末のOSバージョンには対応していません。\nARモードの使用にはIOS11以上が必要です。";
	public const string VERSIONCHECK_5 = "ARモード確認";
	public const string VERSIONCHECK_6 = "サポートされているapkが古いです";
	public const string VERSIONCHECK_7 = "ARモード確認";
	public const string VERSIONCHECK_8 = "ARCoreがインストールされていません";
	public const string VERSIONCHECK_9 = "ARモード確認";
	public const string VERSIONCHECK_10 = "サポートされていない端末です。\nARモードの使用にはARCore対応端末が必要です。";
	public const string VERSIONCHECK_11 = "ARモード確認";
	public const string VERSIONCHECK_12 = "予期せぬエラーが発生しました。\nアプリケーションを終了します。";
	
	/// ArenaSceneManager
	public const string ARENASCENEMANAGER_1 = "よろしくお願いします";
	public const string ARENASCENEMANAGER_2 = "もう一戦お願いします";
	public const string ARENASCENEMANAGER_3 = "ありがとうございました";
	public const string ARENASCENEMANAGER_4 = "お疲れ様でした";
	public const string ARENASCENEMANAGER_5 = "ナイスゲーム！";
	public const string ARENASCENEMANAGER_6 = "本気でいきます";
	/// <summary>
	/// The room ID is substituted inside Japanese corner brackets, so argument 1234 produces 「1234」
	/// in the middle of the sentence.
	/// </summary>
	public const string ARENASCENEMANAGER_7 = "『カード＆ダークネス』で戦ってくれる人を募集しています！ルームIDは「{0}」です。プライベートマッチで一緒に遊ぼう！";
	public const string ARENASCENEMANAGER_8 = "ランクマッチ";
	/// <summary>
	/// _9 is the label for having no rank, and _10 is the bare rank suffix; _47 combines a number
	/// with that suffix in one format string.
	/// </summary>
	public const string ARENASCENEMANAGER_9 = "圏外";
	public const string ARENASCENEMANAGER_10 = "位";
	public const string ARENASCENEMANAGER_11 = "獲得Ｌトロフィー";
	public const string ARENASCENEMANAGER_12 = "獲得トロフィー";
	/// <summary>
	/// The "{0}個" counter format is repeated in _49, _53 and CHALLENGERANKINGSCROLLITEM_3; argument
	/// 12 gives "12個".
	/// </summary>
	public const string ARENASCENEMANAGER_13 = "{0}個";
	public const string ARENASCENEMANAGER_14 = "ランキング";
	public const string ARENASCENEMANAGER_15 = "報酬";
	public const string ARENASCENEMANAGER_16 = "マッチング中";
	public const string ARENASCENEMANAGER_17 = "対戦相手決定";
	public const string ARENASCENEMANAGER_18 = "バトルリザルト";
	/// <summary>
	/// _19/_20 have the same text as ARCADEVER2REPLAYSELECTPOPUP_1/_2, and _8 and _20 share a
	/// value, but each remains its own constant.
	/// </summary>
	public const string ARENASCENEMANAGER_19 = "フリーマッチ";
	public const string ARENASCENEMANAGER_20 = "ランクマッチ";
	/// <summary>
	/// The runs of spaces on either side of the arrow are part of the value and carry no
	/// placeholders. Trimming or reformatting the text changes how wide it is on screen.
	/// </summary>
	public const string ARENASCENEMANAGER_21 = "グレード           →           に昇格";
	public const string ARENASCENEMANAGER_22 = "グレード           →           に降格";
	public const string ARENASCENEMANAGER_23 = "バトルリザルト";
	public const string ARENASCENEMANAGER_24 = "ジョブＬＶアップ";
	public const string ARENASCENEMANAGER_25 = "勝敗報酬";
	public const string ARENASCENEMANAGER_26 = "連勝報酬";
	public const string ARENASCENEMANAGER_27 = "ポイント報酬";
	public const string ARENASCENEMANAGER_28 = "グレード達成報酬";
	public const string ARENASCENEMANAGER_29 = "デイリー勝利数報酬";
	public const string ARENASCENEMANAGER_30 = "プライベート";
	public const string ARENASCENEMANAGER_31 = "ルームＩＤ入力";
	public const string ARENASCENEMANAGER_32 = "対戦ルーム";
	public const string ARENASCENEMANAGER_33 = "ルームマッチエラー";
	/// <summary>
	/// The \n\n sequences produce blank lines, splitting the body into a heading line and a
	/// two-line explanation.
	/// </summary>
	public const string ARENASCENEMANAGER_34 = "ルームが見つかりませんでした\n\n存在しないルームＩＤか\n既にルームが解散されています";
	public const string ARENASCENEMANAGER_35 = "ルーム満室";
	public const string ARENASCENEMANAGER_36 = "入力された番号のルームは\n満員のようです\n\nお時間をあけて再度お試し頂くか\n別のルームをお探し下さい";
	public const string ARENASCENEMANAGER_37 = "ルーム退室";
	public const string ARENASCENEMANAGER_38 = "ルームから退室しても\nよろしいでしょうか？";
	public const string ARENASCENEMANAGER_39 = "ルーム解散";
	public const string ARENASCENEMANAGER_40 = "ルームを解散しても\nよろしいでしょうか？";
	public const string ARENASCENEMANAGER_41 = "ルームが解散されました";
	public const string ARENASCENEMANAGER_42 = "追い出し";
	public const string ARENASCENEMANAGER_43 = "ゲストをルームから追い出しても\nよろしいでしょうか？";
	public const string ARENASCENEMANAGER_44 = "ゲストをルームから追い出しました";
	public const string ARENASCENEMANAGER_45 = "ルームから追い出されました";
	public const string ARENASCENEMANAGER_46 = "現在混雑しています\n少し時間を置いてから再度お試し下さい";
	/// <summary>
	/// Argument 3 yields "3位". _54 takes two values, so 1 and 10 give "1位 ~ 10位", and it needs both
	/// arguments.
	/// </summary>
	public const string ARENASCENEMANAGER_47 = "{0}位";
	public const string ARENASCENEMANAGER_48 = "LV.{0}";
	public const string ARENASCENEMANAGER_49 = "{0}個";
	public const string ARENASCENEMANAGER_52 = "獲得 Lトロフィー";
	public const string ARENASCENEMANAGER_53 = "{0}個";
	public const string ARENASCENEMANAGER_54 = "{0}位 ~ {1}位";
	public const string ARENASCENEMANAGER_56 = "アリーナ";
	public const string ARENASCENEMANAGER_57 = "マッチング相手が\n見つかりませんでした";
	public const string ARENASCENEMANAGER_58 = "使用デッキ選択";
	public const string ARENASCENEMANAGER_59 = "リプレイ";
	public const string ARENASCENEMANAGER_60 = "現在アリーナは実施されていません\n詳細はお知らせを御覧下さい";
	/// <summary>
	/// _61 and _62 are the two fixed notices for the LEGEND grade ranking, one for the display
	/// condition and one for when no player holds that grade.
	/// </summary>
	public const string ARENASCENEMANAGER_61 = "LEGENDグレードに到達した場合のみ表示されます";
	public const string ARENASCENEMANAGER_62 = "LEGENDグレードに該当者がいません";
	
	/// DeckSelectModule
	public const string DECKSELECTMODULE_1 = "未完成";
	public const string DECKSELECTMODULE_2 = "デッキ選択";
	
	/// NextGradeInfoModule
	public const string NEXTGRADEINFOMODULE_1 = "次のGRADEまで\n{0}pt";
	
	/// ArcadeVer2Room
	public const string ARCADEVER2ROOM_1 = "ID : {0}";
	public const string ARCADEVER2ROOM_2 = "準備中";
	public const string ARCADEVER2ROOM_3 = "準備完了";
	/// PlayerStatus
	public const string ARCADEVER2ROOM_4 = "デッキ選択中";
	public const string ARCADEVER2ROOM_5 = "準備解除";
	/// <summary>
	/// _6 and _7 are English role labels, unlike the Japanese status texts above them.
	/// </summary>
	public const string ARCADEVER2ROOM_6 = "OWNER";
	public const string ARCADEVER2ROOM_7 = "GUEST";
	
	/// ArcadeVer2ReplaySelectPopup
	public const string ARCADEVER2REPLAYSELECTPOPUP_1 = "フリーマッチ";
	public const string ARCADEVER2REPLAYSELECTPOPUP_2 = "ランクマッチ";
	public const string ARCADEVER2REPLAYSELECTPOPUP_3 = "プライベートマッチ";
	public const string ARCADEVER2REPLAYSELECTPOPUP_4 = "VS";
	public const string ARCADEVER2REPLAYSELECTPOPUP_5 = "勝利";
	/// <summary>
	/// Argument 5 gives "5 Views"; the word is always plural regardless of the number.
	/// </summary>
	public const string ARCADEVER2REPLAYSELECTPOPUP_6 = "{0} Views";
	
	/// ARDeckManager
	public const string ARDECKMANAGER2_1 = "ARモード確認";
	public const string ARDECKMANAGER2_2 = "平面に対してデッキを出現させる場合\n「平面モード」を選択してください\n\n空中にデッキを出現させる場合\n「空間モード」を選択してください";
	public const string ARDECKMANAGER2_3 = "平面モード";
	public const string ARDECKMANAGER2_4 = "空間モード";
	
	/// ARKitBtnController
	public const string ARKITBTNCONTROLLER_1 = "ARモード確認";
	public const string ARKITBTNCONTROLLER_2 = "メインメニューに戻りますか？";
	public const string ARKITBTNCONTROLLER_3 = "AR画像確認";
	public const string ARKITBTNCONTROLLER_4 = "Screenshotを確認しますか？";
	public const string ARKITBTNCONTROLLER_5 = "AR確認";
	public const string ARKITBTNCONTROLLER_6 = "共有しますか？";
	public const string ARKITBTNCONTROLLER_7 = "リアルタイムTCG 挑戦者求む！\u3000カード&ダークネス ラストグノウシア iOS: https://store.example/ios Android: https://store.example/android \n#カドダク #ラスグノ";
	
	/// ARKitController2
	public const string ARKITCONTROLLER2_1 = "ARモード確認";
	public const string ARKITCONTROLLER2_2 = "平面に対してデッキを出現させる場合\n「平面モード」を選択してください\n\n空中にデッキを出現させる場合\n「空間モード」を選択してください";
	public const string ARKITCONTROLLER2_3 = "平面モード";
	public const string ARKITCONTROLLER2_4 = "空間モード";
	
	/// BattleDeckCountUI
	public const string BATTLEDECKCOUNTUI_1 = "デッキが尽きた！";
	public const string BATTLEDECKCOUNTUI_2 = "デッキ 残り";
	
	/// BattleMain
	public const string BATTLEMAIN_1 = "サレンダー";
	public const string BATTLEMAIN_2 = "トラッシュ";
	/// <summary>
	/// _3 and _4 are the resume and stop captions for the same action-value control.
	/// </summary>
	public const string BATTLEMAIN_3 = "行動値再開";
	public const string BATTLEMAIN_4 = "行動値停止";
	/// <summary>
	/// Arguments "a","b","c" give "[a][b]配置[c]". BATTLEMAIN_6 needs six arguments: A,B,C,1,D,2 give
	/// "[A][B]攻撃[C(1)]&gt;[D(2)]".
	/// </summary>
	public const string BATTLEMAIN_5 = "[{0}][{1}]配置[{2}]";
	public const string BATTLEMAIN_6 = "[{0}][{1}]攻撃[{2}({3})]>[{4}({5})]";
	public const string BATTLEMAIN_7 = "[{0}][{1}]トラッシュ[{2}]";
	/// <summary>
	/// The trailing space is part of the value. _9 to _11 are the win, loss and draw words.
	/// </summary>
	public const string BATTLEMAIN_8 = "タイムアップ ";
	public const string BATTLEMAIN_9 = "勝ち";
	public const string BATTLEMAIN_10 = "負け";
	public const string BATTLEMAIN_11 = "引き分け";
	
	/// CardDetailModal
	public const string CARDDETAILMODAL_1 = "ストーリー";
	/// <summary>
	/// Each value ends with a newline, so argument 3 gives "あと3枚で", a newline, "レベルアップ可能" and a
	/// final newline.
	/// </summary>
	public const string CARDDETAILMODAL_2 = "あと{0}枚で\nレベルアップ可能\n";
	public const string CARDDETAILMODAL_3 = "あと{0}ゴールドで\nレベルアップ可能\n";
	public const string CARDDETAILMODAL_4 = "売却";
	public const string CARDDETAILMODAL_5 = "Lvアップ";
	public const string CARDDETAILMODAL_6 = "カード生成";
	public const string CARDDETAILMODAL_8 = "お気に入りカード変更確認";
	public const string CARDDETAILMODAL_9 = "カード一覧画面に行きますか？\nカード詳細画面から☆を選ぶことによって\nお気に入りカードの変更ができます。";
	public const string CARDDETAILMODAL_10 = "お気に入りカード変更確認";
	/// <summary>
	/// The new favorite card's name takes a line of its own between the two halves of the question.
	/// </summary>
	public const string CARDDETAILMODAL_11 = "お気に入りカードを\n{0}\nに変更しますか？";
	/// <summary>
	/// _12 and _13 differ only in the spaces around the slash: arguments 2 and 5 give "あと 2 / 5"
	/// and "あと 2/5".
	/// </summary>
	public const string CARDDETAILMODAL_12 = "あと {0} / {1}";
	public const string CARDDETAILMODAL_13 = "あと {0}/{1}";
	
	/// CardSellModal
	public const string CARDSELLMODAL_1 = "デッキにセットされているカードが\n選択されています\n本当に売却してもよろしいでしょうか？";
	public const string CARDSELLMODAL_2 = "ロックされているカードが\n選択されています\n本当に売却してもよろしいでしょうか？";
	public const string CARDSELLMODAL_3 = "レア以上のカードが選択されています\n本当に売却してもよろしいでしょうか？";
	public const string CARDSELLMODAL_4 = "対象のカードがすべて選択されています\ns再度入手してもカードはLv1からとなります\n本当に売却してもよろしいでしょうか？";
	public const string CARDSELLMODAL_5 = "売却確認";
	/// <summary>
	/// _6 ends in two newlines, _7 to _10 each end in one, and _11 begins with one. Joining _6, _7,
	/// _9 and _11 in that order gives the heading, a blank line, two condition lines, a blank line
	/// and the closing question.
	/// </summary>
	public const string CARDSELLMODAL_6 = "以下の条件がカードに含まれています\n\n";
	public const string CARDSELLMODAL_7 = "デッキにセットされている\n";
	public const string CARDSELLMODAL_8 = "ロックされている\n";
	public const string CARDSELLMODAL_9 = "レア以上のカード\n";
	public const string CARDSELLMODAL_10 = "対象カードが全て選択\n";
	public const string CARDSELLMODAL_11 = "\n本当に売却してもよろしいでしょうか？";
	
	/// CardSellResultModal
	public const string CARDSELLRESULTMODAL_1 = "獲得ブルーエーテル";
	public const string CARDSELLRESULTMODAL_2 = "獲得パープルエーテル";
	public const string CARDSELLRESULTMODAL_3 = "獲得ゴールドエーテル";
	
	/// CardVarietyMordal
	public const string CARDVARIETYMODAL_1 = "レベルアップ確認";
	public const string CARDVARIETYMODAL_2 = "カード生成確認";
	public const string CARDVARIETYMODAL_3 = "消費ゴールド";
	public const string CARDVARIETYMODAL_4 = "消費ブルーエーテル";
	public const string CARDVARIETYMODAL_5 = "所持ゴールド";
	public const string CARDVARIETYMODAL_6 = "所持ブルーエーテル";
	/// <summary>
	/// The shortfall lines each end in a newline so several can be joined: _7 with 2 then _8 with
	/// 300 gives "カードが2枚不足しています" and "ゴールドが300不足しています", each on its own line.
	/// </summary>
	public const string CARDVARIETYMODAL_7 = "カードが{0}枚不足しています\n";
	public const string CARDVARIETYMODAL_8 = "ゴールドが{0}不足しています\n";
	public const string CARDVARIETYMODAL_9 = "ブルーエーテルが{0}不足しています\n";
	/// <summary>
	/// Both confirmation bodies end with a newline, so any text appended follows on a new line.
	/// </summary>
	public const string CARDVARIETYMODAL_10 = "レベルアップを実行します\nよろしいですか？\n";
	public const string CARDVARIETYMODAL_11 = "カードを生成します\nよろしいですか？\n";
	public const string CARDVARIETYMODAL_12 = "パープルエーテルが{0}不足しています\n";
	public const string CARDVARIETYMODAL_13 = "ゴールドエーテルが{0}不足しています\n";
	public const string CARDVARIETYMODAL_14 = "消費パープルエーテル";
	public const string CARDVARIETYMODAL_15 = "所持パープルエーテル";
	public const string CARDVARIETYMODAL_16 = "消費ゴールドエーテル";
	public const string CARDVARIETYMODAL_17 = "所持ゴールドエーテル";
	
	/// CardLvUpResluitMordal
	public const string CARDLVUPRESLUTMODAL_1 = "レベルアップ結果";
	
	/// CardCollectionSceneManager
	public const string CARDCOLLECTIONSCENEMANAGER_1 = "カード";
	public const string CARDCOLLECTIONSCENEMANAGER_2 = "不要カード売却";
	public const string CARDCOLLECTIONSCENEMANAGER_3 = "所持ブルーエーテル\n";
	
	/// CardCollectionControlPopup
	public const string CARDCOLLECTIONCONTROLPOPUP_1 = "Craft";
	public const string CARDCOLLECTIONCONTROLPOPUP_2 = "レベルアップ確認";
	public const string CARDCOLLECTIONCONTROLPOPUP_3 = "カード生成確認";
	public const string CARDCOLLECTIONCONTROLPOPUP_4 = "消費ゴールド";
	public const string CARDCOLLECTIONCONTROLPOPUP_5 = "消費ブルーエーテル";
	/// <summary>
	/// Unlike CARDVARIETYMODAL_7 to _9, these shortfall messages carry no placeholder and state no
	/// amount.
	/// </summary>
	public const string CARDCOLLECTIONCONTROLPOPUP_6 = "カードが不足しています\n";
	public const string CARDCOLLECTIONCONTROLPOPUP_7 = "ゴールドが不足しています\n";
	public const string CARDCOLLECTIONCONTROLPOPUP_8 = "エーテルが不足しています\n";
	public const string CARDCOLLECTIONCONTROLPOPUP_9 = "レベルアップを実行します\nよろしいですか？";
	public const string CARDCOLLECTIONCONTROLPOPUP_10 = "エーテルを消費してカードを生成します\nよろしいですか？\n";
	
	/// CardCollectionDetailPopup
	public const string CARDCOLLECTIONDETAILPOPUP_1 = "ストーリー";
	public const string CARDCOLLECTIONDETAILPOPUP_2 = "売却";
	public const string CARDCOLLECTIONDETAILPOPUP_3 = "Lvアップ";
	public const string CARDCOLLECTIONDETAILPOPUP_4 = "クラフト";
	
	/// CardCollectionLongAlertPopup
	public const string CARDCOLLECTIONLONGALERTPOPUP_1 = "以下の条件がカードに含まれています\n\n";
	public const string CARDCOLLECTIONLONGALERTPOPUP_2 = "デッキにセット中\n";
	public const string CARDCOLLECTIONLONGALERTPOPUP_3 = "レア以上のカード\n";
	public const string CARDCOLLECTIONLONGALERTPOPUP_4 = "対象カードが全て選択\n";
	public const string CARDCOLLECTIONLONGALERTPOPUP_5 = "\n本当に売却してもよろしいでしょうか？";
	
	/// CardCollectionShortAlertPopup
	public const string CARDCOLLECTIONSHORTALERTPOPUP_1 = "デッキにセットされているカードが\n選択されています\n本当に売却してもよろしいでしょうか？";
	public const string CARDCOLLECTIONSHORTALERTPOPUP_2 = "レア以上のカードが選択されています\n本当に売却してもよろしいでしょうか？";
	/// <summary>
	/// The all-selected message warns that cards obtained again start from Lv1 and asks for
	/// confirmation in one sentence.
	/// </summary>
	public const string CARDCOLLECTIONSHORTALERTPOPUP_3 = "対象のカードがすべて選択されています\n売却すると再度入手してもカードはLv1からとなりますがよろしいでしょうか？";
	
	/// DeckEditMain
	public const string DECKEDITMAIN_1 = "全体";
	public const string DECKEDITMAIN_2 = "共通";
	public const string DECKEDITMAIN_3 = "一覧モード";
	public const string DECKEDITMAIN_4 = "生成モード";
	public const string DECKEDITMAIN_5 = "デッキの内容が変更されています.\nこれまでの編集を保存しますか？";
	public const string DECKEDITMAIN_6 = "デッキセット確認";
	public const string DECKEDITMAIN_7 = "デッキにカードがセットされていません.\n変更を破棄しますか？";
	public const string DECKEDITMAIN_8 = "デッキに必要な枚数がセットされていません.\n途中で保存しますか？";
	public const string DECKEDITMAIN_9 = "ARモード確認";
	public const string DECKEDITMAIN_10 = "ARモードに必要な枚数がセットされていません.";
	public const string DECKEDITMAIN_11 = "デッキの内容が変更されています。\n変更を保存してARモードに移行しますか？";
	public const string DECKEDITMAIN_12 = "ARモード確認";
	public const string DECKEDITMAIN_13 = "ARモードに移行しますか？";
	/// <summary>
	/// _14 is the title and _15 to _20 repeat the AR error bodies found in VERSIONCHECK, each as an
	/// independent constant.
	/// </summary>
	public const string DECKEDITMAIN_14 = "ARモード確認";
	public const string DECKEDITMAIN_15 = "サポートされているapkが古いです";
	public const string DECKEDITMAIN_16 = "ARCoreがインストールされていません";
	public const string DECKEDITMAIN_17 = "サポートされていない端末です。\nARモードの使用にはARCore対応端末が必要です。";
	public const string DECKEDITMAIN_18 = "予期せぬエラーが発生しました。\nアプリケーションを終了します。";
	public const string DECKEDITMAIN_19 = "お使いの端末のOSバージョンには対応していません。\nARモードの使用にはAndroid7.0以上のARCore対応端末が必要です。";
	public const string DECKEDITMAIN_20 = "お使いの端末のOSバージョンには対応していません。\nARモードの使用にはIOS11以上が必要です。";
	
	/// FooterVer2
	public const string FOOTERVER2_1 = "再ログイン";
	public const string FOOTERVER2_2 = "再ログインしてください";
	
	/// GachaData
	/// GachaScene
	public const string GACHA_1 = "ストーリー";
	public const string GACHA_2 = "1回ガチャ";
	/// <summary>
	/// Arguments 1 and 10 give "1日1回 10連ガチャ"; _4 and _5 each take one value, as in "5連ガチャ".
	/// </summary>
	public const string GACHA_3 = "1日{0}回 {1}連ガチャ";
	public const string GACHA_4 = "1日{0}回ガチャ";
	public const string GACHA_5 = "{0}連ガチャ";
	/// <summary>
	/// Argument {1} is printed before {0}: arguments 5, "X" and an empty {2} give "消費 X5個". All
	/// three arguments must be supplied even when {2} is empty.
	/// </summary>
	public const string GACHA_26 = "消費 {1}{0}個{2}";
	/// <summary>
	/// _29 wraps the free label in a color tag, while _31 holds the same word as plain text.
	/// </summary>
	public const string GACHA_29 = "<color=#ffd700>無料</color>";
	/// <summary>
	/// The "#,0" format adds group separators, so 12345 prints as "12,345" in cultures that use a
	/// comma and zero prints as "0". With {1} and {2} empty the result is "￥ 12,345".
	/// </summary>
	public const string GACHA_36 = "{1}￥ {0:#,0}{2}";
	public const string GACHA_7 = "ガチャ";
	public const string GACHA_8 = "現在ガチャは実施されておりません\n詳細はお知らせwebを御覧下さい";
	public const string GACHA_9 = "改修ガチャ";
	public const string GACHA_10 = "ガチャリザルト";
	public const string GACHA_11 = "ジェムが不足しています\nジェム購入画面に遷移しますか？";
	public const string GACHA_12 = "ゴールドが不足しています";
	public const string GACHA_13 = "必要なアイテムが不足しています";
	public const string GACHA_14 = "DMMPOINTが不足しています";
	/// <summary>
	/// _15 and _17 hold the same counter word, and _16 is a full-width letter used as a currency
	/// mark.
	/// </summary>
	public const string GACHA_15 = "個";
	public const string GACHA_16 = "Ｇ";
	public const string GACHA_17 = "個";
	public const string GACHA_18 = "DMMPoint";
	/// <summary>
	/// Notice that bonus items went to the present box; _20 is the rates label.
	/// </summary>
	public const string GACHA_19 = "おまけはプレゼントボックスに送られました";
	public const string GACHA_20 = "提供割合";
	public const string GACHA_30 = "有償ジェムが不足しています\nジェム購入画面に遷移しますか？";
	public const string GACHA_31 = "無料";
	/// <summary>
	/// The age-check title and body pair, followed by the purchase-failure pair.
	/// </summary>
	public const string GACHA_32 = "年齢確認";
	public const string GACHA_33 = "購入を行う前に生年月の設定をお願いします";
	public const string GACHA_34 = "購入失敗";
	public const string GACHA_35 = "購入に失敗しました";
	/// <summary>
	/// Arguments 2 and 3 give the colored "STEP 2" followed by two spaces and "あと 3 周"; _28 is the
	/// same colored part without the remaining count.
	/// </summary>
	public const string GACHA_21 = "<color=#00bfff>STEP {0}</color>  あと {1} 周";
	public const string GACHA_22 = "×{0}";
	/// <summary>
	/// "D2" accepts only integral values and pads to two digits: 3 and 7 give "あと 03日 07時間", and
	/// 123 keeps all digits. Passing a float or double to these three formats makes string.Format
	/// throw a FormatException.
	/// </summary>
	public const string GACHA_23 = "あと {0:D2}日 {1:D2}時間";
	public const string GACHA_24 = "あと {0:D2}時間 {1:D2}分";
	public const string GACHA_25 = "あと {0:D2}分";
	public const string GACHA_28 = "<color=#00bfff>STEP {0}</color>";
	/// <summary>
	/// Argument 4 gives "あと 4 回".
	/// </summary>
	public const string GACHA_37 = "あと {0} 回";
	
	
	/// LoginSystem
	public const string LOGINSYSTEM_1 = "ダウンロードエラー";
	public const string LOGINSYSTEM_2 = "リソースダウンロードでエラーが発生しました";
	public const string LOGINSYSTEM_3 = "ゲームスタート";
	/// <summary>
	/// The blank line splits the body into the instruction for linking an existing ID and the
	/// warning about choosing new registration first.
	/// </summary>
	public const string LOGINSYSTEM_4 = "他端末からデータを連携してプレイする場合は\n「連携ID」を選択して下さい\n\n「新規登録」を選択した後に連携IDしたい場合は\n再度アプリをインストールする必要があります";
	public const string LOGINSYSTEM_5 = "連携ID";
	public const string LOGINSYSTEM_6 = "新規登録";
	public const string LOGINSYSTEM_7 = "ID連携に必要な情報を入力したあとに\nＯＫボタンを押してください";
	public const string LOGINSYSTEM_8 = "ID連携失敗";
	/// <summary>
	/// _9 and _10 end in two newlines and _11 in two, so joining _9, _10 with name "P", _11 and _12
	/// gives each part as its own paragraph; _32 holds the same text as _9.
	/// </summary>
	public const string LOGINSYSTEM_9 = "連携用IDの入力が完了しました\n\n";
	public const string LOGINSYSTEM_10 = "プレイヤー名\n{0}\n\n";
	public const string LOGINSYSTEM_11 = "OKを押すことでタイトルに戻ります\n\n";
	public const string LOGINSYSTEM_12 = "※使用されたコードは使用できなくなります\n新たに連携が必要になる場合は\n新しく設定を行ってください";
	public const string LOGINSYSTEM_13 = "連携失敗";
	public const string LOGINSYSTEM_14 = "入力された内容に誤りがあるか\n\n入力期限切れの可能性があります";
	public const string LOGINSYSTEM_15 = "このユーザーはアカウント制限されています";
	public const string LOGINSYSTEM_16 = "利用規約";
	public const string LOGINSYSTEM_17 = "利用規約に同意して\nゲームを開始しますか？";
	public const string LOGINSYSTEM_18 = "カード&ダークネスをプレイするには\n利用規約への同意が必要です";
	public const string LOGINSYSTEM_19 = "プレイヤー名";
	public const string LOGINSYSTEM_20 = "プレイヤー名を入力したあとに\nＯＫボタンを押してください\n※プレイヤー名はプレイ中でも変更できます";
	public const string LOGINSYSTEM_21 = "プレイヤー名未入力";
	public const string LOGINSYSTEM_22 = "プレイヤー名を入力してください";
	public const string LOGINSYSTEM_23 = "新規登録成功";
	public const string LOGINSYSTEM_24 = "ユーザー登録に成功しました";
	public const string LOGINSYSTEM_25 = "新規登録失敗";
	public const string LOGINSYSTEM_26 = "ユーザー登録に失敗しました\n入力されたプレイヤー名に\n不適切な文字列が含まれている可能性があります";
	/// <summary>
	/// _27 and _29 are English identifiers kept as text, not sentences.
	/// </summary>
	public const string LOGINSYSTEM_27 = "IDConflict";
	public const string LOGINSYSTEM_28 = "すでに別のIDと紐ついています";
	public const string LOGINSYSTEM_29 = "LinkedMBGA";
	public const string LOGINSYSTEM_30 = "エラーコード";
	public const string LOGINSYSTEM_31 = "連携完了";
	public const string LOGINSYSTEM_32 = "連携用IDの入力が完了しました\n\n";
	public const string LOGINSYSTEM_33 = "連携ID";
	/// <summary>
	/// The input rule in the body, uppercase half-width letters, digits and hyphens, is only stated
	/// here; nothing in this class validates the input.
	/// </summary>
	public const string LOGINSYSTEM_34 = "連携IDを入力したあとに\nＯＫボタンを押してください\n※文字は半角英数大文字と-(ハイフン)になります";
	public const string LOGINSYSTEM_35 = "※AndApp間での連携はモバゲー連携を利用してください";
	public const string LOGINSYSTEM_36 = "※新規登録を選択した場合、データ連携はできません。\nデータ連携が行えるのは初回登録時のみですので、\nご注意ください";
	
	/// LoginBonusReceiveModal
	public const string LOGINBONUSRECEIVEMODAL_1 = "<color=#C5BD9EFF>{0}×{1}</color>\n";
	public const string LOGINBONUSRECEIVEMODAL_2 = "<color=#C5BD9EFF>受け取りました</color>\n";
	public const string LOGINBONUSRECEIVEMODAL_3 = "<color=#41C7F8FF>プレゼントボックスに送られます</color>";
	public const string LOGINBONUSRECEIVEMODAL_4 = "ログインボーナス受取";
	
	/// バナーボタン
	public const string BANNERBUTTON_1 = "お知らせ";
	/// DeckMenuModal
	public const string DECKMENUMODAL_1 = "新規デッキ作成";
	public const string DECKMENUMODAL_2 = "デッキコピー";
	public const string DECKMENUMODAL_3 = "おまかせ";
	public const string DECKMENUMODAL_4 = "レシピ読み込み";
	public const string DECKMENUMODAL_5 = "初期デッキ作成";
	public const string DECKMENUMODAL_6 = "ARモード";
	public const string DECKMENUMODAL_7 = "デッキ編集";
	public const string DECKMENUMODAL_8 = "レシピ発行";
	public const string DECKMENUMODAL_9 = "デッキ確認";
	public const string DECKMENUMODAL_10 = "デッキ名変更";
	public const string DECKMENUMODAL_11 = "デッキ削除";
	public const string DECKMENUMODAL_12 = "レシピ発行エラー";
	/// <summary>
	/// Title _12 and body _13 cover issuing a recipe from an incomplete deck; _14 to _25 repeat the
	/// AR title and body pairs from VERSIONCHECK.
	/// </summary>
	public const string DECKMENUMODAL_13 = "デッキに必要な枚数が\nセットされていません。";
	public const string DECKMENUMODAL_14 = "ARモード確認";
	public const string DECKMENUMODAL_15 = "お使いの端末のOSバージョンには対応していません。\nARモードの使用にはAndroid7.0以上のARCore対応端末が必要です。";
	public const string DECKMENUMODAL_16 = "ARモード確認";
	public const string DECKMENUMODAL_17 = "お使いの端末のOSバージョンには対応していません。\nARモードの使用にはIOS11以上が必要です。";
	public const string DECKMENUMODAL_18 = "ARモード確認";
	public const string DECKMENUMODAL_19 = "サポートされているapkが古いです";
	public const string DECKMENUMODAL_20 = "ARモード確認";
	public const string DECKMENUMODAL_21 = "ARCoreがインストールされていません";
	public const string DECKMENUMODAL_22 = "ARモード確認";
	public const string DECKMENUMODAL_23 = "サポートされていない端末です。\nARモードの使用にはARCore対応端末が必要です。";
	public const string DECKMENUMODAL_24 = "ARモード確認";
	public const string DECKMENUMODAL_25 = "予期せぬエラーが発生しました。\nアプリケーションを終了します。";
	/// <summary>
	/// "0.0" rounds to one decimal place: 3.46 gives "平均コスト 3.5" and 4 gives "4.0", with the
	/// decimal mark taken from the current culture.
	/// </summary>
	public const string DECKMENUMODAL_26 = "平均コスト {0:0.0}";
	/// DeckNamePanelCopyOr
	public const string DECKNAMEPANELCOPYOR_1 = "コピー確認";
	/// <summary>
	/// The deck name sits on the first line and the question on the second.
	/// </summary>
	public const string DECKNAMEPANELCOPYOR_2 = "{0}を\nコピーしますか？";

	/// DeckUnitController2
	public const string DECKUNITCONTROLLER2_1 = "\n<color=#ff0000ff>(未完成)</color>";
	public const string DECKUNITCONTROLLER2_2 = "新規作成";
	public const string DECKUNITCONTROLLER2_3 = "レシピ読み込みエラー";
	public const string DECKUNITCONTROLLER2_4 = "存在しないレシピが\n入力されています。\nレシピを確認して、\n再度入力してください。";
	public const string DECKUNITCONTROLLER2_5 = "これ以上デッキを増やすことは出来ません";
	/// <summary>
	/// _6 to _9 give one limit message per job type, in the same order as the JOB_TYPE constants.
	/// </summary>
	public const string DECKUNITCONTROLLER2_6 = "ファイターデッキは\nこれ以上作成できません";
	public const string DECKUNITCONTROLLER2_7 = "ニンジャデッキは\nこれ以上作成できません";
	public const string DECKUNITCONTROLLER2_8 = "エルフデッキは\nこれ以上作成できません";
	public const string DECKUNITCONTROLLER2_9 = "プリーストデッキは\nこれ以上作成できません";
	public const string DECKUNITCONTROLLER2_10 = "カード不足";
	/// <summary>
	/// Argument {0} is inserted after the word for card, e.g. "X" yields "このデッキを構築するカード Xが足りていません".
	/// </summary>
	public const string DECKUNITCONTROLLER2_11 = "このデッキを構築するカード {0}が足りていません";
	public const string DECKUNITCONTROLLER2_12 = "レシピ読み込み成功";
	public const string DECKUNITCONTROLLER2_13 = "レシピの読み込みに\n成功しました";
	public const string DECKUNITCONTROLLER2_14 = "インポートデッキ";
	
	/// MainPage
	public const string MAINPAGE_1 = "お知らせ";
	
	/// MissionWindow
	public const string MISSIONWINDOW_1 = "ミッション達成";
	/// <summary>
	/// Arguments "X" and 2 give "X×2を受け取りました" followed by the present-box note on a second line.
	/// </summary>
	public const string MISSIONWINDOW_2 = "{0}×{1}を受け取りました\n報酬はプレゼントBOXへ送られます";
	public const string MISSIONWINDOW_3 = "達成済みの報酬を全て受け取りました\n報酬はプレゼントBOXへ送られます";
	
	/// RecipeCreatePopup
	public const string RECIPECREATEPOPUP_1 = "『カード＆ダークネス』のデッキレシピを作成しました。レシピIDは「{0}」です。バトルで活用してください！";
	
	/// RecipeInputPopup
	public const string RECIPEINPUTPOPUP_1 = "レシピ読み込みエラー";
	public const string RECIPEINPUTPOPUP_2 = "存在しないレシピが入力されています。\nレシピを確認して、再度入力してください。";
	
	/// RenamePopup
	public const string RENAMEPOPUP_1 = "デッキ名変更失敗";
	/// <summary>
	/// Title and body for a rejected deck rename.
	/// </summary>
	public const string RENAMEPOPUP_2 = "入力された内容に\n不適切な文字列が含まれている可能性があります";
	
	/// ヘルプ
	public const string TIPS_TITLE1 = "ラストグノウシアの世界について";
	public const string TIPS_CONTENT1 = "太古の時代より封印されていた\n「楽園」の扉が開かれたことにより\n伝説の彼方に忘れられし\nいにしえの「聖霊」と「邪霊」が蘇り\n真世界グノウシアは\n「審判の時代」を迎え\n破局へと向かっています。";
	public const string TIPS_TITLE2 = "プレイヤーの目的";
	public const string TIPS_CONTENT2 = "プレイヤーは「審判の時代」を迎えた真世界\n「グノウシア」を旅しながら、世界を破滅から\n救うことが目的です。\nなぜ「審判の時代」を迎えてしまったのか、\nその謎を解くべく旅を続け、\nこの世界を救ってください。";
	public const string TIPS_TITLE3 = "エブラール";
	public const string TIPS_CONTENT3 = "戦いつづけることを自らの使命とする\n北方出身の戦士。\n様々な体術や武器防具の\n扱い方を熟知しており\n攻守に優れた戦いを繰り広げる。\n忠義に厚く、誰にでも礼儀正しいが\n女性に対して寛容すぎるところがある。";
	public const string TIPS_TITLE4 = "ソウマ";
	public const string TIPS_CONTENT4 = "世界の運命を見極めるため\n大陸中を旅するニンジャ。\n時には策略で\nまたある時には細やかな指先で\n古今東西のあらゆる知と技を駆使し戦う。\n不言実行を貫く彼は一見とっつきづらいが\n常に探求を怠らない姿勢は信頼に値する。";
	public const string TIPS_TITLE5 = "アルテミア";
	public const string TIPS_CONTENT5 = "退屈な樹海の暮らしに飽きて\n飛び出してきたエルフ。\n遠距離からの攻撃を得意としており\n華奢ながら機敏な動きで敵を翻弄する。\n楽しさを求めて行動する傾向があり\n時にはそれがあだになることも。";
	public const string TIPS_TITLE6 = "シャンティ";
	public const string TIPS_CONTENT6 = "滅びゆく世界を救うため\n自ら望んで旅に出た聖職者。\n高い霊力の持ち主で\n祈りによる癒しと加護で敵に立ち向かう。\n相手が誰であろうと自分の信念を曲げないが\nしばしばその態度が\n傲慢と取られることがある。";
	public const string TIPS_TITLE7 = "勝敗について";
	public const string TIPS_CONTENT7 = "制限時間以内に\n敵ヒーローのＨＰを０にするか\n敵ヒーローより自分のヒーローが\nＨＰを多く残した状態で\n時間切れとなった場合に\n勝利することが出来ます。\nクエストバトルによっては\n条件が異なる場合があります。";
	public const string TIPS_TITLE8 = "ヒーロー";
	public const string TIPS_CONTENT8 = "4人のヒーローたちはそれぞれに\n使用できるカードが決まっており、\n特徴的なSP（特殊能力）を持っています。\nそれぞれの特徴を把握し、\nバトルを有利に進めましょう。";
	public const string TIPS_TITLE9 = "カードのコスト";
	public const string TIPS_CONTENT9 = "コストは場にユニットとして配置するのに\n必要なエネルギー量であり、\nエネルギーが不足している状態では\nユニットを呼び出すことが出来ません。";
	public const string TIPS_TITLE10 = "カードのＡＴＫ（攻撃力）";
	public const string TIPS_CONTENT10 = "ATKはユニットの攻撃力であり、\nこの数値分だけ相手のHPにダメージを\n与えることができます。";
	public const string TIPS_TITLE11 = "カードのＨＰ（耐久力）";
	public const string TIPS_CONTENT11 = "HPはユニットの耐久力であり、\nこの値が０になると破壊されてしまい、\n場から取り除かれます。";
	public const string TIPS_TITLE12 = "デッキ";
	/// <summary>
	/// The counts written into the help text (10 kinds and 20 cards here, maximum energy 10,
	/// restoring 4 energy, the 10-second stop, maximum level 5) are literal text; nothing in this
	/// class ties them to game values.
	/// </summary>
	public const string TIPS_CONTENT12 = "バトルで使用する10種20枚のカードセット。\n10種のカードをセットすることで、\n自動的に20枚のデッキとして使用できます。";
	public const string TIPS_TITLE13 = "エネルギー";
	public const string TIPS_CONTENT13 = "一定時間で自動的に貯まっていき、最大で\n10まで貯めておくことが可能です。\n手札のカードを場に出す際に必要です。";
	public const string TIPS_TITLE14 = "ユニット";
	public const string TIPS_CONTENT14 = "エネルギーを消費し、手札のカードが自陣に\n配置された状態を「ユニット」と呼びます。\nカードは場に登場しユニットとなる際、\n自動的に溜まっていく攻撃ゲージを持ちます。";
	public const string TIPS_TITLE15 = "ユニットの攻撃";
	public const string TIPS_CONTENT15 = "ユニットの攻撃ゲージが最大値まで溜まると\nユニットは自動で正面の敵ユニット、\n正面に敵ユニットがいない場合には\n敵ヒーローを攻撃します。\n攻撃後、攻撃ゲージは\n再度ゼロからカウントされます。";
	public const string TIPS_TITLE16 = "スキルについて";
	public const string TIPS_CONTENT16 = "カード（ユニット）が持つ特殊な能力です。\n「ユニット化した時」や「破壊された時」など\n条件を満たすことで発動し、\nダメージを与えたり、味方を強化するなど\nバトルを有利に進めることができます。";
	public const string TIPS_TITLE17 = "スペシャルの使用方法";
	public const string TIPS_CONTENT17 = "ヒーローごとに持つ能力で\nバトル中、ヒーローの左側に表示された\nゲージが一定値まで溜まることで\n発動することができます。";
	public const string TIPS_TITLE18 = "ファイターのスペシャル";
	public const string TIPS_CONTENT18 = "指定した敵陣のユニットを\n１体破壊します。";
	public const string TIPS_TITLE19 = "ニンジャのスペシャル";
	public const string TIPS_CONTENT19 = "敵陣のユニットすべての攻撃カウントを\n１０秒停止させます。\n停止している間、敵ユニットから\n反撃ダメージを受けなくなります。";
	public const string TIPS_TITLE20 = "エルフのスペシャル";
	public const string TIPS_CONTENT20 = "敵陣のユニットすべてに\nダメージを与えることが出来ます。";
	public const string TIPS_TITLE21 = "プリーストのスペシャル";
	public const string TIPS_CONTENT21 = "自分のエネルギーを４回復します。";
	public const string TIPS_TITLE22 = "クエスト";
	public const string TIPS_CONTENT22 = "クエストでは\n真世界グノウシアの各地で起こる事件を\n解決しながら、ストーリーが進行します。";
	public const string TIPS_TITLE23 = "アリーナ";
	public const string TIPS_CONTENT23 = "プレイヤー同士でトロフィーを取り合う\nバトルです。勝利するとトロフィーが増加し\n敗北するとトロフィーが減少します。\n獲得トロフィー数が多ければ多いほど\n上位のグレードに挑戦できます。";
	public const string TIPS_TITLE24 = "ヒーローのレベルアップ";
	/// <summary>
	/// The amount of 25 here also appears in LEVELUP_1, so both strings need editing if that amount
	/// changes.
	/// </summary>
	public const string TIPS_CONTENT24 = "ヒーロー毎にレベルがあり\nヒーローのレベルが上がると\n２５が回復します。\nまた、各ヒーローのレベルが上がると\n最大ＬＰが上昇します。";
	public const string TIPS_TITLE25 = "デッキ編成";
	public const string TIPS_CONTENT25 = "メイン画面より\nデッキが作成されていない枠を\nタップすることで\n新規作成メニューが開かれます。\n新規作成を選んで\n画面上部にある１０個のデッキ枠に\nカード一覧から１０枚選んでセットして\nＯＫを押すことでデッキが完成します。";
	public const string TIPS_TITLE26 = "カードの強化方法";
	public const string TIPS_CONTENT26 = "同じカードを一定枚数以上\n所持している状態で\nＬＶアップボタンを押すことで\nカードのパラメータを\nアップさせることが出来ます。\nＬＶアップには\nカードとゴールドが必要です。\nＬＶは最大５まで上げることが出来ます。";
	
	/// DownLoadManager
	public const string DOWNLOADMANAGER_1 = "リソースチェック中";
	
	/// GameManager
	public const string GAMEMANAGER_1 = "ＬＰ最大まで回復！";
	public const string GAMEMANAGER_2 = "カード&ダークネス";
	
	/// NetworkManager
	public const string NETWORKMANAGER_1 = "メンテナンス";
	/// <summary>
	/// Titles and bodies come in pairs: maintenance, app update, resource update and communication
	/// error; _9 is a stand-alone retry notice.
	/// </summary>
	public const string NETWORKMANAGER_2 = "現在メンテナンス中です\nメンテナンス終了後にログインをお願いします";
	public const string NETWORKMANAGER_3 = "アプリバージョンアップ";
	public const string NETWORKMANAGER_4 = "アプリの最新版をダウンロードしてください";
	public const string NETWORKMANAGER_5 = "リソースバージョンアップ";
	public const string NETWORKMANAGER_6 = "最新のリソースをダウンロードしてください";
	public const string NETWORKMANAGER_7 = "通信エラー";
	/// <summary>
	/// The body ends with the English word error and a newline, so text joined after it begins on
	/// its own line.
	/// </summary>
	public const string NETWORKMANAGER_8 = "通信エラーが発生したため\nタイトル画面に戻ります\n\nerror\n";
	public const string NETWORKMANAGER_9 = "通信に失敗しました。\nリトライします";
	
	/// MenuShopNormalDisplay
	public const string MENUSHOPNORMALDISPLAY_1 = "有償:{0}";
	public const string MENUSHOPNORMALDISPLAY_2 = "無償:{0}";
	public const string MENUSHOPNORMALDISPLAY_3 = "課金額確認";
	/// <summary>
	/// A plain {0} has no group separators, so an int 12000 prints as "月間合計課金額12000円", unlike
	/// GACHA_36. _5 begins with a newline, so it can be appended to _4 as a second line.
	/// </summary>
	public const string MENUSHOPNORMALDISPLAY_4 = "月間合計課金額{0}円";
	public const string MENUSHOPNORMALDISPLAY_5 = "\n購入制限まで{0}円";
	
	/// MenuSpecialShopSelectScrollItemPrefab
	public const string MENUSPECIALSHOPSELECTSCROLLITEMPREFAB_1 = "無期限";
	public const string MENUSPECIALSHOPSELECTSCROLLITEMPREFAB_2 = "あと {0} 日";
	public const string MENUSPECIALSHOPSELECTSCROLLITEMPREFAB_3 = "あと {0} 時間";
	public const string MENUSPECIALSHOPSELECTSCROLLITEMPREFAB_4 = "あと {0} 分";
	
	/// MenuSceneManager
	public const string MENUSCENEMANAGER_1 = "メニュー";
	public const string MENUSCENEMANAGER_2 = "プレゼント";
	public const string MENUSCENEMANAGER_3 = "受取履歴";
	public const string MENUSCENEMANAGER_4 = "ショップ";
	public const string MENUSCENEMANAGER_5 = "年齢確認";
	public const string MENUSCENEMANAGER_6 = "ジェム購入";
	public const string MENUSCENEMANAGER_7 = "ゴールド購入";
	public const string MENUSCENEMANAGER_8 = "スペシャルショップ";
	public const string MENUSCENEMANAGER_9 = "設定";
	public const string MENUSCENEMANAGER_10 = "購入履歴";
	public const string MENUSCENEMANAGER_11 = "購入履歴詳細";
	public const string MENUSCENEMANAGER_12 = "設定完了";
	public const string MENUSCENEMANAGER_13 = "年齢登録が完了しました";
	public const string MENUSCENEMANAGER_14 = "年齢制限";
	/// <summary>
	/// The age limit of 20 is written into the text and checked nowhere in this class.
	/// </summary>
	public const string MENUSCENEMANAGER_15 = "20歳未満のユーザーは\n購入にはご両親の許可が必要です\n購入にはお許しを得てください";
	public const string MENUSCENEMANAGER_16 = "回復完了";
	public const string MENUSCENEMANAGER_17 = "ジェムを５個消費して\nLPを全回復させました";
	public const string MENUSCENEMANAGER_18 = "※残っていたLP分も加算されています";
	public const string MENUSCENEMANAGER_19 = "回復不要";
	public const string MENUSCENEMANAGER_20 = "LPはこれ以上回復できません。";
	public const string MENUSCENEMANAGER_21 = "チャレンジポイントは最大値です\n回復の必要はありません";
	public const string MENUSCENEMANAGER_22 = "購入完了";
	public const string MENUSCENEMANAGER_23 = "購入しました";
	public const string MENUSCENEMANAGER_24 = "交換完了";
	public const string MENUSCENEMANAGER_25 = "{0}を獲得しました\n";
	public const string MENUSCENEMANAGER_26 = "※プレゼントBOXに贈られています";
	public const string MENUSCENEMANAGER_27 = "購入完了";
	public const string MENUSCENEMANAGER_28 = "{0}を購入しました";
	public const string MENUSCENEMANAGER_29 = "プレイヤー名変更失敗";
	public const string MENUSCENEMANAGER_30 = "入力されたプレイヤー名に\n不適切な文字列が含まれている可能性があります";
	public const string MENUSCENEMANAGER_31 = "交換確認";
	/// <summary>
	/// Arguments "A", "B" and 3 give "Aを", "B×3を", "消費して交換します" and "よろしいですか？" on four lines; _34
	/// has the same layout for purchases.
	/// </summary>
	public const string MENUSCENEMANAGER_32 = "{0}を\n{1}×{2}を\n消費して交換します\nよろしいですか？";
	public const string MENUSCENEMANAGER_33 = "購入確認";
	public const string MENUSCENEMANAGER_34 = "{0}を\n{1}×{2}を\n消費して購入します\nよろしいですか？";
	public const string MENUSCENEMANAGER_35 = "ジェム不足";
	public const string MENUSCENEMANAGER_36 = "回復に必要なジェムを所持していません\nジェム購入画面に遷移しますか？";
	public const string MENUSCENEMANAGER_37 = "年齢確認";
	/// <summary>
	/// _39 uses only {2}, so string.Format needs at least three arguments for it or it throws a
	/// FormatException. Joining _38 and _39 and formatting with 1, 2, 3 gives "1年2月", a blank line,
	/// then "3歳でよろしいでしょうか？".
	/// </summary>
	public const string MENUSCENEMANAGER_38 = "{0}年{1}月";
	public const string MENUSCENEMANAGER_39 = "\n\n{2}歳でよろしいでしょうか？";
	public const string MENUSCENEMANAGER_40 = "プレイヤー名変更確認";
	public const string MENUSCENEMANAGER_41 = "プレイヤー名を\n{0}\nに変更してもよろしいですか？";
	public const string MENUSCENEMANAGER_42 = "受取結果";
	public const string MENUSCENEMANAGER_43 = "購入確認";
	public const string MENUSCENEMANAGER_44 = "購入します\nよろしいですか？";
	public const string MENUSCENEMANAGER_45 = "回復確認";
	public const string MENUSCENEMANAGER_46 = "ジェムを５個消費して\nLPを全回復しますか？\n\n";
	public const string MENUSCENEMANAGER_47 = "<color=#0ed49d>※現在残っているLPは\n回復後に持ち越されます</color>";
	public const string MENUSCENEMANAGER_48 = "プレイヤー名変更";
	public const string MENUSCENEMANAGER_49 = "プレイヤー名を入力してください";
	public const string MENUSCENEMANAGER_50 = "連携確認";
	public const string MENUSCENEMANAGER_51 = "連携用ＩＤの発行をします\n\n";
	public const string MENUSCENEMANAGER_52 = "連携用ＩＤを入力することで\n他の端末にデータを引き継ぐことができます\n\n";
	public const string MENUSCENEMANAGER_53 = "※異なるＯＳに引き継ぐ場合\n有償ジェムを引き継ぐことは出来ません\n\n";
	/// <summary>
	/// The body asks for a linking password before an ID is issued; _55 and _56 then title and show
	/// the results.
	/// </summary>
	public const string MENUSCENEMANAGER_54 = "連携用パスワードを入力してください\n入力後ＯＫボタンを押すことで\nＩＤが発行されます";
	public const string MENUSCENEMANAGER_55 = "連携準備完了";
	/// <summary>
	/// Arguments "P" and "I" put the password and ID each on the line after its label.
	/// </summary>
	public const string MENUSCENEMANAGER_56 = "連携用パスワード\n{0}\n連携用ＩＤ\n{1}";
	public const string MENUSCENEMANAGER_57 = "※有効期限は明日いっぱいまでです";
	public const string MENUSCENEMANAGER_58 = "ヘルプ";
	public const string MENUSCENEMANAGER_59 = "利用規約";
	public const string MENUSCENEMANAGER_60 = "お問い合わせ";
	public const string MENUSCENEMANAGER_61 = "お問い合わせのページを起動します。\n";
	public const string MENUSCENEMANAGER_62 = "よろしいですか？\n";
	public const string MENUSCENEMANAGER_63 = "※外部ページを表示します";
	/// <summary>
	/// _64 is for one reward with a count, _66 for a number of items; _65 and _67 differ only by
	/// _67's trailing newline.
	/// </summary>
	public const string MENUSCENEMANAGER_64 = "{0}×{1}\n受け取りました";
	public const string MENUSCENEMANAGER_65 = "{0}はこれ以上受け取れません";
	public const string MENUSCENEMANAGER_66 = "{0}個のアイテムを受け取りました\n";
	public const string MENUSCENEMANAGER_67 = "{0}はこれ以上受け取れません\n";
	/// <summary>
	/// The limit of 30 per receipt is written into the colored notice.
	/// </summary>
	public const string MENUSCENEMANAGER_68 = "<color=#c5bd9e>プレゼントは1度に30件受け取れます</color>";
	public const string MENUSCENEMANAGER_69 = "未開封 : {0}件";
	public const string MENUSCENEMANAGER_70 = "保存期間 : 無期限";
	/// <summary>
	/// Five integral arguments 1, 2, 3, 4, 5 give "0001/02/03/04:05", since D4 and D2 pad to four
	/// and two digits; non-integral arguments throw a FormatException.
	/// </summary>
	public const string MENUSCENEMANAGER_71 = "保存期間 : {0:D4}/{1:D2}/{2:D2}/{3:D2}:{4:D2}まで";
	public const string MENUSCENEMANAGER_72 = "受取日時 : {0:D4}/{1:D2}/{2:D2}/{3:D2}:{4:D2}";
	public const string MENUSCENEMANAGER_73 = "無制限";
	public const string MENUSCENEMANAGER_74 = "残り {0} 回";
	public const string MENUSCENEMANAGER_75 = "{0}年 {1}月";
	public const string MENUSCENEMANAGER_76 = "{0} {1}個購入";
	/// <summary>
	/// Alignment widths pad with spaces on the left: 12, 3 and 4 give "  12年 3月 4日".
	/// </summary>
	public const string MENUSCENEMANAGER_77 = "{0,4}年{1,2}月{2,2}日";
	/// <summary>
	/// Like _56, each value is placed on the line after its label.
	/// </summary>
	public const string MENUSCENEMANAGER_78 = "有効期限\n{0}\n連携用ID\n{1}";
	public const string MENUSCENEMANAGER_79 = "利用規約等";
	
	/// ZalrovelPurchaseManager
	public const string ARMAPURCHASEMANAGER_1 = "購入制限";
	public const string ARMAPURCHASEMANAGER_2 = "月の購入制限額以上の商品を買おうとしています";
	public const string ARMAPURCHASEMANAGER_3 = "購入制限額は{0}円です";
	
	/// BattleResult
	public const string BATTLERESULT_1 = "バトルリザルト";
	
	/// ChallengeQuestNode
	public const string CHALLENGENAME_1 = "あと {0} 日";
	public const string CHALLENGENAME_2 = "あと {0} 時間";
	public const string CHALLENGENAME_3 = "あと {0} 分";
	/// <summary>
	/// The name is substituted before a fixed ending, e.g. "X" gives "Xは終了しました。".
	/// </summary>
	public const string CHALLENGENAME_4 = "{0}は終了しました。";
	
	/// CheckPointNode
	public const string EPISODENODE_1 = "消費LP：{0}";
	
	/// LevelUp
	public const string LEVELUP_1 = "{0}のヒーローレベルが\n{1}\u3000→\u3000{2}にアップ\n\nLPが25回復しました！";
	
	/// NoLpAlertPopup
	public const string NOLPALERTPOPUP_1 = "LP不足";
	/// <summary>
	/// _2 offers recovery for gems; _3 and _4 are shortfall and wait notices, and _5/_6 the
	/// restored pair.
	/// </summary>
	public const string NOLPALERTPOPUP_2 = "LPが不足しています\n\nジェムを５個消費して\n全回復できます\n\n回復しますか？";
	public const string NOLPALERTPOPUP_3 = "ジェムが足りません";
	public const string NOLPALERTPOPUP_4 = "回復までしばらく\nお時間がかかります";
	public const string NOLPALERTPOPUP_5 = "LP回復";
	public const string NOLPALERTPOPUP_6 = "LPが回復しました";
	
	/// PlayStyleSelect
	public const string PLAYSTYLESELECT_1 = "敵のライフを0にする";
	public const string PLAYSTYLESELECT_2 = "消費LP：{0}";
	public const string PLAYSTYLESELECT_3 = "勝利条件：{0}";
	public const string PLAYSTYLESELECT_4 = "まだ挑戦できません";
	public const string PLAYSTYLESELECT_5 = "Normalモードクリアで解放されます";
	
	/// QuestMainController
	public const string QUESTMAINCONTROLLER_1 = "クエスト";
	public const string QUESTMAINCONTROLLER_2 = "チャレンジ";
	public const string QUESTMAINCONTROLLER_3 = "チャレンジバトル選択";
	public const string QUESTMAINCONTROLLER_4 = "クエストバトル選択";
	public const string QUESTMAINCONTROLLER_5 = "デッキ選択";
	public const string QUESTMAINCONTROLLER_6 = "真世界の記憶";
	public const string QUESTMAINCONTROLLER_7 = "新エリアが解放されました";
	public const string QUESTMAINCONTROLLER_8 = "次のエリアに移動しますか？";
	
	/// QuestNode
	public const string QUESTNODE_1 = "消費LP：";
	
	/// ResultUserDataUpdate
	public const string RESULTUSERDATAUPDATE_1 = "MAX";
	
	/// AdventureRChallenge
	public const string ADVENTURERCHALLENGE_1 = "聖域 {0}階層";
	/// <summary>
	/// Three arguments 4, 1 and 5 give "勝利×4  敗北×1  残り5名", with two spaces between parts.
	/// </summary>
	public const string ADVENTURERCHALLENGE_3 = "勝利×{0}  敗北×{1}  残り{2}名";
	public const string ADVENTURERCHALLENGE_4 = "× {0}";
	public const string ADVENTURERCHALLENGE_5 = "勝利 × {0}";
	public const string ADVENTURERCHALLENGE_6 = "敗北 × {0}";
	public const string ADVENTURERCHALLENGE_7 = "{0}戦";
	public const string ADVENTURERCHALLENGE_8 = "この階層の秘宝";
	public const string ADVENTURERCHALLENGE_9 = "本日獲得した秘宝";
	/// <summary>
	/// Arguments 2 and 5 give "必要勝利数  2 / 5".
	/// </summary>
	public const string ADVENTURERCHALLENGE_10 = "必要勝利数  {0} / {1}";
	
	/// AdventurerResult
	public const string ADVENTURERRESULT_1 = "聖域 {0}階層";
	/// <summary>
	/// _2 and _5 share a first line and differ in the second; _6 has no placeholder.
	/// </summary>
	public const string ADVENTURERRESULT_2 = "{0}名の探索者を退け、宝を獲得した。\n少し休息を取り次へと進むことにした。";
	/// <summary>
	/// Arguments 5, 3 and 2 give "5戦 3勝 2敗".
	/// </summary>
	public const string ADVENTURERRESULT_3 = "{0}戦 {1}勝 {2}敗";
	public const string ADVENTURERRESULT_4 = "{0}階層";
	public const string ADVENTURERRESULT_5 = "{0}名の探索者を退け、宝を獲得した。\nもう少しこの階層を探索することにした。";
	public const string ADVENTURERRESULT_6 = "他の探索者に返り討ちにあった。\n宝はわずかしか獲得出来なかった。\nもう少しこの階層を探索することにした。";
	
	/// AdventurerRewardPopup
	public const string ADVENTURERREWARDPOPUP_1 = "聖域{0}階層に到達！\n成果報酬を獲得！";
	
	/// AdventurerRivalPanel
	public const string ADVENTURERRIVALPANEL_1 = "敗北";
	/// <summary>
	/// _1 holds the defeat label and _2 the victory label.
	/// </summary>
	public const string ADVENTURERRIVALPANEL_2 = "勝利";
	public const string ADVENTURERRIVALPANEL_3 = "探索者:{0}";
	
	/// AdventurerSceneManager
	public const string ADVENTURERSCENEMANAGER_1 = "探索者の聖域";
	public const string ADVENTURERSCENEMANAGER_2 = "デッキ選択";
	public const string ADVENTURERSCENEMANAGER_3 = "リザルト";
	public const string ADVENTURERSCENEMANAGER_4 = "ルール解説";
	/// <summary>
	/// The daily reset and one-fight-per-explorer rules are stated here only as help text.
	/// </summary>
	public const string ADVENTURERSCENEMANAGER_5 = "全ての探索者を倒すことで、\n様々な報酬と交換が出来る専用アイテム\n「霊鉱石」を手に入れることができます。\n\n階層毎に規定数の勝利を収めることで\n次の階層へ進むことが出来、\n難易度は上がりますが、より多くの報酬を\n得ることが出来るようになります。\n\n探索者は1度戦って勝敗を決すると\n再度戦うことは出来ません。\n探索者のリストや勝敗情報は\n1日経つとリセットされ再度挑戦する\nことが出来るようになります。";
	
	/// BattleRecordChallengeQuestSelect
	public const string BATTLERECORDCHALLENGEQUESTSELECT_1 = "開催期間\n{0} まで";
	public const string BATTLERECORDCHALLENGEQUESTSELECT_2 = "{0} 個";
	
	
	/// BattleRecordChallengeSelectListItem
	public const string BATTLERECORDCHALLENGESELECTLISTITEM_1 = "達成レコード数  {0} 個";
	/// ChallengeQuestNode
	public const string CHALLENGEQUESTNODE_1 = "消費LP：{0}";
	/// <summary>
	/// _2 and _3 take one number each, _4 is the no-limit label.
	/// </summary>
	public const string CHALLENGEQUESTNODE_2 = "{0} 秒";
	public const string CHALLENGEQUESTNODE_3 = "{0}戦まで";
	public const string CHALLENGEQUESTNODE_4 = "制限なし";
	/// <summary>
	/// Three values padded by "00": 1, 2 and 3 give "01:02:03".
	/// </summary>
	public const string CHALLENGEQUESTNODE_5 = "{0:00}:{1:00}:{2:00}";
	
	/// ChallengeRanking
	public const string CHALLENGERANKING_1 = "ランキング : {0}位";
	public const string CHALLENGERANKING_2 = "累計獲得数 : {0}個";
	public const string CHALLENGERANKING_3 = "あなた";
	
	/// ChallengeRankingScrollItem
	public const string CHALLENGERANKINGSCROLLITEM_1 = "{0}";
	public const string CHALLENGERANKINGSCROLLITEM_2 = "LV.{0}";
	public const string CHALLENGERANKINGSCROLLITEM_3 = "{0}個";
	
	/// ChallengeReward
	public const string CHALLENGEREWARD_1 = "ランキング報酬はありません。";
	public const string CHALLENGEREWARD_2 = "{0}階層 クリア報酬";
	public const string CHALLENGEREWARD_3 = "クリア報酬はありません。";
	
	/// ChallengeSceneManager
	public const string CHALLENGESCENEMANAGER_1 = "あと {0} 日";
	public const string CHALLENGESCENEMANAGER_2 = "あと {0} 時間";
	public const string CHALLENGESCENEMANAGER_3 = "あと {0} 分";
	public const string CHALLENGESCENEMANAGER_4 = "クエスト";
	public const string CHALLENGESCENEMANAGER_5 = "チャレンジバトル選択";
	public const string CHALLENGESCENEMANAGER_6 = "デッキ選択";
	public const string CHALLENGESCENEMANAGER_7 = "バトルリザルト";
	public const string CHALLENGESCENEMANAGER_8 = "ランキング";
	public const string CHALLENGESCENEMANAGER_9 = "チャレンジ詳細";
	public const string CHALLENGESCENEMANAGER_10 = "報酬一覧";
	
	/// CollectionChallengeQuestSelect
	public const string COLLECTIONCHALLENGEQUESTSELECT_1 = "開催期間\n{0} まで";
	/// <summary>
	/// _2 puts the item name before the owned-count label, and COLLECTIONCHALLENGESELECTLISTITEM_1
	/// adds the count after two spaces.
	/// </summary>
	public const string COLLECTIONCHALLENGEQUESTSELECT_2 = "{0}所持数";
	
	
	/// CollectionChallengeSelectListItem
	public const string COLLECTIONCHALLENGESELECTLISTITEM_1 = "{0}所持数  {1}";
	/// RankingChallengeQuestSelect
	public const string RANKINGCHALLENGEQUESTSELECT_1 = "開催期間\n{0} まで";
	public const string RANKINGCHALLENGEQUESTSELECT_2 = "{0} 位";
	/// <summary>
	/// Argument 150 gives "150pt".
	/// </summary>
	public const string RANKINGCHALLENGEQUESTSELECT_3 = "{0}pt";
	
	
	/// RankingChallengeSelectListItem
	public const string RANKINGCHALLENGESELECTLISTITEM_1 = "ランキング  {0} 位";
	/// TimeLimitChallengeQuestSelect
	public const string TIMELIMITCHALLENGEQUESTSELECT_1 = "開催期間\n{0} まで";
	/// <summary>
	/// A counter for defeated enemies; the list-item form below wraps the same count in a
	/// best-score sentence.
	/// </summary>
	public const string TIMELIMITCHALLENGEQUESTSELECT_2 = "{0} 体";
	
	
	/// TimeLimitChallengeSelectListItem
	public const string TIMELIMITCHALLENGESELECTLISTITEM_1 = "最高 {0} 体討伐";
	/// ShopSceneManager
	public const string SHOPSCENEMANAGER_01 = "ショップ";
	/// <summary>
	/// The 72-hour and 15-day durations are written into these labels, as in _15, _25 and _26.
	/// </summary>
	public const string SHOPSCENEMANAGER_02 = "72時間限定ジェム販売中！";
	public const string SHOPSCENEMANAGER_03 = "15日間ジェム販売中！";
	public const string SHOPSCENEMANAGER_04 = "ジェム購入";
	public const string SHOPSCENEMANAGER_05 = "ゴールド購入";
	public const string SHOPSCENEMANAGER_06 = "スペシャルショップ";
	public const string SHOPSCENEMANAGER_07 = "回復確認";
	/// <summary>
	/// _08 and _13 hold identical text that includes a color tag around the carry-over note.
	/// </summary>
	public const string SHOPSCENEMANAGER_08 = "ジェムを５個消費して\nLPを全回復しますか？\n\n<color=#0ed49d>※現在残っているLPは\n回復後に持ち越されます</color>";
	public const string SHOPSCENEMANAGER_09 = "デッキショップ";
	public const string SHOPSCENEMANAGER_10 = "交換所";
	public const string SHOPSCENEMANAGER_11 = "{0}交換所";
	public const string SHOPSCENEMANAGER_12 = "アイテムショップ";
	public const string SHOPSCENEMANAGER_13 = "ジェムを５個消費して\nLPを全回復しますか？\n\n<color=#0ed49d>※現在残っているLPは\n回復後に持ち越されます</color>";
	public const string SHOPSCENEMANAGER_14 = "年齢確認";
	public const string SHOPSCENEMANAGER_15 = "72時間限定!";
	public const string SHOPSCENEMANAGER_16 = "通常ジェム購入";
	public const string SHOPSCENEMANAGER_17 = "限定ジェム購入";
	public const string SHOPSCENEMANAGER_18 = "交換期限:無期限";
	/// <summary>
	/// Arguments "A" and "B" give "交換期間:A~B"; _18 is the no-expiry version.
	/// </summary>
	public const string SHOPSCENEMANAGER_19 = "交換期間:{0}~{1}";
	public const string SHOPSCENEMANAGER_20 = "必要ポイント:{0}";
	public const string SHOPSCENEMANAGER_21 = "デッキ購入確認";
	/// <summary>
	/// The 500 amounts in _22 to _24 are literal text, not placeholders.
	/// </summary>
	public const string SHOPSCENEMANAGER_22 = "ジェムを500個消費して\nデッキを購入しますか？";
	public const string SHOPSCENEMANAGER_23 = "ゴールドを500消費して\nデッキを購入しますか？";
	public const string SHOPSCENEMANAGER_24 = "チケットを500枚消費して\nデッキを購入しますか？";
	public const string SHOPSCENEMANAGER_25 = "72時間限定セール";
	public const string SHOPSCENEMANAGER_26 = "本セールは一品までとなります。\nこちらの商品をご購入されますと、\n他の72時間限定セール商品は\nご購入できなくなります";
	/// <summary>
	/// Arguments 1, 2 and 3 give "残り 01 時間 02 分 03 秒 " with a trailing space; _28 has no space
	/// between 分 and the seconds.
	/// </summary>
	public const string SHOPSCENEMANAGER_27 = "残り {0:00} 時間 {1:00} 分 {2:00} 秒 ";
	public const string SHOPSCENEMANAGER_28 = "残り {0:00} 分{1:00} 秒";
	/// <summary>
	/// _29/_30 keep the label and time on one line, while _31/_32 put a newline between them; the
	/// two-value forms show minutes and seconds only.
	/// </summary>
	public const string SHOPSCENEMANAGER_29 = "72時間限定セール  残り {0:00}:{1:00}:{2:00}";
	public const string SHOPSCENEMANAGER_30 = "72時間限定セール  残り {0:00}:{1:00}";
	public const string SHOPSCENEMANAGER_31 = "72時間限定セール\n残り {0:00}:{1:00}:{2:00}";
	public const string SHOPSCENEMANAGER_32 = "72時間限定セール\n残り {0:00}:{1:00}";
	
	/// TitleManuModal
	public const string TITLEMANUMODAL_1 = "キャッシュクリア確認";
	/// <summary>
	/// The cache-clear body explains play data is kept and asks for confirmation; _3 and _4 are the
	/// done pair.
	/// </summary>
	public const string TITLEMANUMODAL_2 = "キャッシュをクリアすると\n動作が軽くなることがあります。\nプレイデータは消えません。\n再ダウンロードにお時間がかかる場合が\nございます。\nよろしいですか？";
	public const string TITLEMANUMODAL_3 = "キャッシュクリア完了";
	public const string TITLEMANUMODAL_4 = "キャッシュを削除しました";
	public const string TITLEMANUMODAL_5 = "お問い合わせ";
	/// <summary>
	/// The contact body is a single string, while MENUSCENEMANAGER_61 to _63 split the same text
	/// into three pieces.
	/// </summary>
	public const string TITLEMANUMODAL_6 = "お問い合わせのページを起動します。\nよろしいですか？\n※外部ページを表示します";
	public const string TITLEMANUMODAL_7 = "お知らせ";
	
	/// OneTime
	public const string ONETIME_1 = "メインページ紹介";
	public const string ONETIME_2 = "プレゼントBOXへ";
	/// <summary>
	/// These values write the two characters #n where other entries use \n; the strings themselves
	/// contain no newline characters.
	/// </summary>
	public const string ONETIME_3 = "メインページでは、#n重要なお知らせ#nデッキの作成・削除#nミッションの確認#nといった機能を確認することが出来ます。";
	public const string ONETIME_4 = "ヒーローを左右にフリックすることで、#nデッキを作成・確認したいヒーローへ#n切り替えることが出来ます。";
	public const string ONETIME_5 = "デイリーでミッションが配信されます。#nクリアしてミッション項目をタップすることで#n報酬を得ることが出来ます。";
	/// <summary>
	/// Limits such as three decks per hero and ten cards per deck are literal text in these guide
	/// strings.
	/// </summary>
	public const string ONETIME_6 = "ヒーローは1人毎に3つまで#nデッキを持つことが出来ます。";
	public const string ONETIME_7 = "所持カードからカードをドラッグして、#n10枚組み込むことでデッキが完成します。#n左上のリーダーカードは、#nバトルの開始時、必ず最初の手札に#n持つことが出来るカードになります。";
	public const string ONETIME_8 = "10枚入れてOKを押すとデッキを#n完成させることが出来ます。#n完成しているデッキはレシピを発行して#n周りに共有することも可能です。";
	public const string ONETIME_9 = "ログインボーナスでジェムが#n配られているので、ガチャを回して#nデッキを作成してみましょう！";
	public const string ONETIME_10 = "クエストページ紹介";
	public const string ONETIME_11 = "クエストは、マップ上のシンボルを#nタップすることでカード＆ダークネス#n物語を進める事ができます。";
	public const string ONETIME_12 = "ストーリーとバトルをクリアすることで#n次のシンボルが開放されます。#nバトルは条件を満たすと1度だけ#n報酬が貰えるバトルレコードがあります。";
	public const string ONETIME_13 = "クエストを一定数クリアすると#n人物や地域の出来事に関する#n真世界の記憶が追加されます。";
	public const string ONETIME_14 = "真世界の記憶を閲覧すると#n最初の１回だけ報酬を#n入手することができます。";
	public const string ONETIME_15 = "カードページ紹介";
	public const string ONETIME_16 = "所持しているカードが#n一覧で表示されており、#nパラメータを確認出来ます。";
	public const string ONETIME_17 = "カードをタップした詳細画面では、#n所持スキルやストーリーの確認、#nLvアップに必要な枚数を持っていれば#nLvアップさせることが出来ます。";
	public const string ONETIME_18 = "アリーナページ紹介";
	public const string ONETIME_19 = "アリーナでは、他のプレイヤーと#n対戦することが出来ます。#n対戦で使用したいデッキはここを#nタップすることで変更できます";
	public const string ONETIME_20 = "ランクマッチではトロフィーを#n獲得することが出来、#n集めることでグレードが上昇します。";
	/// <summary>
	/// Guide text for private matches, followed by the replay description in _23.
	/// </summary>
	public const string ONETIME_22 = "プライベートマッチは、#nルームIDを共有したユーザーとだけ#n対戦できる機能です。#n対戦したいユーザーに教えることで#n特定のユーザーと対戦ができます。";
	public const string ONETIME_23 = "直前までに対戦した結果を#n確認することが出来ます。#n相手のコンボなどを確認しましょう。";
	
	/// TutorialMain
	public const string TUTORIALMAIN_1 = "STEP1";
	public const string TUTORIALMAIN_2 = "STEP2";
	public const string TUTORIALMAIN_3 = "STEP3";
	public const string TUTORIALMAIN_4 = "基本操作";
	public const string TUTORIALMAIN_5 = "スキルの使用";
	public const string TUTORIALMAIN_6 = "スペシャル";
}
