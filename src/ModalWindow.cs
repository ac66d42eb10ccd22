/*
 * Builds modal dialogs from prefabs under the scene's modal root and plays their open and close
 * animations. The factory methods and Indicator go through a single instance that Start registers,
 * so Start must run before any of them is called. Each dialog gets a nested ModalController, which
 * finds its parts by child-name prefix and runs the fade and scale tweens. Button listeners close
 * the dialog, run the caller's callback when the fade ends, and then destroy the dialog object.
 * Indicator blocks or restores UI input by switching the current EventSystem off or on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ModalWindow : MonoBehaviour
{
    // モーダルタイプ
    private enum MODAL_TYPE
    {
        OK = 0,
        OK_CANCEL,
        YES_NO,

        /// <summary>
        /// ONETIME dialogs get no title, message or button wiring. ORIGINAL marks a caller-supplied
        /// prefab whose parts are found by names the caller passes in.
        /// </summary>
        ONETIME,
        ORIGINAL
    }

    /// <summary>
    /// Prefabs are assigned in the inspector. addModal picks one of them from the modal type.
    /// </summary>
    [Header("モーダルウインドウ")]
    // モーダル 1ボタン
    [SerializeField]
    [Tooltip("モーダル OK prefab")]
    private GameObject modal1ButtonPrefab;
    // モーダル 2ボタン
    [SerializeField]
    [Tooltip("モーダル OKCancel YesNo prefab")]
    private GameObject modal2ButtonPrefab;
    // モーダル ワンタイム
    [SerializeField]
    [Tooltip("モーダル ワンタイム prefab")]
    private GameObject modalOnetimePrefab;

    // Canvas
    private Transform rootTransform;
    // インスタンス
    private static ModalWindow _instance;

    /// <summary>
    /// Sound effect ids passed to SoundManager.PlaySE when a dialog opens and when it closes.
    /// </summary>
    const string SE_MODAL_OPEN = "se123";
    const string SE_MODAL_CLOSE = "se124";

    // イベントシステム
    private EventSystem es;

    void Start()
    {
        // Registers this component as the shared instance. Every static factory and Indicator
        // dereference it, so calling them before Start has run fails.
        _instance = this;

        // Chooses the small Android activity indicator style. Indicator sets the same style again
        // the first time it runs.
        Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Small);
    }

    void Update()
    {

    }

    // 独自モーダル追加
    private GameObject addOriginalModal(GameObject prefab, string bgImageName, string windowImageName, string closeButtonName, System.Action closeAction, bool isLoadOnly)
    {
        // The modal root is fetched from SceneController on first use and cached after that.
        if (rootTransform == null)
        {
            rootTransform = SceneController.Instance.ModalTransform;
        }

        // Prefabからモーダルウィンドウを生成する
        GameObject wait = Instantiate(prefab) as GameObject;
        // Passing false for worldPositionStays keeps the prefab's own local layout relative to the
        // modal root instead of its world position.
        wait.transform.SetParent(rootTransform, false);
        // モーダルウィンドウスクリプトを取得
        ModalController modalScript = wait.AddComponent<ModalController>();
        // In ORIGINAL mode, Initialize finds the window, background and close button by the names
        // given here. The close button is stored as RightButton.
        modalScript.Initialize(MODAL_TYPE.ORIGINAL, bgImageName, windowImageName, closeButtonName);

        // The background and the close button each close the dialog with the same closeAction.
        // Existing listeners are removed first, so only this close handler runs. Either part can
        // be null when no child name matched, hence the checks.
        if (modalScript.BGButton != null)
        {
            modalScript.BGButton.onClick.RemoveAllListeners();
            modalScript.BGButton.onClick.AddListener(() =>
            {
                modalScript.SetOutAnimation(closeAction);
            });
        }

        if (modalScript.RightButton != null)
        {
            modalScript.RightButton.onClick.RemoveAllListeners();
            modalScript.RightButton.onClick.AddListener(() =>
            {
                modalScript.SetOutAnimation(closeAction);
            });
        }

        // A load-only dialog is made invisible with no sound and no tween. The caller can bring it
        // in later with SetOpen.
        if (isLoadOnly)
        {
            modalScript.SetLoad();
        }
        else
        {
            modalScript.SetInAnimation();
        }

        return wait;
    }

    // モーダル追加
    private GameObject addModal(MODAL_TYPE type, string title, string message, System.Action rightAction, System.Action leftAction)
    {
        if (rootTransform == null)
        {
            rootTransform = SceneController.Instance.ModalTransform;
        }

        // 加工前モーダル
        GameObject modalPrefab = modal1ButtonPrefab;

        // Maps the type to a prefab. For example, YES_NO and OK_CANCEL both use
        // modal2ButtonPrefab, and any unlisted type falls back to the one-button prefab.
        switch (type)
        {
            case MODAL_TYPE.OK_CANCEL:
            case MODAL_TYPE.YES_NO:
                modalPrefab = modal2ButtonPrefab;
                break;

            case MODAL_TYPE.ONETIME:
                modalPrefab = modalOnetimePrefab;
                break;

            case MODAL_TYPE.OK:
            default:
                modalPrefab = modal1ButtonPrefab;
                break;
        }

        // Prefabからモーダルウィンドウを生成する
        GameObject wait = Instantiate(modalPrefab) as GameObject;
        wait.transform.SetParent(rootTransform, false);
        // モーダルウィンドウスクリプトを取得
        ModalController modalScript = wait.AddComponent<ModalController>();
        // Standard prefabs must contain children whose names start with "BG" and "Base". The
        // title, message and buttons are found by the fixed prefixes "Title", "Message", "Right"
        // and "Left".
        modalScript.Initialize(type, "BG", "Base", null);

        // A one-time dialog returns right after opening, with no text and no listeners set. It
        // goes away only through SetClose, SetButtonAction or removeAllModal.
        if (type == MODAL_TYPE.ONETIME)
        {
            modalScript.SetInAnimation();
            return wait;
        }

        //title、message入力
        modalScript.TitleText.text = title;
        modalScript.MessageText.text = message;

        //右ボタン処理
        modalScript.RightButton.onClick.RemoveAllListeners();
        // The right button is the confirming one (OK or Yes) and closes the dialog with
        // rightAction.
        modalScript.RightButton.onClick.AddListener(() =>
        {
            modalScript.SetOutAnimation(rightAction);
        });

        //左ボタン処理
        if (modalScript.Is2Button)
        {
            // Only two-button types wire the left button, which closes the dialog with leftAction,
            // the cancel or no choice.
            modalScript.LeftButton.onClick.RemoveAllListeners();
            modalScript.LeftButton.onClick.AddListener(() =>
            {
                modalScript.SetOutAnimation(leftAction);
            });
        }

        modalScript.SetInAnimation();

        return wait;
    }

    // シーンチェンジ
    public static void removeAllModal()
    {
        // RootからModalControllerを探し、破棄する
        ModalController[] modalList = SceneController.Instance.ModalTransform.GetComponentsInChildren<ModalController>();
        // Destroys each found dialog at once, skipping its close animation and never calling its
        // callback. GetComponentsInChildren without arguments skips inactive objects, so inactive
        // dialogs stay.
        foreach (ModalController modalController in modalList)
        {
            Destroy(modalController.gameObject);
        }
    }

    // モーダルボタンのアクション変更
    public static void SetButtonAction(GameObject modal, string buttonName, System.Action action = null)
    {
        // Objects without a ModalController are ignored.
        ModalController modalScript = modal.GetComponent<ModalController>();
        if (modalScript)
        {
            // The search covers the modal root and all its descendants in hierarchy order. The
            // first name that starts with buttonName wins, so "Right" matches "RightButton".
            RectTransform[] transes = modal.GetComponentsInChildren<RectTransform>();
            foreach (RectTransform trans in transes)
            {
                // 名前の前方一致でボタンを探す
                if (trans.name.StartsWith(buttonName))
                {
                    Button Btn = trans.GetComponent<Button>();
                    // Replaces every existing listener. The button still plays the close animation
                    // and then runs the new action, which may be null.
                    Btn.onClick.RemoveAllListeners();
                    Btn.onClick.AddListener(() =>
                    {
                        //コールバック処理
                        modalScript.SetOutAnimation(action);
                    });
                    break;
                }
            }
        }
    }

    // モーダル開く
    public static void SetOpen(GameObject modal)
    {
        // Replays the open animation, for example on a dialog made by ModalObjectLoad. Objects
        // without a ModalController are ignored.
        ModalController modalScript = modal.GetComponent<ModalController>();
        if (modalScript)
        {
            modalScript.SetInAnimation();
        }
    }
    // モーダル閉じる
    public static void SetClose(GameObject modal)
    {
        // Closes with no callback. A dialog that is already closing ignores this because of the
        // isOutAnimation guard.
        ModalController modalScript = modal.GetComponent<ModalController>();
        if (modalScript)
        {
            modalScript.SetOutAnimation();
        }
    }

    #region グループ化メソッド

    //ok
    public static GameObject ModalOk(string title, string message, System.Action okAction = null)
    {
        // Null okAction just closes the dialog. The returned object lets the caller use
        // SetButtonAction or SetClose on it later.
        GameObject inst = _instance.addModal(MODAL_TYPE.OK, title, message, okAction, null);
        return inst;
    }
    //ok cancel
    public static GameObject ModalOkCancel(string title, string message, System.Action okAction = null, System.Action cancelAction = null)
    {
        return _instance.addModal(MODAL_TYPE.OK_CANCEL, title, message, okAction, cancelAction);
    }
    //yes no
    public static GameObject ModalYesNo(string title, string message, System.Action yesAction = null, System.Action noAction = null)
    {
        return _instance.addModal(MODAL_TYPE.YES_NO, title, message, yesAction, noAction);
    }
    //onetime
    public static GameObject ModalOneTime()
    {
        return _instance.addModal(MODAL_TYPE.ONETIME, null, null, null, null);
    }
    /// <summary>
    /// Label text that Initialize writes into the button labels for each dialog type.
    /// </summary>
    public static string MODAL_STRING_OK
    {
        get
        {
            return "OK";
        }
    }
    public static string MODAL_STRING_YES
    {
        get
        {
            return "はい";
        }
    }
    public static string MODAL_STRING_NO
    {
        get
        {
            return "いいえ";
        }
    }
    public static string MODAL_STRING_CANCEL
    {
        get
        {
            return "キャンセル";
        }
    }

    // 独自モーダル生成
    public static GameObject ModalObject(GameObject original, string bgImageName, string windowImageName, string closeButtonName = null, System.Action closeAction = null)
    {
        // Opens a caller-supplied prefab with the animation. closeButtonName may be null when the
        // dialog has no close button, leaving the background as the only click-to-close area.
        return _instance.addOriginalModal(original, bgImageName, windowImageName, closeButtonName, closeAction, false);
    }

    // ロード専用独自モーダル生成
    public static GameObject ModalObjectLoad(GameObject original, string bgImageName, string windowImageName, string closeButtonName = null, System.Action closeAction = null)
    {
        // Same as ModalObject but leaves the dialog hidden until SetOpen is called.
        return _instance.addOriginalModal(original, bgImageName, windowImageName, closeButtonName, closeAction, true);
    }

    #endregion

    // インジケータ表示
    public static void Indicator(bool isView)
    {
        // The first call caches EventSystem.current, so later calls keep toggling that same
        // EventSystem.
        if (_instance.es == null)
        {
            Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Small);
            _instance.es = EventSystem.current;
        }

        // Turning the EventSystem off blocks all UI input while the indicator is shown.
        // Indicator(false) turns it back on.
        if (isView)
        {
            _instance.StartCoroutine(_instance.StartIndicator());
            _instance.es.enabled = false;
        }
        else
        {
            _instance.es.enabled = true;
        }
    }

    private IEnumerator StartIndicator()
    {
        yield return new WaitForSeconds(0);
    }

    /// <summary>
    /// Holds the references that Initialize finds and runs the tweens. It lives and dies with its
    /// dialog GameObject.
    /// </summary>
    private class ModalController : MonoBehaviour
    {

        //========================================
        // 描画値
        //========================================

        //表示タイプ
        private MODAL_TYPE type;

        public MODAL_TYPE Type
        {
            get { return type; }
        }

        //2ボタンフラグ
        private bool is2Button;

        public bool Is2Button
        {
            get { return is2Button; }
        }

        //base
        private RectTransform baseTransform;
        private CanvasGroup baseGroup;

        /// <summary>
        /// bgColor keeps the background image's original color. Both animations fade its alpha
        /// between 0 and that original alpha.
        /// </summary>
        private Image bgImaeg;
        private Color bgColor;

        /// <summary>
        /// One duration shared by every tween in both directions, so each open or close takes 0.2
        /// seconds.
        /// </summary>
        private float fadeTime = 0.2f;

        /// <summary>
        /// Set once a close starts and never cleared. The object is destroyed when the close ends.
        /// </summary>
        private bool isOutAnimation = false;

        //---------------------------------------
        //title&message
        //---------------------------------------
        private Text titleText;

        public Text TitleText
        {
            get { return titleText; }
        }

        private Text messageText;

        public Text MessageText
        {
            get { return messageText; }
        }

        //---------------------------------------
        //ボタン
        //---------------------------------------
        //背景ボタン
        private Button bgButton;

        public Button BGButton
        {
            get { return bgButton; }
        }

        //右ボタン
        private Button rightButton;

        public Button RightButton
        {
            get { return rightButton; }
        }

        private Text rightButtonText;

        public Text RightButtonText
        {
            get { return rightButtonText; }
        }

        //左ボタン
        private Button leftButton;

        public Button LeftButton
        {
            get { return leftButton; }
        }

        private Text leftButtonText;

        public Text LeftButtonText
        {
            get { return leftButtonText; }
        }

        //========================================
        // イニシャライズ
        //========================================

        public void Initialize(MODAL_TYPE type, string bgImageName = null, string windowImageName = null, string closeButtonName = null)
        {

            //タイプを記憶
            this.type = type;

            //子供探索
            var childlen = GetComponentsInChildren<RectTransform>();

            //ウィンドウの探索

            //独自生成
            if (type == MODAL_TYPE.ORIGINAL)
            {
                // The if/else-if order means a child matching windowImageName is never also taken
                // as the background or close button. When several children match one name, the
                // last one in hierarchy order wins.
                foreach (RectTransform child in childlen)
                {

                    //本体
                    if (child.name.StartsWith(windowImageName))
                    {
                        //画像を記憶
                        baseTransform = child;

                        //コンポーネント取得
                        baseGroup = baseTransform.gameObject.GetComponent<CanvasGroup>();
                        //nullの時のみコンポーネント追加
                        if (baseGroup == null)
                        {
                            baseGroup = baseTransform.gameObject.AddComponent<CanvasGroup>();
                        }
                    }

                    //背景画像
                    else if (child.name.StartsWith(bgImageName))
                    {
                        bgImaeg = child.GetComponent<Image>();
                        bgButton = child.GetComponent<Button>();
                    }

                    //閉じるボタン
                    else if (closeButtonName != null && child.name.StartsWith(closeButtonName))
                    {
                        //右ボタン設定
                        rightButton = child.GetComponent<Button>();
                        // The close button's label is taken from its first child only when it has
                        // children.
                        if (child.childCount > 0)
                        {
                            var c = child.GetChild(0);
                            rightButtonText = c.GetComponent<Text>();
                        }
                    }
                }
            }
            //独自生成以外
            else
            {
                // Matching is by prefix. For example, "TitleText" is taken as the title and
                // "LeftButton" as the left button.
                foreach (RectTransform child in childlen)
                {
                    //画像
                    if (child.name.StartsWith(windowImageName))
                    {
                        //画像を記憶
                        baseTransform = child;

                        //コンポーネント取得
                        baseGroup = baseTransform.gameObject.GetComponent<CanvasGroup>();
                        //nullの時のみコンポーネント追加
                        if (baseGroup == null)
                        {
                            baseGroup = baseTransform.gameObject.AddComponent<CanvasGroup>();
                        }
                    }

                    //背景画像
                    else if (child.name.StartsWith(bgImageName))
                    {
                        bgImaeg = child.GetComponent<Image>();
                        bgButton = child.GetComponent<Button>();
                    }

                    //title
                    else if (child.name.StartsWith("Title"))
                    {
                        titleText = child.GetComponent<Text>();
                    }

                    //message
                    else if (child.name.StartsWith("Message"))
                    {
                        messageText = child.GetComponent<Text>();
                    }

                    //右ボタン
                    else if (child.name.StartsWith("Right"))
                    {
                        rightButton = child.GetComponent<Button>();
                        var c = child.GetChild(0);
                        if (c)
                        {
                            rightButtonText = c.GetComponent<Text>();
                        }
                    }

                    //左ボタン
                    else if (child.name.StartsWith("Left"))
                    {
                        leftButton = child.GetComponent<Button>();
                        var c = child.GetChild(0);
                        if (c)
                        {
                            leftButtonText = c.GetComponent<Text>();
                        }
                    }
                }
            }

            // The original background color is captured before any fade changes it, so
            // SetInAnimation can restore it.
            bgColor = bgImaeg.color;

            //2ボタン処理
            switch (type)
            {
                // Two-button types write their labels. OK_CANCEL puts "OK" on the right and
                // "キャンセル" on the left, and YES_NO puts "はい" and "いいえ". ONETIME and ORIGINAL keep
                // the prefab's labels.
                case MODAL_TYPE.OK_CANCEL:
                    is2Button = true;
                    rightButtonText.text = MODAL_STRING_OK;
                    leftButtonText.text = MODAL_STRING_CANCEL;
                    break;
                case MODAL_TYPE.YES_NO:
                    is2Button = true;
                    rightButtonText.text = MODAL_STRING_YES;
                    leftButtonText.text = MODAL_STRING_NO;
                    break;

                case MODAL_TYPE.ONETIME:
                case MODAL_TYPE.ORIGINAL:
                    is2Button = false;
                    break;

                case MODAL_TYPE.OK:
                default:
                    is2Button = false;
                    rightButtonText.text = MODAL_STRING_OK;
                    break;
            }
        }

        //　画面追加のロード時初期化
        public void SetLoad()
        {
            // Hides the background and window instantly, with no sound and no scale change.
            bgImaeg.color = new Color(bgColor.r, bgColor.g, bgColor.b, 0);
            baseGroup.alpha = 0;
        }

        //　画面表示時のアニメーション
        public void SetInAnimation()
        {
            // Plays the open sound, then resets the dialog to a transparent background, zero
            // window alpha and half scale before tweening back.
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE_MODAL_OPEN);

            bgImaeg.color = new Color(bgColor.r, bgColor.g, bgColor.b, 0);
            baseGroup.alpha = 0;
            baseTransform.localScale = new Vector3(.5f, .5f, .5f);

            //　暗くする
            GoTween tweenBg = new GoTween(bgImaeg, fadeTime, new GoTweenConfig().colorProp("color", bgColor));

            //　画面に出す
            GoTween tweenGroup = new GoTween(baseGroup, fadeTime, new GoTweenConfig().floatProp("alpha", 1));

            //　画面縮小から通常にする
            GoTween tweenScale = new GoTween(baseTransform, fadeTime, new GoTweenConfig().scale(1).setEaseType(GoEaseType.QuadOut));

            // 全てのトゥイーンを放り込む
            GoTweenFlow flow = new GoTweenFlow();
            // All three tweens start at time 0 and run in parallel. The background returns to
            // bgColor, alpha goes to 1, and scale goes from 0.5 to 1 with QuadOut easing, all
            // within fadeTime.
            flow.insert(0, tweenBg).insert(0, tweenGroup).insert(0, tweenScale);

            // 再生
            flow.autoRemoveOnComplete = true;
            flow.play();
        }

        //　画面消去のアニメーション
        public void SetOutAnimation(System.Action completeAction = null)
        {
            // ガード処理
            if (isOutAnimation) return;
            // Set before the tweens start, so a second click during the 0.2-second fade returns
            // early. Without it the callback could run twice and Destroy could be called twice.
            isOutAnimation = true;

            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SE_MODAL_CLOSE);

            //　明るくする
            GoTween tweenBg = new GoTween(bgImaeg, fadeTime, new GoTweenConfig().colorProp("color", new Color(bgColor.r, bgColor.g, bgColor.b, 0)));

            //　画面を消す
            GoTween tweenGroup = new GoTween(baseGroup, fadeTime, new GoTweenConfig().floatProp("alpha", 0));

            //　画面を小さくしてく
            GoTween tweenScale = new GoTween(baseTransform, fadeTime, new GoTweenConfig().scale(.5f).setEaseType(GoEaseType.QuadOut));

            // 全てのトゥイーンを放り込む
            GoTweenFlow flow = new GoTweenFlow();
            flow.insert(0, tweenBg).insert(0, tweenGroup).insert(0, tweenScale);

            // 再生
            flow.autoRemoveOnComplete = true;
            // The callback runs before Destroy, so it can still reach the dialog's components
            // during this frame. Destroy then removes the whole dialog object.
            flow.setOnCompleteHandler((_tween) =>
            {
                //消えた後の処理
                if (completeAction != null) completeAction();
                Destroy(gameObject);
            });
            flow.play();
        }
    }
}
