using UnityEngine;

public class AppsFlyerSetup : MonoBehaviour {

    //AppsFlyerの各キーを設定
    private const string APPSFLYER_DEV_KEY = "YOUR_APPSFLYER_DEV_KEY"; //AppsFlyerコンソールで確認できる開発者キー
    //IOSのID
    private const string APP_ID = "YOUR_APP_ID";

    /// <summary>
    /// Key evranix ID are set before init; the second init argument names the GameObject that
    /// receives SDK callbacks.
    /// </summary>
    void Start() {
        //開発者キーの設定
        AppsFlyer.setAppsFlyerKey(APPSFLYER_DEV_KEY);
        AppsFlyer.setAppID(APP_ID);

        //AppsFlyer SDKの起動
        AppsFlyer.init(APPSFLYER_DEV_KEY, "AppsFlyerTrackerCallbacks");
    }

    void Update() {
    }
}
