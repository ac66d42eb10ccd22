/*
 * Drives screen transitions by instantiating one prefab per SceneName under SceneRootObject. A
 * shared header, footer and fade overlay live on SceneControllerCanvas. GotoNextScene, AddScene
 * and RemoveScene all run NextSceneCoroutine, which fades out, ends the top scene, destroys scenes
 * as the mode requires, and reloads asset bundles for footer scenes. It then instantiates and
 * starts the next scene and fades back in. Each transition target is pushed to a SceneHistory,
 * which BackScene reads to pick where to return and which OnBack callback to run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneController : SingletonMonoBehaviour<SceneController> {
    /// <summary>
    /// This is the parent of all scene instances. NextSceneCoroutine treats its last child as the
    /// current scene.
    /// </summary>
    [Header("このオブジェクトの下にシーンが来る")]
    [SerializeField]
    [Tooltip("GameObject")]
    private GameObject SceneRootObject;

    /// <summary>
    /// Each prefab is instantiated by the matching case in NextSceneCoroutine. If a reference is
    /// left unset, Instantiate throws when that scene is chosen.
    /// </summary>
    [Header("各シーンの Prefab")]
    [SerializeField]
    [Tooltip("スプラッシュ Prefab")]
    private GameObject LogoScene;
    [SerializeField]
    [Tooltip("ログイン Prefab")]
    private GameObject LoginScene;
    [SerializeField]
    [Tooltip("タイトル Prefab")]
    private GameObject TitleScene;
    [SerializeField]
    [Tooltip("メインメニュー Prefab")]
    private GameObject MainPageScene;
    [SerializeField]
    [Tooltip("クエスト Prefab")]
    private GameObject QuestScene;
    [SerializeField]
    [Tooltip("アリーナ Prefab")]
    private GameObject ArcadeScene;
    [SerializeField]
    [Tooltip("バトル Prefab")]
    private GameObject BattleScene;
    [SerializeField]
    [Tooltip("デッキ編集 Prefab")]
    private GameObject DeckEditScene;
    [SerializeField]
    [Tooltip("カード育成 Prefab")]
    private GameObject CardManagementScene;
    [SerializeField]
    [Tooltip("ストーリー再生シーン Prefab")]
    private GameObject StoryPlayBackScene;
    [SerializeField]
    [Tooltip("ガチャシーン Prefab")]
    private GameObject GachaScene;
    [SerializeField]
    [Tooltip("メニューシーン Prefab")]
    private GameObject MenuScene;
    [SerializeField]
    [Tooltip("ログインボーナス Prefab")]
    private GameObject LoginBonus;
    [SerializeField]
[Tooltip("チュートリアル Prefab")]
    private GameObject TutorialScene;
    [SerializeField]
    [Tooltip("Arkit Prefab")]
    private GameObject ArKitScene;
    [SerializeField]
    [Tooltip("ArCore Prefab")]
    private GameObject ArCoreScene;
    [SerializeField]
    [Tooltip("チャレンジシーン Prefab")]
    private GameObject ChallengeScene;
    [SerializeField]
    [Tooltip("探索者の聖域シーン Prefab")]
    private GameObject AdventurerScene;
    [SerializeField]
    [Tooltip("ショップ Prefab")]
    private GameObject ShopScene;
    [SerializeField]
    [Tooltip("交換所 Prefab")]
    private GameObject TradeScene;

    /// <summary>
    /// The header and footer are instantiated once in Start and reused. SetHeaderScene and
    /// SetFooterScene decide their visibility per scene.
    /// </summary>
    [Header("ヘッダー")]
    [SerializeField]
    [Tooltip("Prefab")]
    private GameObject headerPrefab;

    [Header("フッター")]
    [SerializeField]
    [Tooltip("Prefab")]
    private GameObject footerPrefab;

    [Header("シーン遷移")]
    [SerializeField]
    [Tooltip("GameObject")]
    private GameObject SceneControllerCanvas;
    /// <summary>
    /// The fade object's sibling order is changed on each transition, so it covers the footer only
    /// when the footer is about to appear or disappear.
    /// </summary>
    [SerializeField]
    [Tooltip("Image")]
    private GameObject SceneFadeObject;
    [SerializeField]
    [Tooltip("遷移アニメーション")]
    private Transition transition;

    private GameObject header;
    private GameObject footer;

    /// <summary>
    /// Cached from SceneFadeObject in Start and enabled only while a fade runs.
    /// </summary>
    private UnityEngine.UI.Image SceneFadeImage;
    private float fadeTime = 0.2f;
    /// <summary>
    /// Set by GotoNextScene and cleared when any transition coroutine finishes. It is read only
    /// when notForce is true.
    /// </summary>
    private bool changingScene;

    /// <summary>
    /// NextSceneCoroutine pushes every target scene here, and BackScene pops entries to navigate
    /// back.
    /// </summary>
    private SceneHistory sceneHistory = new SceneHistory();

    public float FadeTime { get { return fadeTime; } }

    public GameObject Header { get { return header; } }
    public GameObject Footer { get { return footer; } }
    public Transform ModalTransform { get { return SceneControllerCanvas.transform; } }
    /// <summary>
    /// REMOVE doubles as the answer for an empty history.
    /// </summary>
    public SceneName CurrentScene {
        get {
            var data = sceneHistory.CurrentScene;
            if (data == null) {
                return SceneName.REMOVE;
            }
            return data.SceneName;
        }
    }
    
    /// <summary>
    /// Awake runs before any Start, so Debug logging is switched off for the whole app before other
    /// components log.
    /// </summary>
    void Awake() {
        //ログ出力消す場合
        Debug.unityLogger.logEnabled = false;
    }

    // Use this for initialization
    void Start () {
        // Start builds the persistent parts once: UserData (only if no object by that name
        // exists), then the hidden footer and header, then the first transition to LOGO without a
        // fade.
        Application.targetFrameRate = 60;

        if (GameObject.Find("UserData") == null) {
            GameObject UScript = (GameObject)Instantiate(Resources.Load("UserData"));
            // Renamed so later Find("UserData") checks match the instance instead of missing it
            // under a "(Clone)" suffix.
            UScript.name = "UserData";
        }

        footer = Instantiate(footerPrefab);
        footer.transform.SetParent(SceneControllerCanvas.transform, false);
        // The footer starts as ButtonType.None. SetFooterScene re-initialises it for each scene
        // that shows it.
        footer.GetComponent<FooterVer2>().Init(FooterVer2.ButtonType.None);
        footer.SetActive(false);

        header = Instantiate(headerPrefab);
        header.transform.SetParent(SceneControllerCanvas.transform, false);
        header.SetActive(false);

        SceneFadeImage = SceneFadeObject.GetComponent<UnityEngine.UI.Image>();
        
        GotoNextScene(SceneName.LOGO, false);
    }
    
    // Update is called once per frame
    void Update () {

    }

    //ヘッダー生成シーン
    private bool SetHeaderScene(SceneName scene)
    {
        // Returns true for ten scenes: ARCADE, CARDMANEGEMENT, MAINPAGE, QUEST, GACHA, MENU,
        // CHALLENGE, ADVENTURER, SHOP and TRADE. Every other scene, including REMOVE, gets false.
        bool f = false;
        switch (scene)
        {
            case SceneName.ARCADE:
                f = true;
                break;
            case SceneName.CARDMANEGEMENT:
                f = true;
                break;
            case SceneName.MAINPAGE:
                f = true;
                break;
            case SceneName.QUEST:
                f = true;
                break;
            case SceneName.GACHA:
                f = true;
                break;
            case SceneName.MENU:
                f = true;
                break;
            case SceneName.CHALLENGE:
                f = true;
                break;
            case SceneName.ADVENTURER:
                f = true;
                break;
            case SceneName.SHOP:
                f = true;
                break;
            case SceneName.TRADE:
                f = true;
                break;
        }
        return f;
    }
    //フッター生成シーン
    private bool SetFooterScene(SceneName scene)
    {
        // Uses the same ten scenes as SetHeaderScene, but also re-initialises the footer as a side
        // effect. CHALLENGE and ADVENTURER reuse Quest, and SHOP and TRADE reuse Menu. For any
        // other scene the footer keeps its previous button type.
        bool f = false;

        switch (scene)
        {
            case SceneName.ARCADE:
                footer.GetComponent<FooterVer2>().Init(FooterVer2.ButtonType.Arcade);
                f = true;
                break;
            case SceneName.CARDMANEGEMENT:
                footer.GetComponent<FooterVer2>().Init(FooterVer2.ButtonType.Synthesis);
                f = true;
                break;
            case SceneName.MAINPAGE:
                footer.GetComponent<FooterVer2>().Init(FooterVer2.ButtonType.Main);
                f = true;
                break;
            case SceneName.QUEST:
                footer.GetComponent<FooterVer2>().Init(FooterVer2.ButtonType.Quest);
                f = true;
                break;
            case SceneName.GACHA:
                footer.GetComponent<FooterVer2>().Init(FooterVer2.ButtonType.Gacha);
                f = true;
                break;
            case SceneName.MENU:
                footer.GetComponent<FooterVer2>().Init(FooterVer2.ButtonType.Menu);
                f = true;
                break;
            case SceneName.CHALLENGE:
                footer.GetComponent<FooterVer2>().Init(FooterVer2.ButtonType.Quest);
                f = true;
                break;
            case SceneName.ADVENTURER:
                footer.GetComponent<FooterVer2>().Init(FooterVer2.ButtonType.Quest);
                f = true;
                break;
            case SceneName.SHOP:
                footer.GetComponent<FooterVer2>().Init(FooterVer2.ButtonType.Menu);
                f = true;
                break;
            case SceneName.TRADE:
                footer.GetComponent<FooterVer2>().Init(FooterVer2.ButtonType.Menu);
                f = true;
                break;
        }
        return f;
    }

    //AssetBundle再ダウンロード
    IEnumerator reloadAssetBundle() {
        //既存のカードアセットバンドル情報を破棄する
        SingletonMonoBehaviour<AssetBundleManager>.Instance.UnloadAssetBundle("card", false);
        SingletonMonoBehaviour<AssetBundleManager>.Instance.UnloadAssetBundle("job", false);
        SingletonMonoBehaviour<AssetBundleManager>.Instance.UnloadAssetBundle("enemy", false);
        SingletonMonoBehaviour<AssetBundleManager>.Instance.UnloadAssetBundle("image", false);

        // Each load waits for the previous one, so the caller resumes only after card, job, enemy
        // and image have reloaded in that order.
        yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("card"));
        yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("job"));
        yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("enemy"));
        yield return StartCoroutine(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadAssetBundleCoroutine("image"));
    }

    // シーンを追加する
    public void AddScene(SceneName nextscene, bool isFade = true) {
        // Mode 1 keeps the existing scenes and places the new one on top, as the last child of
        // SceneRootObject.
        StartCoroutine(NextSceneCoroutine(nextscene, isFade, 1));
    }

    // シーンを削除する
    public void RemoveScene(bool isFade = true) {
        // Mode -1 destroys only the top scene and then restarts the scene beneath it.
        StartCoroutine(NextSceneCoroutine(SceneName.REMOVE, isFade, -1));
    }

    // シーンを切り替える
    // notForce: 遷移中は無視
    public void GotoNextScene(SceneName nextscene, bool isFade = true, bool notForce = false) {
        // With notForce true, a call made during a running transition is dropped. Otherwise
        // another coroutine starts alongside the running one.
        if (notForce && changingScene) {
            return;
        }
        changingScene = true;

        StartCoroutine(NextSceneCoroutine(nextscene, isFade));
    }

    /// <summary>
    /// mode 0 replaces every scene, 1 adds on top, and -1 removes the top scene. Header and footer
    /// buttons are locked at the start and unlocked at the end, only for scenes that show them.
    /// </summary>
    IEnumerator NextSceneCoroutine(SceneName nextscene, bool isFade, int mode = 0) {
        SceneRoot sceneRoot = null;

        // When SceneRootObject has no children, childIndex is -1 and sceneRoot stays null, so no
        // SceneEnd runs.
        int childIndex = SceneRootObject.transform.childCount - 1;
        if (childIndex >= 0) {
            sceneRoot = SceneRootObject.transform.GetChild(childIndex).GetComponentInChildren<SceneRoot>();
        }

        SceneName sceneName = nextscene;
        if (mode == -1) {
            sceneName = sceneRoot.sceneName;
        }

        //フッター
        //ボタンのオンクリック機能停止
        bool isFooter = SetFooterScene(nextscene);
        // Footer visibility comes from nextscene, so a RemoveScene call (REMOVE) hides both the
        // footer and the header.
        footer.GetComponent<FooterVer2>().flagFooterButtonStop = true;
        // Later siblings draw on top. When footer visibility is about to change, the fade goes
        // last and covers it. When visibility stays the same, the fade goes first and the footer
        // stays drawn above it.
        if (footer.activeSelf != isFooter) {
            SceneFadeObject.transform.SetAsLastSibling();
        } else {
            SceneFadeObject.transform.SetAsFirstSibling();
        }

        //ヘッダー
        //ボタンのオンクリック機能停止
        bool isHeader = SetHeaderScene(nextscene);
        header.GetComponent<Header>().FlagHeaderButtonStop = true;
        // The header is moved to the front of the order so it draws beneath both the fade and the
        // footer.
        header.transform.SetAsFirstSibling();
        
        //フェードアウト
        if (isFade) {
            SceneFadeImage.enabled = true;
            yield return StartCoroutine(transition.FadeOut());
        }

        //現在のシーンのEndを呼ぶ
        if (sceneRoot != null) {
            // The outgoing scene's SceneEnd runs after the fade-out and before any destruction.
            // This includes adds, where that scene is kept underneath.
            yield return StartCoroutine(sceneRoot.SceneEnd());
        }

        // 今あるシーン全て削除
        if (mode == 0) {
            // Destroy takes effect at the end of the frame, so this loop still visits every child.
            foreach(Transform child in SceneRootObject.transform) {
                Destroy(child.gameObject);
            }
        } else if (mode == -1 && childIndex >= 0) {
            // Only the top scene is destroyed. childIndex then points at the scene beneath, which
            // the REMOVE case below reuses instead of instantiating a new one.
            Destroy(SceneRootObject.transform.GetChild(childIndex).gameObject);
            childIndex--;
        }


        // Effects and all modal windows are cleared on every transition, whatever the mode.
        EffectController.removeInstance();
        //表示しているモーダルをすべて削除する
        ModalWindow.removeAllModal();


        //フッター再読み込み
        if (isFooter) {
            // Bundles are reloaded only when the target scene shows the footer. The transition
            // waits for the reload before unloading unused assets and collecting garbage.
            yield return StartCoroutine(reloadAssetBundle());
        }

        //不要なメモリ解放
        Resources.UnloadUnusedAssets();

        //ガーベッジコレクション
        System.GC.Collect();

        //フッター
        footer.SetActive(isFooter);
        // Visibility changes here while the fade still covers the screen. The header's back and
        // sort buttons are reset on every transition, even when the header is hidden.
        header.SetActive(isHeader);
        header.GetComponent<Header>().InitializeBackButton();
        header.GetComponent<Header>().InitalizeSortButton();

        // Page遷移の記録
        sceneName = nextscene;
        // The history receives the target name, including REMOVE for RemoveScene.
        // SceneHistory.Push decides whether the entry can be returned to.
        sceneHistory.Push(sceneName);

        // 次のシーンの作成
        bool isPlayMainBGM = false;
        // Scenes that set isPlayMainBGM start bgm001 below. LOGO, TITLE, LOGIN, BATTLE,
        // STORYPLAYBACK, LOGINBONUS, TUTORIAL and REMOVE leave the current music untouched.
        GameObject nextsceneobject = null;
        // Each case instantiates its prefab and renames it without the "(Clone)" suffix. A
        // SceneName with no case leaves nextsceneobject null, so no scene is started.
        switch (sceneName) {
            case SceneName.LOGO:
                nextsceneobject = Instantiate(LogoScene);
                nextsceneobject.name = "Logo";
                break;
            case SceneName.ARCADE:
                nextsceneobject = Instantiate(ArcadeScene);
                nextsceneobject.name = "Arcade";
                isPlayMainBGM = true;
                break;
            case SceneName.TITLE:
                nextsceneobject = Instantiate(TitleScene);
                nextsceneobject.name = "Title";
                break;
            case SceneName.BATTLE:
                nextsceneobject = Instantiate(BattleScene);
                nextsceneobject.name = "BattleMain";
                break;
            case SceneName.CARDMANEGEMENT:
                nextsceneobject = Instantiate(CardManagementScene);
                nextsceneobject.name = "CardManagement";
                isPlayMainBGM = true;
                break;
            case SceneName.DECKEDIT:
                nextsceneobject = Instantiate(DeckEditScene);
                nextsceneobject.name = "DeckEdit";
                isPlayMainBGM = true;
                break;
            case SceneName.LOGIN:
                nextsceneobject = Instantiate(LoginScene);
                nextsceneobject.name = "LoginScene";
                break;
            case SceneName.MAINPAGE:
                nextsceneobject = Instantiate(MainPageScene);
                nextsceneobject.name = "MainPage";
                isPlayMainBGM = true;
                break;
            case SceneName.QUEST:
                nextsceneobject = Instantiate(QuestScene);
                nextsceneobject.name = "Quest";
                isPlayMainBGM = true;
                break;
            case SceneName.STORYPLAYBACK:
                nextsceneobject = Instantiate(StoryPlayBackScene);
                nextsceneobject.name = "StoryPlayBack";
                break;
            case SceneName.GACHA:
                nextsceneobject = Instantiate(GachaScene);
                nextsceneobject.name = "Gacha";
                isPlayMainBGM = true;
                break;
            case SceneName.MENU:
                nextsceneobject = Instantiate(MenuScene);
                nextsceneobject.name = "menu";
                isPlayMainBGM = true;
                break;
            case SceneName.LOGINBONUS:
                nextsceneobject = Instantiate(LoginBonus);
                nextsceneobject.name = "LoginBonus";
                break;
            case SceneName.TUTORIAL:
                nextsceneobject = Instantiate(TutorialScene);
                nextsceneobject.name = "Tutorial";
                break;
            case SceneName.ARKIT:
                nextsceneobject = Instantiate(ArKitScene);
                nextsceneobject.name = "Arkit";
                isPlayMainBGM = true;
                break;
            case SceneName.ARCORE:
                nextsceneobject = Instantiate(ArCoreScene);
                nextsceneobject.name = "Arcore";
                isPlayMainBGM = true;
                break;
            case SceneName.CHALLENGE:
                nextsceneobject = Instantiate(ChallengeScene);
                nextsceneobject.name = "Challenge";
                isPlayMainBGM = true;
                break;
            case SceneName.ADVENTURER:
                nextsceneobject = Instantiate(AdventurerScene);
                nextsceneobject.name = "Adventurer";
                isPlayMainBGM = true;
                break;
            case SceneName.SHOP:
                nextsceneobject = Instantiate(ShopScene);
                nextsceneobject.name = "Shop";
                isPlayMainBGM = true;
                break;
            case SceneName.TRADE:
                nextsceneobject = Instantiate(TradeScene);
                nextsceneobject.name = "Trade";
                isPlayMainBGM = true;
                break;
            case SceneName.REMOVE:
                // REMOVE instantiates nothing. It reuses the scene that is now on top after the
                // removal, and re-parenting it below keeps it as the last child.
                nextsceneobject = SceneRootObject.transform.GetChild(childIndex).gameObject;
                break;
        }

        //BGM
        if (isPlayMainBGM) {
            SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM("bgm001", 0f, true);
        }

        if (nextsceneobject != null) {
            // Passing false keeps the prefab's local layout under the new parent instead of
            // preserving its world position.
            nextsceneobject.transform.SetParent(SceneRootObject.transform, false);
            SceneRoot startRoot = nextsceneobject.GetComponentInChildren<SceneRoot>();

            if (startRoot != null) {
                // A reused scene keeps the isAddScene and sceneName it was given when first
                // created. A new scene records whether it was added (mode 1) and its name, which
                // RemoveScene later reads back.
                if (sceneName != SceneName.REMOVE) {
                    startRoot.isAddScene = (mode == 1);
                    startRoot.sceneName = sceneName;
                }
                // The fade-in waits until the new scene's SceneStart has finished.
                yield return StartCoroutine(startRoot.SceneStart());
            }
        }
        
        //フェードイン
        if (isFade) {
            // Both branches disable the overlay, so it is off after every completed transition.
            yield return StartCoroutine(transition.FadeIn());
            SceneFadeImage.enabled = false;
        } else {
            SceneFadeImage.enabled = false;
        }

        //ボタンのオンクリック機能復活
        if (isFooter) {
            // For a scene without a footer or header, its lock flag stays set until a later
            // transition to a scene that shows it.
            footer.GetComponent<FooterVer2>().flagFooterButtonStop = false;
        }
        if (isHeader) {
            header.GetComponent<Header>().FlagHeaderButtonStop = false;
        }

        // This is cleared after every mode, including AddScene and RemoveScene transitions.
        changingScene = false;
    }

    public void JumpLink(string link) {
        
        // Links starting with "http" open externally. Anything else is read as SceneName or
        // SceneName:number, so "QUEST:3" stores 3 in mMenuDirectTransition and goes to QUEST.
        if (string.IsNullOrEmpty(link)) {
            return;
        }
        if (link.StartsWith("http")) {
            Application.OpenURL(link);
            return;
        }
        try {
            var param = link.Split(':');
            // Enum.Parse throws for an unknown name and the catch only logs it, so a bad link
            // changes nothing. A non-numeric second part is ignored.
            var scene = (SceneName)System.Enum.Parse(typeof(SceneName), param[0]);
            if( param.Length > 1)
            {
                int num = 0;
                if(int.TryParse(param[1],out num))
                {
                    SingletonMonoBehaviour<UserData>.Instance.mMenuDirectTransition = num;
                }
            }
            switch (scene) {
            case SceneName.QUEST:
            case SceneName.CHALLENGE:
            case SceneName.ADVENTURER:
                // For these three scenes IsClear is set to -1 before the jump.
                SingletonMonoBehaviour<UserData>.Instance.IsClear = -1;
                break;
            }
            // Goes through GotoNextScene with the default fade and notForce false, so it also runs
            // during a transition.
            SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(scene);
        } catch {
            Debug.Log("err link:" + link);
        }
    }

    public void AddSceneHistory(SceneName scene, System.Action<SceneName> onback) {
        // Pushes a history entry without changing the displayed scene, so BackScene can later
        // return to it and run onback. The trimming rules of SceneHistory.Push still apply.
        sceneHistory.Push(scene, onback);
    }
    public void ClearSceneHistory() {
        sceneHistory.Clear();
    }
    /// <summary>
    /// BackScene invokes the callback of the entry it returns to, passing in the scene being left.
    /// </summary>
    public void SetBackCallback(System.Action<SceneName> onback) {
        var data = sceneHistory.CurrentScene;
        if (data != null) {
            data.OnBack = onback;
        }
    }
    public void BackScene() {
        // With an empty history this goes to TITLE. With one entry it goes to TITLE from the
        // start-up scenes and to MAINPAGE from any other. Otherwise it pops both entries, because
        // GotoNextScene pushes the target again. For example, history [MAINPAGE, QUEST] pops both,
        // calls MAINPAGE's OnBack with QUEST, then goes to MAINPAGE, whose re-pushed entry starts
        // with no OnBack.
        var scene = sceneHistory.CurrentScene;
        var to = sceneHistory.PreviousScene;
        
        if (scene == null) {
            GotoNextScene(SceneName.TITLE);
            return;
        }

        if(to == null)
        {
            switch (scene.SceneName) {
                case SceneName.REMOVE:
                case SceneName.LOGO:
                case SceneName.LOGIN:
                case SceneName.TITLE:
                    GotoNextScene(SceneName.TITLE);
                    break;
                default:
                    GotoNextScene(SceneName.MAINPAGE);
                    break;
            }
        }
        else {
            sceneHistory.Pop();
            sceneHistory.Pop();
            if (to.OnBack != null) {
                to.OnBack(scene.SceneName);
            }
            GotoNextScene(to.SceneName);
        }
    }
}
