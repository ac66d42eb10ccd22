/*
 * Builds the pop-up menu for one deck slot and turns each button press into the next step. Init
 * labels and wires the menu buttons for either an empty slot (create, copy, auto, recipe import,
 * starter deck) or an existing deck (edit, issue recipe, view, delete, AR). The caller then fills
 * Jobtype, SelectedDeckID and the other selection properties, which the handlers read only when
 * tapped. Create-type handlers write the edit mode, job and a deck ID into the UserData singleton
 * and switch to the deck-edit scene. The other handlers open a further modal from a prefab held by
 * Deckunitcontroller2, or go through a server request or an Android and ARCore check.
 */
using System.Collections;
using System.Collections.Generic;
using PrideTor;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// デッキ画面でデッキをタップした際に表示されるモーダルウィンドウです。
/// タップしたデッキの状態（未設定 / データ有り）によって変わります。
/// </summary>
public class DeckMenuModal : MonoBehaviour
{
    /// <summary>
    /// Deck screen controller that supplies the sub-modal prefabs and the per-job Jobnode data; it
    /// must be assigned before any button is tapped, because every handler except the create-type
    /// ones dereferences it.
    /// </summary>
    public DeckUnitController2 Deckunitcontroller2 { get; set; }

    /// <summary>
    /// ボタンリスト
    /// </summary>
    [Header("メニューボタン")]
    [SerializeField]
    [Tooltip("List<GameObject>")]
    private List<GameObject> buttonObjectList;

    /// <summary>
    /// 閉じるボタン
    /// </summary>
    [Header("閉じるボタン")]
    [SerializeField]
    [Tooltip("List<GameObject>")]
    private Button closeButton;

    [Header("コスト表示")]
    [SerializeField]
    [Tooltip("CostGraph")]
    private CostGraph _costGraph;
    /// <summary>
    /// Exposed so the tapped DeckPanel can call Setup with the per-cost counts right after creating
    /// this modal.
    /// </summary>
    public CostGraph Costgraph => _costGraph;

    /// <summary>
    /// Stays hidden until SetAverage activates it, so the new-deck menu shows no average.
    /// </summary>
    [SerializeField]
    private Text average;

    /// <summary>
    /// 選択したデッキの職業IDが入る
    /// </summary>
    public JOB_TYPE Jobtype { get; set; }

    /// <summary>
    /// 選択したデッキIDが入る
    /// </summary>
    public int SelectedDeckID { get; set; }

    /// <summary>
    /// Passed to the rename popup as the name it starts from.
    /// </summary>
    public string SelectedDeckName { get; set; }

    /// <summary>
    /// 選択したデッキリーダー画像が入る
    /// </summary>
    public Sprite SelectedLeaderSprite { get; set; }

    /// <summary>
    /// Its parent Image and Button are switched on by SetDeckName, which makes the name itself the
    /// rename trigger.
    /// </summary>
    [SerializeField]
    private Text deckName;

    [SerializeField]
    private Button deckRenameButton;

    /// <summary>
    /// Moved down when the AR button is hidden, so the remaining buttons stay grouped.
    /// </summary>
    [SerializeField]
    private RectTransform deckButtonContainer;

    private string[] _newStrings;

    /// <summary>
    /// 新規デッキ作成ボタンのテキスト
    /// </summary>
    private string[] newStrings
    {
        get
        {
            if (_newStrings == null)
            {
                // Order matches buttonObjectList indices 0 to 5; index 4 is wired to the
                // starter-deck handler, and button 5 is hidden in this mode, so its label is never
                // seen.
                _newStrings = new[] {"新規デッキ作成", "デッキコピー", "おまかせ", "レシピ読み込み", "初期デッキ作成", "ARモード" };
            }
            return _newStrings;
        }
    }

    private string[] _editStrings;

    /// <summary>
    /// デッキタップ時のボタンのテキスト
    /// </summary>
    private string[] editStrings
    {
        get
        {
            if (_editStrings == null)
            {
                // Index 5 is hidden in edit mode as well; renaming is reached by tapping the deck
                // name that SetDeckName enables.
                _editStrings = new[] {"デッキ編集", "レシピ発行", "デッキ確認", "デッキ削除", "ARモード", "デッキ名変更" };
            }
            return _editStrings;
        }
    }

