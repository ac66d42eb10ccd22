/*
 * Sends each request dictionary to one API endpoint in a coroutine, decodes the binary reply into
 * JSON, and passes its node_data part to the caller's callback. The public Connect methods wrap
 * StartRequest, which adds session fields to node_param and shows the indicator; Common then posts
 * the request, checks the reply, stores node_head on UserData, refreshes the header and checks
 * status and version before calling back. Failures go through Connect_Failure, which returns a
 * transport error to the caller, opens a retry popup, or sends the player to the title screen.
 * qid, did and networkMask are shared by all requests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PrideTor
{
    public class NetworkManager : SingletonMonoBehaviour<NetworkManager>
    {
        /// <summary>
        /// Carries one request through Common and any retries; Common fills result and data before
        /// the callback runs, and a retry reuses this same instance, so its request parameters,
        /// including the stamped qid, are sent again unchanged.
        /// </summary>
        private class ConnectionData
        {
            public ConnectionCode code;
            public Dictionary<string, object> requestParameters;
            public ConnectionDelegate resultCallBack;
            /// <summary>
            /// When true, a transport error is handed to resultCallBack instead of opening the
            /// retry popup; every other failure opens the common popup whatever this is.
            /// </summary>
            public bool isWWWErrorHandler;
            /// <summary>
            /// Copied from isEventStop; decides whether ModalWindow.Indicator is shown at start and
            /// at each retry, and hidden when the reply arrives.
            /// </summary>
            public bool isIndicator;

            /// <summary>
            /// Set only on success, to node_data serialised back to JSON; it stays null on a
            /// first-attempt failure.
            /// </summary>
            public string data;
            public ConnectionResultType result;
        }


        private delegate void ConnectionDelegate(ConnectionData data);
        /// <summary>
        /// Besides Sucsess, only Failure_WWW ever reaches resultCallBack, and only when
        /// isWWWErrorHandler is set.
        /// </summary>
        private enum ConnectionResultType
        {
            Sucsess,
            Failure_WWW,
            Failure_analysis,
            Failure_conversion,
            Failure_NodeError,
            Failure_NotFound_NodeHead,
            Failure_NotFound_NodeData
        }

        /// <summary>
        /// Compared against Nodehead.m_status: CheckIsMaintenance returns true only for 20, 30 and
        /// 50 set SeventyTwo, and 40 and 50 set FifteenDays.
        /// </summary>
        enum Status
        {
            NormalGeneral = 0,      // バージョンが一緒だった場合　通常ログイン判定
            NormalAdmin = 1,        // なぜか使われてない
            AnnounceGeneral = 10,   // バージョンが一個ずれてた場合　お知らせに使われていたけど使用中止
            AnnounceAdmin = 11,     // なぜか使われてない
            MaintenanceGeneral = 20,// サーバー側でのフラグらしいがよくわからない
            MaintenanceAdmin = 21,  // 一般ユーザーがログインできない管理者判定
            SeventyTwoHoursGeneral = 30, // 72時間判定
            FifteenGemuGeneral = 40,     // 15げーむ配布判定
            SeventyTwoFifteenGeneral = 50// 72時間&15げーむ配布判定　両方適応の場合
        }
        /// <summary>
        /// Common shows it when a request starts and hides it on every exit path, success or
        /// failure; MaskSetting is the only place it is toggled.
        /// </summary>
        [SerializeField, Header("通信中ゲームに触れないpanel")] GameObject networkMask;
        /// <summary>
        /// Last did seen in node_head; 0 until the first reply, which CheckIsRelogin uses to skip
        /// the comparison once.
        /// </summary>
        private int did = 0;


        static readonly List<ConnectionCode> headerUpdateConnectionCode = new List<ConnectionCode>
        {
            ConnectionCode.cft1110,
            ConnectionCode.crd1210,
            ConnectionCode.crd1230,
            ConnectionCode.gac1110,
            ConnectionCode.gac1210,
            ConnectionCode.acd1110,
            ConnectionCode.gft1110,
            ConnectionCode.gft1210,
            ConnectionCode.mbt1240,
            ConnectionCode.pnt1110,
            ConnectionCode.pnt1111,
            ConnectionCode.pnt1210,
            ConnectionCode.pnt1211,
            ConnectionCode.pnt1220,
            ConnectionCode.shp1110,
            ConnectionCode.shp1210,
            ConnectionCode.mem1210
        };


        /// <summary>
        /// Starts at 1 and is written into each request whose node_param has a code, then
        /// incremented; the first such request sends 1, the next 2, while a retry resends its old
        /// value.
        /// </summary>
        private int qid = 1;
        /// <summary>
        /// Set by CheckIsRelogin when did rises and cleared by a usr1110 reply, which clears it
        /// even if the same reply had just set it.
        /// </summary>
        public bool flagRelogin { get; private set; }


        /// <summary>
        /// Deserialises node_data into T with LitJson and calls the action only on success; on
        /// failure the caller hears nothing, since Connect_Failure shows a popup instead.
        /// isEventStop defaults to true, so the indicator is shown.
        /// </summary>
        public void Connect<T>(
            ConnectionCode someConnectionCode,
            Dictionary<string, object> someRequestData,
            Action<T> someSuccessAction,
            bool isEventStop = true
            )
        {
            StartRequest(
                someConnectionCode: someConnectionCode,
                someRequestParameters: someRequestData,
                callBack: (data) =>
                {
                    if (data.result == ConnectionResultType.Sucsess)
                    {
                        var a_AnalyzedData = LitJson.JsonMapper.ToObject<T>(data.data);
                        someSuccessAction(a_AnalyzedData);
                    }
                },
                isWWWErrorHandler: false,
                isEventStop: isEventStop
            );
        }
        /// <summary>
        /// Same as the generic overload but passes node_data as a raw JSON string, with no second
        /// parse.
        /// </summary>
        public void Connect(
            ConnectionCode someConnectionCode,
            Dictionary<string, object> someRequestData,
            Action<string> someSuccessAction,
            bool isEventStop = true
            )
        {
            StartRequest(
                someConnectionCode: someConnectionCode,
                someRequestParameters: someRequestData,
                callBack: (data) =>
                {
                    if (data.result == ConnectionResultType.Sucsess)
                    {
                        someSuccessAction(data.data);
                    }
                },
                isWWWErrorHandler: false,
                isEventStop: isEventStop
            );
        }
        /// <summary>
        /// Calls resultAction on success and on transport errors, e.g. (false, null) when the post
        /// fails; analysis or node errors still open the common popup and never call it. The
        /// indicator is off by default.
        /// </summary>
        public void Connect_Battle(
            ConnectionCode someConnectionCode,
            Dictionary<string, object> someRequestData,
            Action<bool, string> resultAction,
            bool isEventStop = false
            )
        {
            StartRequest(
                someConnectionCode: someConnectionCode,
                someRequestParameters: someRequestData,
                callBack: (data) =>
                {
                    resultAction(data.result == ConnectionResultType.Sucsess, data.data);
                },
                isWWWErrorHandler: true,
                isEventStop: isEventStop
            );
        }

        /// <summary>
        /// someRequestParameters must be non-null; its node_param entry, if present, is changed in
        /// place, so the caller's dictionary ends up holding sid, qid and possibly guid and lid. A
        /// request without node_param or without a code in it is sent unchanged.
        /// </summary>
        private void StartRequest(
            ConnectionCode someConnectionCode,
            Dictionary<string, object> someRequestParameters,
            ConnectionDelegate callBack,
            bool isWWWErrorHandler = false,
            bool isEventStop = false
            )
        {
            if (someRequestParameters.ContainsKey("node_param"))
            {
                // node_param must be a Dictionary<string, object>; any other type makes this cast
                // throw before any coroutine starts.
                var a_send_data_dic = (Dictionary<string, object>)someRequestParameters["node_param"];
                if (a_send_data_dic.ContainsKey("code"))
                {
                    switch ((string)a_send_data_dic["code"])
                    {
                        // The four login codes send only sid and qid, read from stored prefs and
                        // the counter.
                        case "usr1110": //コンティニュー用ログイン;
                        case "usr1210": //初回ログイン;
                            a_send_data_dic["sid"] = EncryptedPlayerPrefs.GetString(SingletonMonoBehaviour<UserData>.Instance.PlayerPrefsKey);
                            a_send_data_dic["qid"] = qid;
                            qid++;

                            break;
                        case "usr1241": //再ログイン;
                            a_send_data_dic["sid"] = EncryptedPlayerPrefs.GetString(SingletonMonoBehaviour<UserData>.Instance.PlayerPrefsKey);
                            a_send_data_dic["qid"] = qid;
                            qid++;
                            break;
                        case "usr1242": //ログインログ送信;
                            a_send_data_dic["sid"] = EncryptedPlayerPrefs.GetString(SingletonMonoBehaviour<UserData>.Instance.PlayerPrefsKey);
                            a_send_data_dic["qid"] = qid;
                            qid++;
                            break;
                        // Takeover authentication adds lid but not guid.
                        case "cnt1210": //引き継ぎコード認証;
                            a_send_data_dic["sid"] = EncryptedPlayerPrefs.GetString(SingletonMonoBehaviour<UserData>.Instance.PlayerPrefsKey);
                            a_send_data_dic["qid"] = qid;
                            qid++;
                            a_send_data_dic["lid"] = SingletonMonoBehaviour<UserData>.Instance.LoginID;

                            break;

                        // Any other code sends sid, qid, guid and lid.
                        default:
                            a_send_data_dic["sid"] = EncryptedPlayerPrefs.GetString(SingletonMonoBehaviour<UserData>.Instance.PlayerPrefsKey);
                            a_send_data_dic["qid"] = qid;
                            qid++;
                            a_send_data_dic["guid"] = SingletonMonoBehaviour<UserData>.Instance.UserID;
                            a_send_data_dic["lid"] = SingletonMonoBehaviour<UserData>.Instance.LoginID;
                            break;
                    }

                }

            }
            ConnectionData a_ConnectionData = new ConnectionData();
            a_ConnectionData.code = someConnectionCode;
            a_ConnectionData.requestParameters = someRequestParameters;
            a_ConnectionData.resultCallBack = callBack;
            a_ConnectionData.isWWWErrorHandler = isWWWErrorHandler;
            a_ConnectionData.isIndicator = isEventStop;

            // Shown before the coroutine starts; Common hides it once the reply arrives.
            if (a_ConnectionData.isIndicator)
            {
                ModalWindow.Indicator(true);
            }


            // Each call starts its own coroutine and nothing queues them, so several requests can
            // be in flight at once and share networkMask.
            StartCoroutine(Common(a_ConnectionData));

        }

        //通信本体;
        IEnumerator Common(ConnectionData c_data)
        {
            MaskSetting(true);

            Debug.Log(string.Format("{0} : Response Process Start".Yellow(), c_data.code));

            // The connection code travels inside the binary body built here, not in the URL.
            var a_PostBytes = SolnoTo.NetworkData.ConvertToBinaryData(c_data.requestParameters, c_data.code, true);

            Dictionary<string, string> a_Headers = new Dictionary<string, string>();
            a_Headers.Add("Content-Type", "application/octet-stream");

            // A WWW given a body performs a POST to Config.API.
            var a_www = new WWW(Config.API, a_PostBytes, a_Headers);


            // Suspends until the transfer finishes or fails.
            yield return a_www;

            // Hidden after every reply, failed or not, before any popup opens.
            if (c_data.isIndicator)
            {
                ModalWindow.Indicator(false);
            }
            // WWWエラー
            if (a_www.error != null)
            {

                //Set Fail
                c_data.result = ConnectionResultType.Failure_WWW;
                Connect_Failure(c_data, a_www.error);

                MaskSetting(false);
                yield break;

            }
            int a_HeaderLength = 0;
            var a_HeaderData = SolnoTo.NetworkData.DecodeResponseHeader(a_www.bytes, ref a_HeaderLength);
            // The body start offset must come from the first decoded header entry; an empty header
            // list or a missing DataStartPos key ends as Failure_analysis.
            int a_StartPos = 0;
            // Data Start Pos 取得
            if (a_HeaderData.Count == 0 || !a_HeaderData[0].TryGetValue(SolnoTo.HeaderDataKey.DataStartPos, out a_StartPos))
            {
                //Set Fail
                c_data.result = ConnectionResultType.Failure_analysis;
                Connect_Failure(c_data);

                MaskSetting(false);
                yield break;
            }
            // ヘッダーを取り除いた解凍データ取得;
            string a_StrJson = System.Text.Encoding.UTF8.GetString(SolnoTo.NetworkData.RemoveDataHeader(a_www.bytes, a_StartPos));
            Debug.Log("NetworkManager : Common : " + c_data.code + " : Return From : " + a_StrJson);

            LitJson.JsonData l_JsonParseData = LitJson.JsonMapper.ToObject(a_StrJson);

            // Failure_conversion is taken only when this cast gives null.
            IDictionary a_JsonDictionary = (IDictionary)l_JsonParseData;
            if (a_JsonDictionary == null)
            {
                //Set Fail
                c_data.result = ConnectionResultType.Failure_conversion;
                Connect_Failure(c_data);

                MaskSetting(false);
                yield break;
            }

            // node_error is checked first, so a reply carrying it fails even if node_head and
            // node_data are present.
            if (a_JsonDictionary.Contains("node_error"))
            {
                //Set Fail
                c_data.result = ConnectionResultType.Failure_NodeError;
                Connect_Failure(c_data);

                MaskSetting(false);
                yield break;
            }

            if (!a_JsonDictionary.Contains("node_head"))
            {
                //Set Fail
                c_data.result = ConnectionResultType.Failure_NotFound_NodeHead;
                Connect_Failure(c_data);

                MaskSetting(false);
                yield break;
            }
            if (!a_JsonDictionary.Contains("node_data"))
            {
                //Set Fail
                c_data.result = ConnectionResultType.Failure_NotFound_NodeData;
                Connect_Failure(c_data);

                MaskSetting(false);
                yield break;
            }



            // Must come before the status and version checks, since they all read
            // UserData.Nodehead, which this replaces.
            HeaderDataUpdate(l_JsonParseData);
            //ここでheader表示を呼び出し;
            HeaderViewUpdate(c_data.code);


            // header表示より後;
            if (c_data.code != ConnectionCode.rut1110)
            {
                // For every code except rut1110, maintenance, app version and resource version are
                // checked in that order; the first that matches shows a popup and ends without
                // calling the callback, so the caller's success action never runs.
                if (CheckIsMaintenance())
                {
                    MaintenanceTrue();
                    MaskSetting(false);
                    yield break;

                }
                if (CheckIsAppliVersionUp())
                {
                    AppliVersionUpTrue();
                    MaskSetting(false);
                    yield break;
                }
                if (CheckIsResourceVersionUp())
                {
                    ResourceVersionUpTrue();
                    MaskSetting(false);
                    yield break;
                }
            }

            //72時間チェック用;
            if (CheckIsSeventy())
            {
                // These UserData flags are only ever set to true here; nothing in this class
                // clears them.
                SingletonMonoBehaviour<UserData>.Instance.SeventyTwo = true;
            }

            //15げーむ配布;
            if (CheckIsFifteen())
            {
                SingletonMonoBehaviour<UserData>.Instance.FifteenDays = true;

            }

            // Runs on every reply that got this far and always updates the stored did.
            if (CheckIsRelogin())
            {
                flagRelogin = true;
            }

            // Runs after the relogin check, so a usr1110 reply always leaves flagRelogin false.
            if (c_data.code == ConnectionCode.usr1110)
            {
                flagRelogin = false;
            }

            // Hidden before the callback runs, so a new request started from the callback can show
            // it again and keep it up.
            if (networkMask.activeSelf)
            {
                MaskSetting(false);
            }

            // node_data is turned back into a JSON string here; Connect<T> parses it again into T.
            c_data.data = l_JsonParseData["node_data"].ToJson();
            //Set Sucsess
            c_data.result = ConnectionResultType.Sucsess;
            Debug.Log(string.Format("{0} : Success".Green(), c_data.code));
            // Called last, after all shared state (Nodehead, flags, did) has been updated.
            c_data.resultCallBack(c_data);
        }

        /// <summary>
        /// Logs the failure, then routes it: a transport error goes to the caller or the retry
        /// popup depending on isWWWErrorHandler, anything else to the title-screen popup.
        /// </summary>
        private void Connect_Failure(ConnectionData data, string someErrorLog = "")
        {
            Connect_FailureErrorLog(
                someConnectionCode: data.code,
                someConnectionResultType: data.result,
                someErrorLog: someErrorLog
            );


            if (data.result == ConnectionResultType.Failure_WWW)
            {
                if (data.isWWWErrorHandler == true)
                {
                    data.resultCallBack(data);
                }
                else
                {
                    ConnectionErrorOpenRetryPopup(data);
                }
            }
            else
            {
                ConnectionErrorOpenCommonPopup(data.code);
            }
        }

        /// <summary>
        /// Writes one warning per failure type; Sucsess has no case, so nothing is logged for it.
        /// </summary>
        private void Connect_FailureErrorLog(ConnectionCode someConnectionCode, ConnectionResultType someConnectionResultType, string someErrorLog)
        {
            //Set Fail
            switch (someConnectionResultType)
            {
                case ConnectionResultType.Failure_WWW:
                    Debug.LogWarning("NetworkManager : Common : " + someConnectionCode + " : WWW Error = " + someErrorLog);
                    break;

                case ConnectionResultType.Failure_analysis:
                    Debug.LogWarning("NetworkManager : Common : " + someConnectionCode + " : 解析失敗");
                    break;

                case ConnectionResultType.Failure_conversion:
                    Debug.LogWarning("NetworkManager : Common : " + someConnectionCode + " : JsonData 変換失敗");
                    break;

                case ConnectionResultType.Failure_NodeError:
                    Debug.LogWarning("NetworkManager : Common : " + someConnectionCode + " : Found [ node_error ] : サーバーからのエラー通知発見");
                    break;

                case ConnectionResultType.Failure_NotFound_NodeHead:
                    Debug.LogWarning("NetworkManager : Common : " + someConnectionCode + " : Not Found [ node_head ] : 返答値にNode_Headが見当たらず");
                    break;

                case ConnectionResultType.Failure_NotFound_NodeData:
                    Debug.LogWarning("NetworkManager : Common : " + someConnectionCode + " : Not Found [ node_data ] : 返答値にNode_Dataが見当たらず");
                    break;
            }
        }

        /// <summary>
        /// Replaces UserData.Nodehead with a new NodeHead built from node_head; fields missing from
        /// the reply are not kept from the previous value.
        /// </summary>
        private void HeaderDataUpdate(LitJson.JsonData someJsondata)
        {
            SingletonMonoBehaviour<UserData>.Instance.Nodehead = LitJson.JsonMapper.ToObject<NodeHead>(someJsondata["node_head"].ToJson());
        }
        /// <summary>
        /// Refreshes the header only when an object tagged Header exists in the scene, passing the
        /// new Nodehead and an empty string.
        /// </summary>
        private void HeaderViewUpdate(ConnectionCode someConnectionCode)
        {
            if (GameObject.FindGameObjectWithTag("Header") != null)
            {
                SingletonMonoBehaviour<Header>.Instance.Initalize(SingletonMonoBehaviour<UserData>.Instance.Nodehead, "");
            }
        }

        /// <summary>
        /// Only m_status 20 counts as maintenance; 21 and the 30–50 distribution values return
        /// false, e.g. 21 lets the reply through to the callback.
        /// </summary>
        bool CheckIsMaintenance()
        {
            switch (SingletonMonoBehaviour<UserData>.Instance.Nodehead.m_status)
            {
                case (int)Status.NormalGeneral:
                    return false;

                case (int)Status.NormalAdmin:
                    return false;

                case (int)Status.AnnounceGeneral:
                    return false;

                case (int)Status.AnnounceAdmin:
                    return false;

                case (int)Status.MaintenanceGeneral:
                    return true;

                case (int)Status.MaintenanceAdmin:
                    return false;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Only a strictly greater server value triggers the update popup; an equal or lower appli
        /// passes.
        /// </summary>
        bool CheckIsAppliVersionUp()
        {
            //端末のアプリバージョンよりもサーバーのアプリバージョンの方が大きい時;
            return SingletonMonoBehaviour<UserData>.Instance.Nodehead.appli > Config.APP_VERSION;
        }

        /// <summary>
        /// A stored 0 means no version is saved yet: the server's value is saved and no update is
        /// reported. Otherwise, with 3 saved and 4 from the server this returns true, and
        /// ResourceVersionUpTrue then saves 4 so the next reply passes.
        /// </summary>
        bool CheckIsResourceVersionUp()
        {
            if (EncryptedPlayerPrefs.GetInt("resourceVersion") == 0)
            {
                EncryptedPlayerPrefs.SetInt("resourceVersion", SingletonMonoBehaviour<UserData>.Instance.Nodehead.resource);
                return false;
            }
            else
            {
                //サーバーのリソースバージョンが端末側に保存してあるリソースバージョンより大きい時;
                return SingletonMonoBehaviour<UserData>.Instance.Nodehead.resource > EncryptedPlayerPrefs.GetInt("resourceVersion");
            }

        }

        /// <summary>
        /// Tracks did across replies: with did values "5", "5", "6" it returns false (first reply,
        /// stored 0), false (equal), then true. int.Parse throws if did is null or not numeric.
        /// </summary>
        bool CheckIsRelogin()
        {
            bool flag = false;
            int iDid = int.Parse(SingletonMonoBehaviour<UserData>.Instance.Nodehead.did);
            if (did != 0 && did < iDid)
            {
                flag = true;
            }
            did = iDid;
            return flag;
        }
        bool CheckIsSeventy()
        {
            // Both 30 and 50 set SeventyTwo, since 50 covers 72 hours as well.
            if (SingletonMonoBehaviour<UserData>.Instance.Nodehead.m_status == (int)Status.SeventyTwoHoursGeneral)
            {
                return true;
            }
            if (SingletonMonoBehaviour<UserData>.Instance.Nodehead.m_status == (int)Status.SeventyTwoFifteenGeneral)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true for m_status 40 or 50, so 50 sets FifteenDays as well as SeventyTwo.
        /// </summary>
        bool CheckIsFifteen()
        {
            if (SingletonMonoBehaviour<UserData>.Instance.Nodehead.m_status == (int)Status.FifteenGemuGeneral)
            {
                return true;
            }
            if (SingletonMonoBehaviour<UserData>.Instance.Nodehead.m_status == (int)Status.SeventyTwoFifteenGeneral)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shows an OK popup and moves to the title scene when it is closed; the request's callback
        /// is never called.
        /// </summary>
        void MaintenanceTrue()
        {
            ModalWindow.ModalOk("メンテナンス", "現在メンテナンス中です\nメンテナンス終了後にログインをお願いします", () =>
            {
                SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.TITLE);
            });
        }

        /// <summary>
        /// When closed, moves to the title scene and opens a fixed external URL with
        /// Application.OpenURL.
        /// </summary>
        void AppliVersionUpTrue()
        {
            ModalWindow.ModalOk("アプリバージョンアップ", "アプリの最新版をダウンロードしてください", () =>
            {
                SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.TITLE);
                var url = "https://play.google.com/store/apps/details?id=com.example.game";
                Application.OpenURL(url);
            });
        }

        /// <summary>リソースバージョン;
        /// サーバー側のリソースバージョンが端末側のリソースバージョンより上だった時;
        /// </summary>
        void ResourceVersionUpTrue()
        {
            // The server's version is saved before the popup, so later replies stop reporting an
            // update even if the player does not download anything.
            EncryptedPlayerPrefs.SetInt("resourceVersion", SingletonMonoBehaviour<UserData>.Instance.Nodehead.resource);
            ModalWindow.ModalOk("リソースバージョンアップ", "最新のリソースをダウンロードしてください", () =>
            {
                SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.TITLE);
            });
        }

        /// <summary>
        /// The parameter defaults to false, so MaskSetting() with no argument hides the mask.
        /// </summary>
        public void MaskSetting(bool active = false)
        {
            networkMask.SetActive(active);
        }


        /// <summary>
        /// Appends the connection code name to the message; closing it always returns to the title
        /// scene.
        /// </summary>
        void ConnectionErrorOpenCommonPopup(ConnectionCode someConnectionCode = ConnectionCode.None)
        {
            string message = "通信エラーが発生したため\nタイトル画面に戻ります\n\nerror\n" + someConnectionCode;
            ModalWindow.ModalOk("通信エラー", message, () =>
             {
                 SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.TITLE);
             });
        }

        /// <summary>
        /// Retry reruns Common with the same ConnectionData rather than StartRequest, so sid and
        /// qid are not stamped again and result is overwritten by the new attempt. While the post
        /// keeps failing, this popup reopens after each attempt.
        /// </summary>
        void ConnectionErrorOpenRetryPopup(ConnectionData data)
        {
            ModalWindow.ModalOk("通信エラー", "通信に失敗しました。\nリトライします", () =>
             {
                 // リトライ
                 if (data.isIndicator)
                 {
                     ModalWindow.Indicator(true);
                 }
                 StartCoroutine(Common(data));
             });
        }
    }
}
