/// <summary>
/// 接続先とアプリのバージョン
/// </summary>
public static class Config
{
	public const int APP_VERSION = 1;
	public const string APP_BUILD = "1.0.0";

	// rut1110 の応答で差し替わる
	public static string API_URL = "https://api.game.example/";
	public static string CDN_URL = "https://cdn.game.example/";

	/// <summary>
	/// Each getter joins its strings when it is read, so replacing a base changes every derived
	/// address. Nothing inserts a slash, so each base needs its trailing one.
	/// </summary>
	public static string API { get { return API_URL + "api"; } }
	public static string ASSETBUNDLEROOT { get { return CDN_URL + "assetbundle/"; } }
	public static string WEBROOT { get { return CDN_URL + "web/"; } }
	/// <summary>
	/// These paths nest through WEBROOT: HELP is CDN_URL followed by web/help/.
	/// </summary>
	public static string HELP { get { return WEBROOT + "help/"; } }
	public static string RULE { get { return WEBROOT + "rule/"; } }
	public static string INFO { get { return WEBROOT + "info/"; } }
	public static string CONTACT { get { return WEBROOT + "contact/"; } }

	// Google Play のライセンス公開鍵 (ストアに登録したもの)
	public const string GOOGLE_DEVELOPER_KEY = "";
}
