/*
 * Runs the login flow. LoginButton ensures a local unique ID exists and sends usr1110; an
 * unregistered result leads through start-mode, terms and player-name modals to usr1210 and then
 * usr1110 again, while the link-ID path sends usr1242 and returns to the title. A registered
 * result downloads resources, loads asset bundles, clears cached tables, fills UserData and calls
 * NextScene, which settles any battle recorded in Nodehead through a server request whose callback
 * calls NextScene again, or else picks the next scene. buttonEventStop is shared by the modal
 * handlers to hold off input while a request is pending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EvraNix;
using PrideTor;
using UnityEngine.Networking;
using System.Linq;
using UnityEngine.Purchasing;

public class LoginSystem : MonoBehaviour {
    /// <summary>
    /// Prefabs that the SetUp methods instantiate through ModalWindow.ModalObject; each SetUp call
    /// builds a new instance, so returning to an earlier step recreates its modal.
    /// </summary>
    [SerializeField] private GameObject startModeSelectModal;

    [SerializeField] private GameObject takeOverInputModal;

    [SerializeField] private GameObject IdLinkInputModal;

    [SerializeField] private GameObject agreementConfirmModal;

    [SerializeField] private GameObject playerNameInputModal;

    /// <summary>
    /// Popup whose DownloadManager component performs the resource download in
    /// LoginConnectComplete.
    /// </summary>
    [SerializeField] GameObject downloadManagerPrefab;

    //タイプ
    const int MATCHINGROOM = 10;
    const int BATTLEWAIT = 20;
    /// <summary>
    /// NextScene compares Nodehead.battle_scene with BATTLENOW to decide whether to take the
    /// mbt1240 path.
    /// </summary>
    const int BATTLENOW = 30;

    /// <summary>
    /// Set while a usr1242 or usr1210 request is pending; most modal handlers return early while it
    /// is set, and the response handling clears it.
    /// </summary>
    private bool buttonEventStop = false;

#region LoginButton
    //ログインボタンリスナー
    public IEnumerator LoginButton() {
        //UniqueIDを保存していなかったら現在時刻+ランダム文字列で生成・保存
        if (!PlayerPrefs.HasKey(SingletonMonoBehaviour<UserData>.Instance.PlayerPrefsKey)) {
            // Only the first launch, or a launch after the key has been removed, reaches this;
            // later logins reuse the stored ID.
            CreateUniqueID();
        }
        // Only sends the request; the coroutine does not wait for the response, and the rest of
        // the login continues from its callback.
        Usr1110Done();
        SingletonMonoBehaviour<UserData>.Instance.MonthFeeInit();
        yield break;
    }
    //USR1110
    //旧：ログイン処理USR1110
    private void Usr1110Done() {
        Debug.Log("USR1110 Done!");
        // Each request wraps its fields in a node_param dictionary whose code repeats the
        // connection code.
        Dictionary<string, object> usr1110Params = new Dictionary<string, object> {
            { "code", (object)"usr1110" },
            { "platform_type", (object)2} // Android
        };
        Dictionary<string, object> param = new Dictionary<string, object> {
            { "node_param", usr1110Params },
        };

        SingletonMonoBehaviour<NetworkManager>.Instance.Connect<NodeData>(ConnectionCode.usr1110, param, (NodeData Success) => {
            Debug.Log("USR1110 End!");
            NodeData nodedata = Success;
            if (nodedata.result == 3) {//未登録
                StartModeSelectModalSetUp();
            } else if (nodedata.result == 8) {//BANされてる

            } else {
                if (EncryptedPlayerPrefs.GetString("support_code") != Success.support_code) {
                    EncryptedPlayerPrefs.SetString("support_code", Success.support_code);
                }
                StartCoroutine(LoginConnectComplete(nodedata));
            }
        }, true);
    }

    //QST1220
    private void QST1220Done() {
        Debug.Log("QST1220 Done!!");
        Dictionary<string, object> param1 = new Dictionary<string, object> {
            { "code", "qst1220" },
            { "win", -1 },
            { "battle_log", SingletonMonoBehaviour<UserData>.Instance.BattleLog },
            { "inputarray", SingletonMonoBehaviour<UserData>.Instance.BattleInputarray },
            { "actarray", SingletonMonoBehaviour<UserData>.Instance.BattleActarray },
        };
        Dictionary<string, object> param2 = new Dictionary<string, object> {
            { "node_param", param1 }
        };

        SingletonMonoBehaviour<NetworkManager>.Instance.Connect<NodeDataQST1220>(ConnectionCode.qst1220, param2, (NodeDataQST1220 Success) => {
            //USERの更新をし次のシーンに
            SingletonMonoBehaviour<UserData>.Instance.UpdateUserCards(Success.user_card_data);
            NextScene();
        }, true);
    }
    ////CHL1220
    private void Chl1220Done() {
        Debug.Log("CHL1220 Done!!");
        Dictionary<string, object> param1 = new Dictionary<string, object> {
            { "code", "chl1220" },
            { "win", -1 },
            { "battle_log", SingletonMonoBehaviour<UserData>.Instance.BattleLog },
            { "inputarray", SingletonMonoBehaviour<UserData>.Instance.BattleInputarray },
            { "actarray", SingletonMonoBehaviour<UserData>.Instance.BattleActarray },
        };
        Dictionary<string, object> param2 = new Dictionary<string, object> {
            { "node_param", param1 }
        };
        SingletonMonoBehaviour<NetworkManager>.Instance.Connect<NodeDataCHL1220>(ConnectionCode.chl1220, param2, (NodeDataCHL1220 Success) => {
            SingletonMonoBehaviour<UserData>.Instance.UpdateUserItems(Success.user_item_data);
            NextScene();
        }, true);
    }
    ////LEG1220
    private void Leg1220Done() {
        Debug.Log("LEG1220 Done!!");
        SingletonMonoBehaviour<NetworkManager>.Instance.Connect<NodeDataLEG1220>(ConnectionCode.leg1220, new Dictionary<string, object>() {
            {
                "node_param",
                new Dictionary<string, object>() {
                    { "code", "leg1220" },
                    { "win", -1 },
                    { "battle_log", SingletonMonoBehaviour<UserData>.Instance.BattleLog },
                    { "inputarray", SingletonMonoBehaviour<UserData>.Instance.BattleInputarray },
                    { "actarray", SingletonMonoBehaviour<UserData>.Instance.BattleActarray }
                }
            }
        }, (nodeDataLEG1220) => {
            // Nested in leg1220's callback, so it is sent only after that response arrives.
            SingletonMonoBehaviour<NetworkManager>.Instance.Connect<NodeDataLEG1110>(ConnectionCode.leg1110, new Dictionary<string, object>() {
                {
                    "node_param",
                    new Dictionary<string, object>() { { "code", "leg1110" } }
                }
            }, (nodeDataLEG1110) => {
                // A nonzero received reward or any match with battle_status 1 returns to
                // NextScene; otherwise leg1230 runs, and its response is kept on UserData and
                // flagged by DoneNodeDataLEG1230 before the flow goes straight to ADVENTURER
                // instead of through NextScene.
                if (nodeDataLEG1110.league_reward_info.received != 0 || nodeDataLEG1110.matching_list.Any(x => x.battle_status == 1)) {
                    NextScene();
                } else {
                    SingletonMonoBehaviour<NetworkManager>.Instance.Connect<NodeDataLEG1230>(ConnectionCode.leg1230, new Dictionary<string, object>() {
                        {
                            "node_param",
                            new Dictionary<string, object>() { { "code", "leg1230" } }
                        }
                    }, (nodeDataLEG1230) => {
                        SingletonMonoBehaviour<UserData>.Instance.UpdateUserItems(nodeDataLEG1230.user_item_data);
                        SingletonMonoBehaviour<UserData>.Instance.DoneNodeDataLEG1230 = true;
                        SingletonMonoBehaviour<UserData>.Instance.NodeDataLEG1230 = nodeDataLEG1230;
                        SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.ADVENTURER, true);
                    }, true);
                }
            }, true);
        }, true);


    }
    //ABT1220
    private void Abt1220Done() {
        Debug.Log("ABT1220 Done!!");

        Dictionary<string, object> param1 = new Dictionary<string, object> {
            { "code", "abt1220" },
            { "win", -1 },
            { "battle_log", SingletonMonoBehaviour<UserData>.Instance.BattleLog },
            { "inputarray", SingletonMonoBehaviour<UserData>.Instance.BattleInputarray },
            { "actarray", SingletonMonoBehaviour<UserData>.Instance.BattleActarray },
        };
        Dictionary<string, object> param2 = new Dictionary<string, object> {
            { "node_param", param1 }
        };

        SingletonMonoBehaviour<NetworkManager>.Instance.Connect<NodeDataMBT1240>(ConnectionCode.abt1220, param2, (NodeDataMBT1240 Success) => {
            NextScene();
        }, true);
    }

    ////MBT1240
    private void MBT1240Done() {
        Debug.Log("MBT1240 Done");
        Dictionary<string, object> param1 = new Dictionary<string, object> {
            { "code", "mbt1240" },
            { "mid", SingletonMonoBehaviour<UserData>.Instance.MatchingID }
        };
        Dictionary<string, object> param2 = new Dictionary<string, object> {
            { "node_param", param1 }
        };
        SingletonMonoBehaviour<NetworkManager>.Instance.Connect<NodeDataMBT1240>(ConnectionCode.mbt1240, param2, (NodeDataMBT1240 Success) => {
            if (Success.result == 14) {
                Debug.Log("LoginSystem : MBT1240Done : result == 14 : 一定時間後に再度この通信を行う");
                // The delay runs as a coroutine on this object, so the retry only happens while
                // this object stays active.
                StartCoroutine(SingletonMonoBehaviour<GameManager>.Instance.DelayMethod(2.0F, () => {
                    MBT1240Done();
                }));
            } else {
                SingletonMonoBehaviour<UserData>.Instance.Battledata.Stop = false;
                NextScene();
            }
        }, true);
    }

    /// <summary>
    /// Copies the usr1110 response into UserData: profile fields, cards, deck, items, level and
    /// exp, per-job levels with total exp, gold and challenge data.
    /// </summary>
    private void LoadUserData(NodeData nodedata) {
        SingletonMonoBehaviour<UserData>.Instance.UserID = nodedata.guid;
        Debug.Log(SingletonMonoBehaviour<UserData>.Instance.UserID);
        SingletonMonoBehaviour<UserData>.Instance.UserName = nodedata.name;
        SingletonMonoBehaviour<UserData>.Instance.LoginID = nodedata.lid;
        // When the after-tutorial flag is set, today's login is treated as 0 once and the flag is
        // cleared, so NextScene goes to the login bonus rather than the main page unless a battle
        // or tutorial branch applies.
        if(SingletonMonoBehaviour<UserData>.Instance.LoginBonusAfterTutorial) {
            SingletonMonoBehaviour<UserData>.Instance.mTodayFirstLogin = 0;
            SingletonMonoBehaviour<UserData>.Instance.LoginBonusAfterTutorial = false;
        } else {
            SingletonMonoBehaviour<UserData>.Instance.mTodayFirstLogin = nodedata.login;
        }
        SingletonMonoBehaviour<UserData>.Instance.ClearQuestID = nodedata.clear_quest_id;
        SingletonMonoBehaviour<UserData>.Instance.ClearQuestIDHard = nodedata.clear_quest_id_difficulty_01;
        SingletonMonoBehaviour<UserData>.Instance.TutorialCount = nodedata.tutorial_count; 
        // Cleared first so a repeated login rebuilds the list instead of appending to the old
        // cards.
        SingletonMonoBehaviour<UserData>.Instance.Usercarddata.Clear();
        for (int i = 0; i < nodedata.user_card_data.Count; i++) {
            CardStatus carddata = new CardStatus(nodedata.user_card_data[i].card_id, nodedata.user_card_data[i].card_lv, nodedata.user_card_data[i].index, nodedata.user_card_data[i].premium, nodedata.user_card_data[i].num, nodedata.user_card_data[i].favorite);
            SingletonMonoBehaviour<UserData>.Instance.Usercarddata.Add(carddata);
        }
        SingletonMonoBehaviour<UserData>.Instance.Userdeckdata = nodedata.user_deck_data;
        SingletonMonoBehaviour<UserData>.Instance.NowSelectDeckID = nodedata.deck_display;
        SingletonMonoBehaviour<UserData>.Instance.Useritemdata.Clear();
        // Items are rebuilt from the response list the same way, after clearing.
        foreach (UserItemData data in nodedata.user_item_data) {
            SingletonMonoBehaviour<UserData>.Instance.Useritemdata.Add(data);
        }
        SingletonMonoBehaviour<UserData>.Instance.NowLevel = nodedata.lv;
        SingletonMonoBehaviour<UserData>.Instance.NowEXP = nodedata.exp;

        //Enumで設定しなかったのは後々キャラが増えたらEnumをいじらないといけなくなるから
        for (int i = 0; i < 13; i++) {
            // The 13 entries get fixed job ids: indices 0–3 get ids 11–14, 4–6 get 21–23, 7–9 get
            // 31–33 and 10–12 get 41–43. They are appended, and the loops below address them by
            // index from 0, so NowJobStatus must be empty when this runs.
            NowJOBStatus nowjobstatus = new NowJOBStatus();
            switch (i) {
                //ファイター
                case 0: nowjobstatus.Jobid = 11; break;
                case 1: nowjobstatus.Jobid = 12; break;
                case 2: nowjobstatus.Jobid = 13; break;
                case 3: nowjobstatus.Jobid = 14; break;
                //モンク
                case 4: nowjobstatus.Jobid = 21; break;
                case 5: nowjobstatus.Jobid = 22; break;
                case 6: nowjobstatus.Jobid = 23; break;
                //エルフ
                case 7: nowjobstatus.Jobid = 31; break;
                case 8: nowjobstatus.Jobid = 32; break;
                case 9: nowjobstatus.Jobid = 33; break;
                //プリースト
                case 10: nowjobstatus.Jobid = 41; break;
                case 11: nowjobstatus.Jobid = 42; break;
                case 12: nowjobstatus.Jobid = 43; break;
            }
            SingletonMonoBehaviour<UserData>.Instance.NowJobStatus.Add(nowjobstatus);
        }
        // Each server entry sets its level on every entry of its group: FIGHTER on indices 0–3,
        // NINJA on 4–6, ELF on 7–9 and PRIEST on 10–12; any other job_type string changes nothing.
        for (int i = 0; i < nodedata.user_job_data.Count; i++) {
            switch (nodedata.user_job_data[i].job_type) {
                case "FIGHTER":
                    for (int j = 0; j < 4; j++) {
                        SingletonMonoBehaviour<UserData>.Instance.NowJobStatus[j].Joblevel = nodedata.user_job_data[i].lv;
                        //レベルから総経験値に変換するために用意したリストです（全職業特性で使用している型と総経験値を使う場面が同じだったので共用）
                        List<int> tempExp = new List<int>();
                        tempExp.Add(0);
                        // tempExp[k] is the exp needed to reach level k+1, summed from the
                        // job_levels rows for levels 1..k of this type, so a row must exist for
                        // each of those levels. Example: level 3 with row EXP 100 for LV 1 and 150
                        // for LV 2 gives [0, 100, 250], and 40 exp into the level gives JobExp 250
                        // + 40 = 290; at level 1 the loop is skipped and JobExp is the raw exp.
                        for (int k = 1; k < SingletonMonoBehaviour<UserData>.Instance.NowJobStatus[j].Joblevel; k++) {
                            tempExp.Add(tempExp[k - 1] + JOBLEVELSTATUS.JobLvDic.Find(x => x.LV == k && x.JOBTYPE == JOB_TYPE.FIGHTER).EXP);
                        }
                        SingletonMonoBehaviour<UserData>.Instance.NowJobStatus[j].JobExp = tempExp[nodedata.user_job_data[i].lv - 1] + nodedata.user_job_data[i].exp;
                    }
                    break;
                case "NINJA":
                    for (int j = 4; j < 7; j++) {
                        SingletonMonoBehaviour<UserData>.Instance.NowJobStatus[j].Joblevel = nodedata.user_job_data[i].lv;
                        //レベルから総経験値に変換するために用意したリストです（全職業特性で使用している型と総経験値を使う場面が同じだったので共用）
                        List<int> tempExp = new List<int>();
                        tempExp.Add(0);
                        // Same total-exp sum as the FIGHTER case, using NINJA rows.
                        for (int k = 1; k < SingletonMonoBehaviour<UserData>.Instance.NowJobStatus[j].Joblevel; k++) {
                            tempExp.Add(tempExp[k - 1] + JOBLEVELSTATUS.JobLvDic.Find(x => x.LV == k && x.JOBTYPE == JOB_TYPE.NINJA).EXP);
                        }
                        SingletonMonoBehaviour<UserData>.Instance.NowJobStatus[j].JobExp = tempExp[nodedata.user_job_data[i].lv - 1] + nodedata.user_job_data[i].exp;
                    }
                    break;
                case "ELF":
                    for (int j = 7; j < 10; j++) {
                        SingletonMonoBehaviour<UserData>.Instance.NowJobStatus[j].Joblevel = nodedata.user_job_data[i].lv;
                        //レベルから総経験値に変換するために用意したリストです（全職業特性で使用している型と総経験値を使う場面が同じだったので共用）
                        List<int> tempExp = new List<int>();
                        tempExp.Add(0);
                        // Same total-exp sum, using ELF rows.
                        for (int k = 1; k < SingletonMonoBehaviour<UserData>.Instance.NowJobStatus[j].Joblevel; k++) {
                            tempExp.Add(tempExp[k - 1] + JOBLEVELSTATUS.JobLvDic.Find(x => x.LV == k && x.JOBTYPE == JOB_TYPE.ELF).EXP);
                        }
                        SingletonMonoBehaviour<UserData>.Instance.NowJobStatus[j].JobExp = tempExp[nodedata.user_job_data[i].lv - 1] + nodedata.user_job_data[i].exp;
                    }
                    break;
                case "PRIEST":
                    for (int j = 10; j < 13; j++) {
                        SingletonMonoBehaviour<UserData>.Instance.NowJobStatus[j].Joblevel = nodedata.user_job_data[i].lv;
                        //レベルから総経験値に変換するために用意したリストです（全職業特性で使用している型と総経験値を使う場面が同じだったので共用）
                        List<int> tempExp = new List<int>();
                        tempExp.Add(0);
                        // Same total-exp sum, using PRIEST rows.
                        for (int k = 1; k < SingletonMonoBehaviour<UserData>.Instance.NowJobStatus[j].Joblevel; k++) {
                            tempExp.Add(tempExp[k - 1] + JOBLEVELSTATUS.JobLvDic.Find(x => x.LV == k && x.JOBTYPE == JOB_TYPE.PRIEST).EXP);
                        }
                        SingletonMonoBehaviour<UserData>.Instance.NowJobStatus[j].JobExp = tempExp[nodedata.user_job_data[i].lv - 1] + nodedata.user_job_data[i].exp;
                    }
                    break;
            }
        }

        SingletonMonoBehaviour<UserData>.Instance.Gold = nodedata.gold;
        SingletonMonoBehaviour<UserData>.Instance.USER_CODE = nodedata.user_code;
        SingletonMonoBehaviour<UserData>.Instance.Userchallangedata = nodedata.user_challenge_data;
        Debug.Log(string.Join("\n", nodedata.guid, nodedata.lid, nodedata.user_code));
    }

    //ユーザーの情報などのロードおよびアセットバンドルの再取得など（初回ロード）
    //一番初めにやること。
    private IEnumerator LoginConnectComplete(NodeData nodedata) {
        //チュートリアル閲覧時には最初の「bundle-*.zip」のみダウンロードしてクエスト開始を早める
        bool is_tutorial = nodedata.tutorial_count < 4;
        // A tutorial_count below 4 marks tutorial play, the same threshold NextScene applies to
        // TutorialCount; the flag is passed to Download and selects the bundle set with
        // 01-suffixed names below.
        GameObject modal = ModalWindow.ModalObject(downloadManagerPrefab, "Img Popup BG", "Popup Main");
        DownloadManager downloadM = modal.GetComponent<DownloadManager>();

        //チュートリアル、通常プレイそれぞれで分けてDLする

        //初期化
        downloadM.Init();

        //ダウンロード
        yield return StartCoroutine(downloadM.Download(is_tutorial));

        //ダウンロード終了した時点でエラーが生じる可能性がある
        if (downloadM.isError) {
            // On error the popup stays until OK is pressed, then it closes and the flow returns to
            // TITLE; nothing after this runs, so no bundles or user data are loaded.
            ModalWindow.ModalOk("ダウンロードエラー", "リソースダウンロードでエラーが発生しました", () => {
                ModalWindow.SetClose(modal);
                SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.TITLE, true);
            });
            yield break;
        }

        // Closed here only on success; the error path closes it from the message's OK callback.
        ModalWindow.SetClose(modal);

        //アセットバンドル読み込み
        if (is_tutorial) {
            // Each bundle load is awaited in turn; csv must be loaded before LoadUserData, whose
            // job exp sums read the job_levels sheet from it.
            yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("csv"));
            yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("text"));
            yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("card01"));
            yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("job01"));
            yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("enemy01"));
            yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("image01"));
            yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("bgm"));
            yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("se"));
            yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("voice"));
            // Runs only after every bundle in this branch has loaded; the other branch ends the
            // same way.
            SingletonMonoBehaviour<SoundManager>.Instance.AddSoundsFromAssetBundle();
        }
        else {
            yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("csv"));
            yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("text"));
            yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("card"));
            yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("job"));
            yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("enemy"));
            yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("image"));
            yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("bgm"));
            yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("se"));
            yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("voice"));
            SingletonMonoBehaviour<SoundManager>.Instance.AddSoundsFromAssetBundle();
        }
        // Drops cached tables so each one rebuilds from the bundles just loaded on its next
        // access.
        ReleaseDic();

        //シーンに流れるときに取りいれる、ゲーム開始時口を一つにするためにアセットバンドル取得時のDic初期化はここに
        LoadUserData(nodedata);
        // The login event is reported only after the user data is in place, just before the scene
        // choice.
        AppsFlyerTracking.TrackLoginEvent();
        NextScene();
    }

    private void ReleaseDic() {
        BattleEnemy.ReleaseDic();
        BattleStamp.ReleaseDic();
        BattleSummon.ReleaseDic();
        CardLevelup.ReleaseDic();
        CardStatus.ReleaseDic();
        CHALLENGEQUESTSTATUS.ReleaseDic();
        CHALLENGESTATUS.ReleaseDic();
        Help.ReleaseDic();
        Item.ReleaseDic();
        MAPSTATUS.ReleaseDic();
        QUESTDIFFICULITYSTATUS.ReleaseDic();
        QUESTSTATUS.ReleaseDic();
        Skill.ReleaseDic();
        SPAttack.ReleaseDic();
        WORLDMEMORYCONTENTSTATUS.ReleaseDic();
        WORLDMEMORYSTATUS.ReleaseDic();
    }

    private void NextScene() {
        // Order matters: battle types 11, 21, 31/32/34, 35 and 36 are checked first, then
        // TutorialCount below 4, then mTodayFirstLogin. Each branch either sends one server
        // request that leads back here or switches scenes.
        if (SingletonMonoBehaviour<UserData>.Instance.Nodehead.battle_type == 11) {
            QST1220Done();
        } else if (SingletonMonoBehaviour<UserData>.Instance.Nodehead.battle_type == 21) {
            Chl1220Done();
        } else if (SingletonMonoBehaviour<UserData>.Instance.Nodehead.battle_type == 31 || SingletonMonoBehaviour<UserData>.Instance.Nodehead.battle_type == 32 || SingletonMonoBehaviour<UserData>.Instance.Nodehead.battle_type == 34) {
            //意味がわからないけど保留の時に135のバトルが帰ってきてしまうので
            if (SingletonMonoBehaviour<UserData>.Instance.Nodehead.battle_type != 34 && SingletonMonoBehaviour<UserData>.Instance.Nodehead.battle_scene == BATTLENOW && SingletonMonoBehaviour<UserData>.Instance.Battledata.Stop) {
                // Types 31 and 32 with battle_scene BATTLENOW and Battledata.Stop set go to
                // mbt1240 first; type 34 always takes the arcade branch.
                MBT1240Done();
            } else {
                // Maps 31 to 0, 32 to 1 and 34 to 2 as BattleType; the raw type is also kept in
                // AwakeFromLine, and flagArenaReconnect is set before ARCADE loads.
                SingletonMonoBehaviour<UserData>.Instance.Battledata.Battletype = (BattleType)(SingletonMonoBehaviour<UserData>.Instance.Nodehead.battle_type == 31 ? 0 : SingletonMonoBehaviour<UserData>.Instance.Nodehead.battle_type == 32 ? 1 : SingletonMonoBehaviour<UserData>.Instance.Nodehead.battle_type == 34 ? 2 : 0);
                SingletonMonoBehaviour<UserData>.Instance.AwakeFromLine = SingletonMonoBehaviour<UserData>.Instance.Nodehead.battle_type;
                SingletonMonoBehaviour<UserData>.Instance.flagArenaReconnect = true;
                SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.ARCADE, true);
            }
        } else if (SingletonMonoBehaviour<UserData>.Instance.Nodehead.battle_type == 35) {
            Leg1220Done();
        } else if (SingletonMonoBehaviour<UserData>.Instance.Nodehead.battle_type == 36) {
            Abt1220Done();
        } else if (SingletonMonoBehaviour<UserData>.Instance.TutorialCount < 4) {
            //チュートリアルへ(ログインボーナスの前に入れます)
            SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.TUTORIAL, true);
        } else if (SingletonMonoBehaviour<UserData>.Instance.mTodayFirstLogin == 1) {
            // An mTodayFirstLogin of 1 goes to MAINPAGE; any other value ends at LOGINBONUS
            // whatever FifteenDays holds.
            SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.MAINPAGE, true);
        } else if (SingletonMonoBehaviour<UserData>.Instance.FifteenDays) {
            SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.LOGINBONUS, true);
        } else {
            SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.LOGINBONUS, true);
        }
    }
#endregion LoginButton

#region UniqueID
    //UniqueIDを生成し保存
    private void CreateUniqueID() {
        // Stored under UserData.PlayerPrefsKey, the key LoginButton checks, and saved at once; any
        // stored MonthTotalFee is deleted so a new ID does not inherit the old monthly total.
        string createdUniqueID = UniqueID();
        EncryptedPlayerPrefs.SetString(SingletonMonoBehaviour<UserData>.Instance.PlayerPrefsKey, createdUniqueID);
        PlayerPrefs.Save();
        //UUID削除時に合わせて当月の課金額も削除する
        if(PlayerPrefs.HasKey("MonthTotalFee")) {
            PlayerPrefs.DeleteKey("MonthTotalFee");
        }
    }

    //ランダムな文字列生成
    private string UniqueID() {
        // Eight bytes of the UTC time's binary form followed by the 16 GUID bytes make 24 bytes,
        // which Base64 turns into 32 characters with no padding.
        byte[] timeBytes = System.BitConverter.GetBytes(DateTime.UtcNow.ToBinary());
        byte[] keyBytes = System.Guid.NewGuid().ToByteArray();
        byte[] bytes = new byte[timeBytes.Length + keyBytes.Length];
        System.Buffer.BlockCopy(timeBytes, 0, bytes, 0, timeBytes.Length);
        System.Buffer.BlockCopy(keyBytes, 0, bytes, timeBytes.Length, keyBytes.Length);
        return System.Convert.ToBase64String(bytes);
    }
#endregion UniqueID

#region EvraNix
    //引き継ぎフローモーダルの作成
    private void StartModeSelectModalSetUp() {

        GameObject modal = ModalWindow.ModalObject(this.startModeSelectModal, "Modal BG", "Modal Main");

        StartModeSelectModal modalScript = modal.GetComponent<StartModeSelectModal>();

        modalScript.TextSetting(
            someTitle: "ゲームスタート",
            someMain: "他端末からデータを連携してプレイする場合は\n「連携ID」を選択して下さい\n\n「新規登録」を選択した後に連携IDしたい場合は\n再度アプリをインストールする必要があります",
            someTakeOver: "連携ID",
            someNewUser: "新規登録",
            someIdLink: "連携ID",
            evranixText: "※新規登録を選択した場合、データ連携はできません。\nデータ連携が行えるのは初回登録時のみですので、\nご注意ください"
        );

        // Take-over only closes this modal and opens nothing else; new user closes it and opens
        // the terms modal; ID link opens the link modal on top without closing this one.
        modalScript.EventSetting(
            someTakeOverAction: delegate {
                if (buttonEventStop == true) return;
                ModalWindow.SetClose(modal);
            },
            someNewUserAction: delegate {
                if (buttonEventStop == true) return;
                //モーダルオブジェクトを削除
                ModalWindow.SetClose(modal);
                AgreementConfirmModalSetUp();
            },
            someIdLinkAction: delegate {
                IdLinkInputModalSetUp();
            }
        );
    }

    //IDリンク モーダルの作成
    private void IdLinkInputModalSetUp() {
        GameObject modal = ModalWindow.ModalObject(this.IdLinkInputModal, "Modal BG", "Modal Main");

        IdLinkInputModal modalScript = modal.GetComponent<IdLinkInputModal>();

        modalScript.TextSetting(
            title: "連携ID",
            main: "連携IDを入力したあとに\nＯＫボタンを押してください\n※文字は半角英数大文字と-(ハイフン)になります",
            cancel: "キャンセル",
            ok: "OK"
        );

        // Cancel closes the link modal and builds a new start-mode modal; OK sends usr1242 with
        // the typed text, and the link modal stays open until a result of 1.
        modalScript.EventSetting(
            someCancelAction: delegate {
                if (buttonEventStop == true) return;
                ModalWindow.SetClose(modal);
                Debug.Log(modalScript.passInputField.text);
                StartModeSelectModalSetUp();
            },
            someOkAction: delegate {
                // Set before sending, so cancel presses return early until the response clears it.
                buttonEventStop = true;
                ConnectUsr1242(
                        somePass: modalScript.passInputField.text
                    ,
                        someSuccessAction: delegate (NodeDataUsr1242 response) {
                            // Result 1 closes the modal and shows the completion message; 4 and 16
                            // show a message and clear the flag so the entry can be tried again; 9
                            // returns to TITLE after its message; any other result quits the
                            // application after its message.
                            if (response.result == 1) {
                                ModalWindow.SetClose(modal);
                                StartCoroutine(SucceededIdLink(response.sid));
                            } else if (response.result == 4) {
                                buttonEventStop = false;
                                ModalWindow.ModalOk("連携失敗", "このユーザーはアカウント制限されています", null);
                                Debug.Log(string.Format("errorCode:{0}", response.result));
                            } else if (response.result == 16) {
                                buttonEventStop = false;
                                ModalWindow.ModalOk("連携失敗", "入力された内容に誤りがあるか\n\n入力期限切れの可能性があります", null);
                                Debug.Log(string.Format("errorCode:{0}", response.result));
                            } else if (response.result == 9) {
                                buttonEventStop = false;
                                ModalWindow.ModalOk("連携失敗", "※AndApp間での連携はモバゲー連携を利用してください", () => {
                                    SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.TITLE, true);
                                });
                            } else {
                                buttonEventStop = false;
                                Debug.LogFormat("レスポンス : {0}", response.result);
                                ModalWindow.ModalOk("連携失敗", "予期せぬエラーが発生しました。\nアプリケーションを終了します。", () => {
                                    Application.Quit();
                                });
                            }
                        }
                )
            ;
            }
        );
    }

    //IDリンク成功コルーチン
    private IEnumerator SucceededIdLink(string id) {
        // The coroutine does not wait for OK, so buttonEventStop is cleared while the message is
        // still showing.
        ModalWindow.ModalOk("連携完了", "連携用IDの入力が完了しました\n\nOKを押すことでタイトルに戻ります\n\n", () => {
            SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.TITLE, true);
        });
        buttonEventStop = false;
        yield break;
    }

    //利用規約 モーダルの作成
    private void AgreementConfirmModalSetUp() {

        GameObject modal = ModalWindow.ModalObject(this.agreementConfirmModal, "Modal BG", "Modal Main");
        // The agreement prefab is driven through its RuleMenuModal component, not through
        // AgreementConfirmModal.
        RuleMenuModal modalScript = modal.GetComponent<RuleMenuModal>();
        // First action given to RuleInit: closes the terms modal, rebuilds the start-mode modal
        // and shows a message that agreement to the terms is required.
        var confirmAction = new Action(() => {
            //モーダルを削除

            ModalWindow.SetClose(modal);

            StartModeSelectModalSetUp();

            ModalWindow.ModalOk("確認", "カード&ダークネスをプレイするには\n利用規約への同意が必要です", null);
        });
        // Second action: closes the terms modal and moves on to name entry.
        var agreeAction = new Action(() => {
            //モーダルを削除
            ModalWindow.SetClose(modal);

            PlayerNameInputModalSetUp();
        });
        // RuleInit takes the two actions in this order followed by two nulls; which button
        // triggers each is up to RuleMenuModal.
        modalScript.RuleInit("利用規約",
        confirmAction, //次へは押せないが一応何か仕事をさせておく
        agreeAction,
        null,
        null
        );
    }

    //プレイヤーネーム入力 モーダルの作成
    private void PlayerNameInputModalSetUp() {

        GameObject modal = ModalWindow.ModalObject(this.playerNameInputModal, "Modal BG", "Modal Main");

        PlayerNameInputModal modalScript = modal.GetComponent<PlayerNameInputModal>();

        modalScript.GetComponent<PlayerNameInputModal>().TextSetting(
            someTitle: "プレイヤー名",
            someMain: "プレイヤー名を入力したあとに\nＯＫボタンを押してください\n※プレイヤー名はプレイ中でも変更できます",
            someCancel: "キャンセル",
            someOk: "OK"
        );

        // Read once per modal; a names file ending in a newline gives an empty last entry, which
        // the OK handler's empty check would reject.
        var names = DefaultNames.Values;

        var someNameChangeAction = new Action(() => {
            // Random.Range with int bounds excludes the maximum, so the index stays within
            // 0..Length-1.
            modalScript.SetName(names[UnityEngine.Random.Range(0, names.Length)]);
        });

        // Called once here so the field starts with a name; the same action is also passed to
        // EventSetting as its third argument.
        someNameChangeAction();

        modalScript.GetComponent<PlayerNameInputModal>().EventSetting(
            someCancelAction: delegate {
                if (buttonEventStop == true) return;
                //モーダルを削除
                ModalWindow.SetClose(modal);
                AgreementConfirmModalSetUp();
            },
            someOkAction: delegate {
                if (buttonEventStop == true) return;
                //プレイヤー名未入力
                if (modalScript.nameInputField.text == string.Empty) {
                    ModalWindow.ModalOk("プレイヤー名未入力", "プレイヤー名を入力してください", null);
                    return;
                }
                //新規作成処理
                buttonEventStop = true;
                // The flag is set before sending so repeated OK or cancel presses are ignored
                // until the response clears it.
                ConnectUsr1210(
                    someName: modalScript.nameInputField.text
                    ,
                    someSuccessAction: delegate (NodeData response) {
                        buttonEventStop = false;
                        // Results 1 and 4 both count as success: the modal closes and, after OK,
                        // usr1110 runs again so the new account takes the normal login path. Other
                        // results keep the modal open for another attempt, and support_code is
                        // stored from every response.
                        if (response.result == 1 || response.result == 4) {
                            ModalWindow.SetClose(modal);
                            ModalWindow.ModalOk("新規登録成功", "ユーザー登録に成功しました", delegate {
                                Usr1110Done();
                            });
                        } else {
                            ModalWindow.ModalOk("新規登録失敗", "ユーザー登録に失敗しました\n入力されたプレイヤー名に\n不適切な文字列が含まれている可能性があります", null);
                        }
                        EncryptedPlayerPrefs.SetString("support_code", response.support_code);
                    }
                )
            ;
            },
            someNameChangeAction
        );
    }

    private string inAppUserId {
        get {
            // Reads back the ID stored by CreateUniqueID.
            return EncryptedPlayerPrefs.GetString(SingletonMonoBehaviour<UserData>.Instance.PlayerPrefsKey);
        }
    }

    public void SetInAppDataId() {

    }

    public void GetInAppDataId() {

    }

    /// <summary>
    /// Only error codes -409 and -422 show a message: -409 returns to LOGO after OK, and -422 shows
    /// the code with no follow-up; other errors and success are only logged.
    /// </summary>
    private void GetIDToken() {
        EvraNix.UserSession session = EvraNix.UserSession.GetCurrent();

        Debug.Log("PlayerID:" + session.PlayerID);

        EvraNix.UserSession.GetCurrent().GetIDToken(delegate (EvraNix.Error error, string idToken) {
            Debug.Log("idToken : " + idToken);

            if (error != null) {
                if (error.Code == -409) {
                    ModalWindow.ModalOk("IDConflict", "すでに別のIDと紐ついています", () => {
                        SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.LOGO, true);
                    });
                } else if (error.Code == -422) {
                    ModalWindow.ModalOk("LinkedMBGA", "エラーコード" + error.Code, () => {
                    });
                }
            }
        });
    }

    //EvraNixSDKを初期化するよ EvraNix SDK 設定ファイルをロード
    public void EvraNixInitialization() {

        // Initializes the SDK at most once: it is skipped when already initialized, the
        // configuration is read from its file first, and a failed initialization returns without
        // further action.
        if (!EvraNix.SDK.IsInitialized) {
            EvraNix.ConfigBuilder configBuilder = EvraNix.ConfigBuilder.Instance();
            configBuilder.LoadFromFile();
            EvraNix.SDK.Initialize(configBuilder, callback: delegate (Error error, LaunchOptions launchOption) {
                if (error != null) {
                    return;
                }
                Debug.Log(EvraNix.SDK.IsInitialized);
            });
        }
    }

    //新規登録USR1210
    private void ConnectUsr1210(
        string someName,
        Action<NodeData> someSuccessAction
        ) {
        // Registration request: the name and platform_type 2 go inside node_param, and the
        // response is handed unchanged to the caller, which checks result itself.
        Dictionary<string, object> usr1210Params = new Dictionary<string, object> {
            { "code", "usr1210" },
            { "name", someName},
            { "platform_type", 2} // Android
        };

        Dictionary<string, object> param = new Dictionary<string, object> {
            { "node_param", usr1210Params },
        };

        SingletonMonoBehaviour<NetworkManager>.Instance.Connect<NodeData>(ConnectionCode.usr1210, param, (NodeData Success) => {
            someSuccessAction.Invoke(Success);
        }, true);
    }

    //IDリンク　送り側USR1240
    private void ConnectUsr1240(
        string someId
        , string somePass
        , Action<NodeDataUSR1240> someSuccessAction
    ) {
        // Sends continue_code and password; the response goes straight to the given action.
        Dictionary<string, object> usr1240Params = new Dictionary<string, object> {
            { "code", "usr1240" },
            { "continue_code", someId},
            { "password", somePass },
            { "platform_type", 2} // Android
        };

        Dictionary<string, object> param = new Dictionary<string, object> {
            { "node_param", usr1240Params },
        };


        SingletonMonoBehaviour<NetworkManager>.Instance.Connect<NodeDataUSR1240>(ConnectionCode.usr1240, param, (NodeDataUSR1240 Success) => {
            someSuccessAction.Invoke(Success);
        }, true);
    }

    //引き継ぎ（受け側）USR1241
    private void ConnectUsr1241(
        string somePass
        , Action<NodeDataUSR1241> someSuccessAction
    ) {
        // Sends only the password; the response goes straight to the given action.
        Dictionary<string, object> usr1241Params = new Dictionary<string, object> {
            { "code", "usr1241" },
            { "password", somePass},
            { "platform_type", 2} // Android
        };

        Dictionary<string, object> param = new Dictionary<string, object> {
            { "node_param", usr1241Params },
        };

        SingletonMonoBehaviour<NetworkManager>.Instance.Connect<NodeDataUSR1241>(ConnectionCode.usr1241, param, (NodeDataUSR1241 Success) => {
            someSuccessAction.Invoke(Success);
        }, true);
    }

    //IDリンク　受け側USR1242
    private void ConnectUsr1242(

        string somePass
        , Action<NodeDataUsr1242> someSuccessAction
    ) {
        // Called by the link modal's OK handler with the typed text as password; the response goes
        // straight to the given action.
        Dictionary<string, object> usr1242Params = new Dictionary<string, object> {
            { "code", "usr1242" },
            { "password", somePass},
            { "platform_type", 2} // Android
        };

        Dictionary<string, object> param = new Dictionary<string, object> {
            { "node_param", usr1242Params },
        };

        SingletonMonoBehaviour<NetworkManager>.Instance.Connect<NodeDataUsr1242>(ConnectionCode.usr1242, param, (NodeDataUsr1242 Success) => {
            someSuccessAction.Invoke(Success);
        }, true);
    }
    #endregion EvraNix
}
