/*
 * Drives a bottom navigation bar of six buttons, each bound by its list index to a ButtonType
 * value and to a scene. Init must run first: it wires the click handlers, builds the per-button
 * special-action lists, sets the highlighted sprite for the current screen, refreshes the menu
 * gift badge and shows the bar. Screens can then register an extra action for one button or for
 * all of them, and that action either replaces the normal transition or runs just before it. A
 * press is ignored while the stop flag is set. Otherwise it plays a sound, then either sends the
 * player to the title when a re-login is pending, or clears scene history and loads the mapped
 * scene.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>クラス：フッター(バージョン2)</summary>
public class FooterVer2 : SingletonMonoBehaviour<FooterVer2>
{
    /// <summary>インスペクター用：フッター用のボタン</summary>
    [SerializeField] private List<Button> footerButton;
    /// <summary>インスペクター用：フッター用のエフェクトボタン</summary>
    [SerializeField] private List<GameObject> footerEffectButton;
    /// <summary>インスペクター用：フッター用の通常画像リスト</summary>
    [SerializeField] List<Sprite> footerNormalSprite;
    /// <summary>インスペクター用：フッター用のハイライト表示用の画像リスト</summary>
    [SerializeField] List<Sprite> footerHighlightedSprite;
    /// <summary>インスペクター用：フッターのタイトルテキスト情報</summary>
    [SerializeField] List<Text> footerTitleText;
    /// <summary>クラス：フッターボタン停止</summary>
    private bool _flagFooterButtonStop = false;
    /// <summary>フッターボタン停止セット用プロパティー</summary>
    public bool flagFooterButtonStop { set { _flagFooterButtonStop = value; } }
    /// <summary>インスペクター用：メニュー用のアラートアイコン</summary>
    [SerializeField]
    Image imgMenuAlertIcon;
    /// <summary>インスペクター用：アイコンのNoticeNUmber用</summary>
    [SerializeField]
    NumberUI numberUi;
    /// <summary>インスペクター用：フッターのルートオブジェクト</summary>
    [SerializeField] private GameObject footerRootObject;

    /// <summary>追加独自処理</summary>
    private List<Action> specialProcess;
    /// <summary>追加独自処理フラグ</summary>
    private List<SpecialProcessType> specialProcessType;

    /// <summary>ボタンタイプ</summary>
    public enum ButtonType
    {
        /// <summary>
        /// None (-1) matches no list index, so passing it to Init highlights no button. Quest
        /// through Menu are 0–5 and index footerButton, the sprite, effect and title lists, and
        /// sceneList in ButtonAction.
        /// </summary>
        None = -1,
        Quest,
        Main,
        Gacha,
        Synthesis,
        Arcade,
        Menu,
        /// <summary>
        /// EnumEnd equals the button count (6) and sizes the special-process lists.
        /// </summary>
        EnumEnd,
    }

    /// <summary>
    /// Chooses whether a registered action replaces the normal scene change (SpecialOnly) or runs
    /// just before it (SpecialAfterNormal). ButtonAction treats any value other than
    /// SpecialAfterNormal, None included, like SpecialOnly.
    /// </summary>
    public enum SpecialProcessType
    {
        None = -1,
        /// <summary>特別処理のみ実施</summary>
        SpecialOnly,
        /// <summary>特別処理後に通常処理実施</summary>
        SpecialAfterNormal,
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="someButtonType">ハイライト表示したいフッター</param>
    public void Init(ButtonType someButtonType)
    {
        //ボタンにアクションを登録
        InitButtonAction();
        //追加独自処理をリストへ登録
        InitSpecialProcess();
        //ボタンの画像処理
        InitButtonSprite(someButtonType);
        //メニューボタンのアラートアイコン初期化
        InitMenuButtonAlertIcon();
        //フッターのルートオブジェクトを有効化
        SettingFooterActive(true);
    }

    /// <summary>
    /// ボタンアクション初期化
    /// </summary>
    private void InitButtonAction()
    {
        //ボタン配列への登録を行う
        footerButton[(int)ButtonType.Quest].onClick.RemoveAllListeners();
        // Each button first drops its old listeners, so repeated Init calls leave one handler,
        // which passes that button's type to ButtonAction.
        footerButton[(int)ButtonType.Quest].onClick.AddListener(() =>
        {
            ButtonAction(ButtonType.Quest);
        });
        footerButton[(int)ButtonType.Main].onClick.RemoveAllListeners();
        footerButton[(int)ButtonType.Main].onClick.AddListener(() =>
        {
            ButtonAction(ButtonType.Main);
        });
        footerButton[(int)ButtonType.Gacha].onClick.RemoveAllListeners();
        footerButton[(int)ButtonType.Gacha].onClick.AddListener(() =>
        {
            ButtonAction(ButtonType.Gacha);
        });
        footerButton[(int)ButtonType.Synthesis].onClick.RemoveAllListeners();
        footerButton[(int)ButtonType.Synthesis].onClick.AddListener(() =>
        {
            ButtonAction(ButtonType.Synthesis);
        });
        footerButton[(int)ButtonType.Arcade].onClick.RemoveAllListeners();
        footerButton[(int)ButtonType.Arcade].onClick.AddListener(() =>
        {
            ButtonAction(ButtonType.Arcade);
        });
        footerButton[(int)ButtonType.Menu].onClick.RemoveAllListeners();
        footerButton[(int)ButtonType.Menu].onClick.AddListener(() =>
        {
            ButtonAction(ButtonType.Menu);
        });
    }

    /// <summary>
    /// 特別処理アクションの初期化
    /// </summary>
    private void InitSpecialProcess()
    {
        // Fresh lists replace any earlier registrations. ButtonAction and SettingSpecialProcess
        // index these lists, so this method must have run before either is used.
        specialProcess = new List<Action>();
        specialProcessType = new List<SpecialProcessType>();

        // One slot per button, each holding a null action with SpecialAfterNormal, so a press
        // takes only the normal path.
        for (int i = 0; i < (int)ButtonType.EnumEnd; i++)
        {
            specialProcess.Add(null);
            specialProcessType.Add(SpecialProcessType.SpecialAfterNormal);
        }
    }

    /// <summary>
    /// ボタンの画像初期化
    /// </summary>
    /// <param name="someButtonType"></param>
    private void InitButtonSprite(ButtonType someButtonType)
    {
        // i tracks the position in footerButton so it can be compared with the requested type. For
        // None (-1) it never matches, and every button gets its normal sprite.
        int i = 0;
        int nowButtonType = (int)someButtonType;

        foreach (Button obj in footerButton)
        {
            if (i == nowButtonType)
            {
                // The selected button takes its highlighted sprite and shows its overlay effect
                // object.
                obj.image.sprite = footerHighlightedSprite[nowButtonType];
                //上に乗る飾り用のオブジェクト
                footerEffectButton[nowButtonType].SetActive(true);
            }
            else
            {
                // Every other button takes the normal sprite at the same index and hides its
                // overlay, so footerNormalSprite and footerEffectButton need at least as many
                // entries as footerButton.
                obj.image.sprite = footerNormalSprite[i];
                //上に乗る飾り用のオブジェクト
                footerEffectButton[i].SetActive(false);
            }
            i++;
        }
    }

    /// <summary>
    /// それぞれのボタンタブの初期化
    /// </summary>
    public void InitMenuButtonAlertIcon()
    {
        //メニュー用の情報更新
        imgMenuAlertIcon.gameObject.SetActive(SingletonMonoBehaviour<UserData>.Instance.Nodehead.gift_num != 0 ? true : false);
        // The badge icon shows only when gift_num is nonzero, but the number is written in every
        // case; for example, 3 gifts shows the icon with 3.
        numberUi.Number = SingletonMonoBehaviour<UserData>.Instance.Nodehead.gift_num;
    }

    /// <summary>
    /// 追加処理登録
    /// </summary>
    /// <param name="someButtonType"></param>
    /// <param name="someAction"></param>
    public void SettingSpecialProcess(ButtonType someButtonType, Action someAction = null, SpecialProcessType someSpecialProcessType = SpecialProcessType.SpecialAfterNormal)
    {
        // Clearing first means a call with a null action resets this button to the default
        // normal-only behaviour.
        specialProcess[(int)someButtonType] = null;
        specialProcessType[(int)someButtonType] = SpecialProcessType.SpecialAfterNormal;
        
        if (someAction != null)
        {
            // Example: SettingSpecialProcess(ButtonType.Gacha, act,
            // SpecialProcessType.SpecialOnly) stores act at index 2, so a Gacha press runs act and
            // no scene change follows.
            specialProcess[(int)someButtonType] = someAction;
            specialProcessType[(int)someButtonType] = someSpecialProcessType;
        }
    }

    /// <summary>
    /// 追加処理登録（全フッター実行の場合）
    /// </summary>
    /// <param name="someAction"></param>
    public void SettingSpecialProcessAll(Action someAction = null, SpecialProcessType someSpecialProcessType = SpecialProcessType.SpecialAfterNormal)
    {
        // Rebuilding the lists wipes earlier per-button registrations. With a null action, every
        // button is left at the default.
        InitSpecialProcess();

        if (someAction == null)
        {
            return;
        }

        // The same action and type go into all six slots.
        for (int i = 0; i < (int)ButtonType.EnumEnd; i++)
        {
            specialProcess[i] = someAction;
            specialProcessType[i] = someSpecialProcessType;
        }
    }

    /// <summary>
    /// フッターの表示・非表示を設定する
    /// </summary>
    /// <param name="someActive"></param>
    public void SettingFooterActive(bool someActive)
    {
        // Shows or hides the whole footer through its root object.
        footerRootObject.SetActive(someActive);
    }

    /// <summary>
    /// フッターのタイトルを設定する
    /// </summary>
    /// <param name="someButtonType"></param>
    /// <param name="footterTitle"></param>
    public void SettingFooterTitleName(ButtonType someButtonType, string footterTitle, int? menuData = null)
    {
        // Sets the title text at the button's index. None, EnumEnd and any other value change
        // nothing.
        switch (someButtonType)
        {
            case ButtonType.Quest:
                footerTitleText[(int)ButtonType.Quest].SetText(footterTitle);
                break;
            case ButtonType.Main:
                footerTitleText[(int)ButtonType.Main].SetText(footterTitle);
                break;
            case ButtonType.Gacha:
                footerTitleText[(int)ButtonType.Gacha].SetText(footterTitle);
                break;
            case ButtonType.Synthesis:
                footerTitleText[(int)ButtonType.Synthesis].SetText(footterTitle);
                break;
            case ButtonType.Arcade:
                footerTitleText[(int)ButtonType.Arcade].SetText(footterTitle);
                break;
            case ButtonType.Menu:
                //メニューの時はダイレクト遷移が0の場合のみテキストを設定
                if (SingletonMonoBehaviour<UserData>.Instance.mMenuDirectTransition == 0)
                {
                    // The Menu title stays unchanged while mMenuDirectTransition is nonzero.
                    footerTitleText[(int)ButtonType.Menu].SetText(footterTitle);
                }
                break;
            case ButtonType.EnumEnd:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// ボタン処理
    /// </summary>
    /// <param name="someButtonType"></param>
    private void ButtonAction(ButtonType someButtonType)
    {
        //停止中は何もしない
        if (_flagFooterButtonStop == true)
        {
            // Returning before the sound call means a stopped footer plays no sound either.
            return;
        }

        //ボタンのSE
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("se118");

        //リスト生成
        List<SceneName> sceneList = new List<SceneName>()
        {
            SceneName.CHALLENGE,
            SceneName.MAINPAGE,
            SceneName.GACHA,
            SceneName.CARDMANEGEMENT,
            SceneName.ARCADE,
            SceneName.MENU
        };

        //特定ボタンの独自処理が無い場合
        if (specialProcess[(int)someButtonType] == null)
        {
            //ここで再ログインのチェック
            if (SingletonMonoBehaviour<PrideTor.NetworkManager>.Instance.flagRelogin == true)
            {
                // With no special action registered, a pending re-login blocks navigation: the
                // modal's OK sends the player to the title scene instead of the pressed button's
                // scene.
                ModalWindow.ModalOk("再ログイン", "再ログインしてください", () =>
                {
                    SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.TITLE, true, false);
                });
            }
            else
            {
                //クエストの場合は
                if (someButtonType == ButtonType.Quest)
                {
                    // Quest sets IsClear to -1 and clears mMenuDirectTransition. Gacha and Menu
                    // clear only the transition value, and Main, Synthesis and Arcade leave both
                    // as they are.
                    SingletonMonoBehaviour<UserData>.Instance.IsClear = -1;
                    SingletonMonoBehaviour<UserData>.Instance.mMenuDirectTransition = 0;
                }
                //ガチャ
                else if (someButtonType == ButtonType.Gacha)
                {
                    SingletonMonoBehaviour<UserData>.Instance.mMenuDirectTransition = 0;
                }
                //メニュー
                else if (someButtonType == ButtonType.Menu)
                {
                    SingletonMonoBehaviour<UserData>.Instance.mMenuDirectTransition = 0;
                }

                // History is cleared before moving, so the footer scene starts a new history. The
                // scene is taken from sceneList by the button's index; for example, Synthesis (3)
                // loads CARDMANEGEMENT.
                SingletonMonoBehaviour<SceneController>.Instance.ClearSceneHistory();
                //通常処理
                SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(sceneList[(int)someButtonType], true, true);
            }
        }
        //特別実行の場合は通常処理をとばす
        else if (specialProcessType[(int)someButtonType] != SpecialProcessType.SpecialAfterNormal)
        {
            // A registered action whose type is not SpecialAfterNormal runs alone, with no
            // re-login check or scene change after it.
            specialProcess[(int)someButtonType]();
        }
        //特別実行時は通常実行あり
        else if (specialProcessType[(int)someButtonType] == SpecialProcessType.SpecialAfterNormal)
        {
            // The action runs first, so anything it changes, such as the re-login flag or UserData
            // values, is seen by the normal steps that follow; those steps repeat the no-action
            // path.
            specialProcess[(int)someButtonType]();

            //ここで再ログインのチェック
            if (SingletonMonoBehaviour<PrideTor.NetworkManager>.Instance.flagRelogin == true)
            {
                ModalWindow.ModalOk("再ログイン", "再ログインしてください", () =>
                {
                    SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.TITLE, true, false);
                });
            }
            else
            {
                //クエストの場合は
                if (someButtonType == ButtonType.Quest)
                {
                    SingletonMonoBehaviour<UserData>.Instance.IsClear = -1;
                    SingletonMonoBehaviour<UserData>.Instance.mMenuDirectTransition = 0;
                }
                //ガチャ
                else if (someButtonType == ButtonType.Gacha)
                {
                    SingletonMonoBehaviour<UserData>.Instance.mMenuDirectTransition = 0;
                }
                //メニュー
                else if (someButtonType == ButtonType.Menu)
                {
                    SingletonMonoBehaviour<UserData>.Instance.mMenuDirectTransition = 0;
                }

                SingletonMonoBehaviour<SceneController>.Instance.ClearSceneHistory();
                //通常処理
                SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(sceneList[(int)someButtonType], true, true);
            }
        }
    }
}