    /// <summary>
    /// モーダル初期化
    /// </summary>
    /// <param name="isNewDeck">新しいデッキかどうか</param>
    public void Init(bool isNewDeck)
    {
        // Listeners are added, never replaced, so Init should run once per modal instance; a
        // second call would make each button fire its handler twice.
        if (isNewDeck == true)
        {
            for (int i = 0; i < buttonObjectList.Count; i++)
            {
                // Labels are taken by button index, so buttonObjectList may hold at most six
                // entries or the array lookup throws.
                buttonObjectList[i].transform.GetChild(0).GetComponent<Text>().text = newStrings[i];
            }
            // The lambdas read Jobtype and Deckunitcontroller2 at tap time, which is why DeckPanel
            // can set them after calling Init.
            buttonObjectList[0].GetComponent<Button>().onClick.AddListener(() => OnClickCreateNewButton());
            buttonObjectList[1].GetComponent<Button>().onClick.AddListener(() => OnClickCopyButton());
            buttonObjectList[2].GetComponent<Button>().onClick.AddListener(() => OnClickAutoButton());
            buttonObjectList[3].GetComponent<Button>().onClick.AddListener(() => OnClickRecipeButton());
            buttonObjectList[4].GetComponent<Button>().onClick.AddListener(() => OnClickDefaultButton());

            // Button 4 (starter deck here, AR mode in edit mode) is placed at the same fixed local
            // position in both branches.
            buttonObjectList[4].GetComponent<RectTransform>().localPosition = new Vector3(0, -14, 0);
            buttonObjectList[5].SetActive(false);
        }
        else
        {
            for (int i = 0; i < buttonObjectList.Count; i++)
            {
                buttonObjectList[i].transform.GetChild(0).GetComponent<Text>().text = editStrings[i];
            }
            buttonObjectList[0].GetComponent<Button>().onClick.AddListener(() => OnClickDeckEditButton());
            buttonObjectList[1].GetComponent<Button>().onClick.AddListener(() => OnClickDeckRecipeButton());
            buttonObjectList[2].GetComponent<Button>().onClick.AddListener(() => OnClickDeckCheckButton());
            buttonObjectList[3].GetComponent<Button>().onClick.AddListener(() => OnClickDeckDeleteButton());

            buttonObjectList[4].GetComponent<Button>().onClick.AddListener(() => OnClickARModeButton());

            buttonObjectList[4].GetComponent<RectTransform>().localPosition = new Vector3(0, -14, 0);

            //Android7以下のみ
            if (24 > GetVersion())
            {
                // GetVersion reads the Android SDK level; below 24 the AR button is hidden and the
                // container shifted down 30 units.
                deckButtonContainer.localPosition = new Vector3(0, -30, 0);
                buttonObjectList[4].SetActive(false);
            }
            //Android7以下のみ

            buttonObjectList[5].SetActive(false);
        }
        // Registered in both modes, so closing works whatever the slot state.
        closeButton.onClick.AddListener(OnClickCloseButton);
    }

    public void SetAverage(float value)
    {
        average.gameObject.SetActive(true);

        // One decimal place, e.g. 3.14 is shown as "平均コスト 3.1".
        average.text = string.Format("平均コスト {0:0.0}", value);
    }

    public void SetDeckName(string dname)
    {
        deckName.GetComponentInParent<Image>().enabled = true;
        deckName.GetComponentInParent<Button>().enabled = true;
        deckName.SetText(dname);

        // Each call adds another listener, so this is meant to be called once per modal.
        deckName.GetComponentInParent<Button>().onClick.AddListener(() => OnClickDeckRenameButton());
        deckRenameButton.gameObject.SetActive(true);
    }

    public void OnClickCloseButton()
    {
        // Closing goes through ModalWindow rather than destroying the object directly, so the
        // close callback DeckPanel registered (restoring camera depth) can run.
        ModalWindow.SetClose(gameObject);
    }

    // --- 新規デッキタップ時 ---
    /// <summary>
    /// 新規デッキ作成ボタンをタップした時の処理を行います。
    /// </summary>
    private void OnClickCreateNewButton()
    {
        // A fresh ID from GetUnusedDeckID is stored so the deck-edit scene creates a new deck
        // instead of overwriting one.
        SingletonMonoBehaviour<UserData>.Instance.DeckEditType = DeckEditType.NEW_CREATE;
        SingletonMonoBehaviour<UserData>.Instance.SelectedJobType = Jobtype;
        SingletonMonoBehaviour<UserData>.Instance.SelectedDeckID = SingletonMonoBehaviour<UserData>.Instance.GetUnusedDeckID();
        SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.DECKEDIT);
    }
    /// <summary>
    /// おまかせボタンをタップした時の処理を行います。
    /// </summary>
    private void OnClickAutoButton()
    {
        // Same flow as creating a new deck, but AUTO_CREATE tells the edit scene to fill the deck
        // itself.
        SingletonMonoBehaviour<UserData>.Instance.DeckEditType = DeckEditType.AUTO_CREATE;
        SingletonMonoBehaviour<UserData>.Instance.SelectedJobType = Jobtype;
        SingletonMonoBehaviour<UserData>.Instance.SelectedDeckID = SingletonMonoBehaviour<UserData>.Instance.GetUnusedDeckID();
        SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.DECKEDIT);
    }
    /// <summary>
    /// デッキコピーボタンをタップした時の処理を行います。
    /// </summary>
    private void OnClickCopyButton()
    {
        var modal = ModalWindow.ModalObject(Deckunitcontroller2.CopyModalPrefab, "Modal BG", "Modal Main");
        // CopyOriginPopup exposes the Decknamepanel entries that are filled below with the decks
        // that can be copied.
        var copyOriginPopup = modal.GetComponent<CopyOriginPopup>(); ;

        // ここでプレハブのセットを行う
        int jobNumber = 0;
        // Maps the job to its Jobnode index: NINJA 1, ELF 2, PRIEST 3, any other job 0; DeckPanel
        // uses the same mapping.
        if(Jobtype == JOB_TYPE.NINJA) {
            jobNumber = 1;
        }
        else if(Jobtype == JOB_TYPE.ELF) {
            jobNumber = 2;
        }
        else if(Jobtype == JOB_TYPE.PRIEST) {
            jobNumber = 3;
        }

        int i = 0;

        // Scans the job's three deck slots and packs qualifying ones into consecutive panels; e.g.
        // if slots 0 and 2 have IDs of 200 or more and an inactive leader shadow, they fill panels
        // 0 and 1.
        for (int deckNumber = 0; deckNumber < 3; deckNumber++) {
            if(Deckunitcontroller2.Jobnode[jobNumber].DeckID[deckNumber] >= 200) {
                if (!Deckunitcontroller2.Jobnode[jobNumber].LeaderShadow[deckNumber].gameObject.activeSelf)
                {
                    copyOriginPopup.Decknamepanel[i].gameObject.SetActive(true);
                    copyOriginPopup.Decknamepanel[i].Deckunitcontroller2 = Deckunitcontroller2;
                    copyOriginPopup.Decknamepanel[i].menuModal = this;
                    copyOriginPopup.Decknamepanel[i].Copyoriginpopup = copyOriginPopup;
                    copyOriginPopup.Decknamepanel[i].DeckID = Deckunitcontroller2.Jobnode[jobNumber].DeckID[deckNumber];
                    // The panel gets this modal and the popup so it can close both after the copy
                    // succeeds.
                    copyOriginPopup.Decknamepanel[i].DeckName.text = Deckunitcontroller2.Jobnode[jobNumber].DeckName[deckNumber].text;
                    copyOriginPopup.Decknamepanel[i].LeaderGraphic.sprite = Deckunitcontroller2.Jobnode[jobNumber].GetLeaderGraphic(deckNumber);
                    i++;
                }
            }
        }

        // Hides panels left unused after packing; e.g. with one copyable deck, i is 1 and only
        // panel 1 is hidden.
        for(int k = i;k < 2; k++) {
            copyOriginPopup.Decknamepanel[k].gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// レシピで作成ボタンをタップした時の処理を行います。
    /// </summary>
    private void OnClickRecipeButton()
    {
        var modal = ModalWindow.ModalObject(Deckunitcontroller2.RecipeModalPrefab, "Modal BG", "Modal Main");
        var recipeInputPopup = modal.GetComponent<RecipeInputPopup>();

        // The recipe popup needs the job to place the imported deck and the controller to refresh
        // the deck list.
        recipeInputPopup.Jobtype = Jobtype;
        recipeInputPopup.Deckunitcontroller2 = Deckunitcontroller2;
    }

    private void OnClickDefaultButton()
    {
        // Starter-deck creation uses the same new-ID flow, with DEFAULT_DECK as the edit mode.
        SingletonMonoBehaviour<UserData>.Instance.DeckEditType = DeckEditType.DEFAULT_DECK;
        SingletonMonoBehaviour<UserData>.Instance.SelectedJobType = Jobtype;
        SingletonMonoBehaviour<UserData>.Instance.SelectedDeckID = SingletonMonoBehaviour<UserData>.Instance.GetUnusedDeckID();
        SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.DECKEDIT);
    }

    // --- 既存デッキタップ時 ---
    /// <summary>
    /// デッキ名変更ボタンをタップした時の処理を行います。
    /// </summary>
    private void OnClickDeckRenameButton()
    {
        var modal = ModalWindow.ModalObject(Deckunitcontroller2.RenameModalPrefab, "Modal BG", "Modal Main");
        var renamePopup = modal.GetComponent<RenamePopup>();

        // The popup receives this modal too, so it can update or close the menu after renaming.
        renamePopup.DeckID = SelectedDeckID;
        renamePopup.Jobtype = Jobtype;
        renamePopup.NameOrigin = SelectedDeckName;
        renamePopup.Deckunitcontroller2 = Deckunitcontroller2;
        renamePopup.menuModal = this;
    }
    /// <summary>
    /// デッキ編集ボタンをタップした時の処理を行います。
    /// </summary>
    private void OnClickDeckEditButton()
    {
        // Unlike the create handlers, the existing SelectedDeckID is reused, so the edit scene
        // opens that deck.
        SingletonMonoBehaviour<UserData>.Instance.DeckEditType = DeckEditType.DEFAULT;
        SingletonMonoBehaviour<UserData>.Instance.SelectedJobType = Jobtype;
        SingletonMonoBehaviour<UserData>.Instance.SelectedDeckID = SelectedDeckID;
        SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.DECKEDIT);
    }
    /// <summary>
    /// 既存デッキをレシピ化するボタンをタップした時の処理を行います。
    /// </summary>
    private void OnClickDeckRecipeButton()
    {
        // Find returns null when no deck has this ID, so the deck must exist in Userdeckdata;
        // fewer than 10 cards blocks recipe issue with an OK dialog.
        if(SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.Find(x => x.deck_id == SelectedDeckID).NowCardNumber() < 10) {
            //モーダルを作ってエラーを出す
            ModalWindow.ModalOk("レシピ発行エラー", "デッキに必要な枚数が\nセットされていません。");
        }
        else {
            RCP1210Done(SelectedDeckID);
        }
    }
    /// <summary>
    /// デッキ確認ボタンをタップした時の処理を行います。
    /// </summary>
    private void OnClickDeckCheckButton()
    {
        var modal = ModalWindow.ModalObject(Deckunitcontroller2.ConfirmationModalPrefab, "Modal BG", "Modal Main");
        var deckConfirmation = modal.GetComponent<DeckConfirmation>();
        // References are assigned before CreateDeckList, which builds the card list for
        // SelectedDeckID.
        deckConfirmation.Renamable = true;
        deckConfirmation.DeckMenuModal = this;
        deckConfirmation.Deckunitcontroller2 = Deckunitcontroller2;
        deckConfirmation.CreateDeckList(SelectedDeckID);
    }

    /// <summary>
    /// デッキ削除ボタンをタップした時の処理を行います。
    /// </summary>
    private void OnClickDeckDeleteButton()
    {      
        var modal = ModalWindow.ModalObject(Deckunitcontroller2.DeleteModalPrefab, "Modal BG", "Modal Main");
        var deckDeleteCheckPopup = modal.GetComponent<DeckDeleteCheckPopup>();
        deckDeleteCheckPopup.Deckunitcontroller2 = Deckunitcontroller2;
        deckDeleteCheckPopup.menuModal = this;
        deckDeleteCheckPopup.DeckID = SelectedDeckID;
        // The name shown in the delete check comes from the stored deck data, not from the
        // on-screen label.
        deckDeleteCheckPopup.DeckName_OR = SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.Find(x => x.deck_id == SelectedDeckID).deck_name;
        deckDeleteCheckPopup.LeaderImage.sprite = SelectedLeaderSprite;
    }

    /// <summary>
    /// Requests a recipe for the deck, sending {"node_param": {"code": "rcp1210", "deck_id": id}};
    /// the callback opens the recipe popup with the deck name and the returned recipe_id, and keeps
    /// that ID in RecpeIDSetter.RecipeidStatic.
    /// </summary>
    private void RCP1210Done(int deckID)
    {
        Debug.Log("Rcp1210 Done!!");

        Dictionary<string, object> nodeParam = new Dictionary<string, object>()
        {
            {"code","rcp1210"},
            {"deck_id",deckID},
        };


        Dictionary<string, object> param = new Dictionary<string, object>()
        {
            {"node_param", nodeParam}
        };

        // 通信部分
        SingletonMonoBehaviour<NetworkManager>.Instance.Connect<NodeDataRCP1210>(ConnectionCode.rcp1210, param, (Success) => {

            // 結果が帰ってくるタイミングで
            if (Success.result == 3) {
                // A result of 3 only writes a log line; the popup below is opened in every case.
                Debug.Log("Error");
            }

            // モーダルウィンドウを開く
            var modal = ModalWindow.ModalObject(Deckunitcontroller2.CreateModalPrefab, "Modal BG", "Modal Main");
            var recipeCreatePopup = modal.GetComponent<RecipeCreatePopup>();

            recipeCreatePopup.DeckName.text = SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.Find(x => x.deck_id == deckID).deck_name;
            recipeCreatePopup.RecipeID.text = Success.recipe_id;
            RecpeIDSetter.RecipeidStatic = Success.recipe_id;
        }, true);
    }

    private void OnClickARModeButton()
    {
        // The deck ID is written to UserData before the card check, so the AR scene can read which
        // deck to use.
        SingletonMonoBehaviour<UserData>.Instance.SelectedDeckID = SelectedDeckID;

        if (SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.Find(x => x.deck_id == SelectedDeckID).NowCardNumber() < 10) {
            //モーダルを作ってエラーを出す
            ModalWindow.ModalOk("ARモード", "デッキに必要な枚数が\nセットされていません。");
        }
        else {
            GoARmode();
        }

    }

    private void GoARmode()
    {
        // SDK levels below 24 get a warning whose OK opens the ARCore device page in a browser,
        // and stop here.
        if(24 > GetVersion()) {
            //AndroidのSDKがAndroid7以下(API24は含まれない)のものであれば警告表示
            ModalWindow.ModalOk("ARモード確認", "お使いの端末のOSバージョンには対応していません。\nARモードの使用にはAndroid7.0以上のARCore対応端末が必要です。", () => Application.OpenURL("https://developers.google.com/ar/discover/"));
            return;
        }
        // ARが対応しているかのチェック開始
        StartCoroutine(CheckARCoreAvailability());
    }

    // 現在のアンドロイドのバージョンを取得
    //////////////////////////////
    private int GetVersion()
    {

        int currntVersion;

        // Reads android.os.Build.VERSION.SDK_INT through JNI, so it only works in an Android
        // player.
        AndroidJavaClass ver = new AndroidJavaClass("android.os.Build$VERSION");

        currntVersion = ver.GetStatic<int>("SDK_INT");

        return currntVersion;
    }




    // ARCoreの対応＆インストール確認
    //////////////////////////////
    IEnumerator CheckARCoreAvailability()
    {
        // ARCoreがサポートされており、インストールされているかどうかを非同期でチェック
        var checkTask = GoogleARCore.Session.CheckApkAvailability();
        // Waits on ARCore's asynchronous check, then acts on its status; any status not listed
        // below does nothing.
        yield return checkTask.WaitForCompletion();

        switch (checkTask.Result) {
            case GoogleARCore.ApkAvailabilityStatus.UnsupportedDeviceNotCapable:
                // Unsupported hardware: after OK, the ARCore device page is opened.
                ModalWindow.ModalOk("ARモード確認", "サポートされていない端末です。\nARモードの使用にはARCore対応端末が必要です。", () => Application.OpenURL("https://developers.google.com/ar/discover/"));
                break;
            case GoogleARCore.ApkAvailabilityStatus.SupportedApkTooOld:
                ModalWindow.ModalOk("ARモード確認", "サポートされているapkが古いです");
                break;
            case GoogleARCore.ApkAvailabilityStatus.SupportedInstalled:
                // サポートされており、インストールされている状態なのでARシーンへ遷移する
                SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.ARCORE);
                break;
            case GoogleARCore.ApkAvailabilityStatus.SupportedNotInstalled:
                // サポートされているが、インストールされていない
                ModalWindow.ModalOk("ARモード確認", "ARCoreがインストールされていません", () => GoogleARCore.Session.RequestApkInstallation(false));
                break;
            case GoogleARCore.ApkAvailabilityStatus.UnknownError:
                // An unknown error quits the application once the dialog is dismissed.
                ModalWindow.ModalOk("ARモード確認", "予期せぬエラーが発生しました。\nアプリケーションを終了します。", () => Application.Quit());
                break;
        }
    }

    // ARKitの対応
    //////////////////////////////
    bool IsSupportedArKit()
    {
        // Returns true for every device.
        return true;
    }
    //////////////////////////////

}
