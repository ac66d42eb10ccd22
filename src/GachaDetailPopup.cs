/*
 * Shows a card's details in a popup: its image with a tap-to-zoom view, name, job, rarity stars
 * and illustrator, plus a panel that switches between a skill view and a story text. Setting must
 * be called with the card and a close callback; it fills the texts, rebuilds the skill objects
 * from scratch and rewires the buttons. In the skill view, one skill object at a time rests at y
 * 0. Dragging it vertically past a margin slides it out and brings in the next or previous skill
 * from the opposite edge, wrapping around the list. Lighting images act as page dots, one per
 * skill, with the current one lit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>クラス：ガチャのカード詳細ポップアップ</summary>
public class GachaDetailPopup : PopupBase
{
    /// <summary>ボタンタイプ</summary>
    private enum ButtonType
    {
        None = -1,
        Close,
        Card,
        LockTypeChange,
        ViewModeChange,
        OpenSell,
        OpenLevelup,
        OpenCraft,
    }

    /// <summary>インスペクター用：閉じるボタン情報</summary>
    [SerializeField] public Button btnClose;
    /// <summary>インスペクター用：カード情報</summary>
    [SerializeField] public Button btnCard;
    /// <summary>インスペクター用：カードの画像</summary>
    [SerializeField] public CardImageUI cardImageUi;
    /// <summary>インスペクター用：カードの名前欄</summary>
    [SerializeField] public Text txtCardName;
    /// <summary>インスペクター用：職種欄</summary>
    [SerializeField] public Text txtJobType;
    /// <summary>インスペクター用：レアリティ欄</summary>
    [SerializeField] public Text txtRarity;
    /// <summary>インスペクター用：イラストレーターの名前欄</summary>
    [SerializeField] public Text txtIllust;
    /// <summary>インスペクター用：スキルビューボタン</summary>
    [SerializeField] public Button btnSkillView;
    /// <summary>インスペクター用：スキルビューフォント画像</summary>
    [SerializeField] public Image imgSkillView;
    /// <summary>インスペクター用：ストーリービューボタン</summary>
    [SerializeField] public Button btnStoryView;
    /// <summary>インスペクター用：ストーリービューフォント画像</summary>
    [SerializeField] public Image imgStoryView;
    /// <summary>インスペクター用：スキルデータ用のプレハブ</summary>
    [SerializeField] public GameObject prefabSkillData;
    /// <summary>インスペクター用：スキルデータのルートオブジェクト</summary>
    [SerializeField] public GameObject objSkillDataParent;
    /// <summary>インスペクター用：ストーリー(ゲストメッセージ)データのルートオブジェクト</summary>
    [SerializeField] public GameObject objHistoryDataParent;
    /// <summary>インスペクター用：ライティング位置のルートオブジェクト</summary>
    [SerializeField] public GameObject objLightingParent;
    /// <summary>インスペクター用：ライティング用OFF画像リスト</summary>
    [SerializeField] public List<Image> imgLightingOffList;
    /// <summary>インスペクター用：ライティング用ON画像リスト</summary>
    [SerializeField] public List<Image> imgLightingOnList;
    /// <summary>インスペクター用：ストーリー(ゲストメッセージ)の欄の見出し欄</summary>
    [SerializeField] public Text txtHistoryTitle;
    /// <summary>インスペクター用：ストーリー(ゲストメッセージ)の欄</summary>
    [SerializeField] public Text txtHistoryMain;
    /// <summary>インスペクター用：カード拡大用のルートオブジェクト</summary>
    [SerializeField] public GameObject zoomCardParent;
    /// <summary>インスペクター用：カード拡大ボタン</summary>
    [SerializeField] public Button btnZoomCard;

    /// <summary>クラス：カードのステータス</summary>
    public CardStatus cardStatus = new CardStatus();

    /// <summary>フラグ：スキルかストーリーモードか（スキル：TRUE、ストーリー：FALSE）</summary>
    public bool flagSkillOrHistory;
    /// <summary>インスペクター用：フリック動き時間</summary>
    [SerializeField] private float paramFlickAnimationTime;
    /// <summary>インスペクター用：フリック動きタイプ</summary>
    [SerializeField] private GoEaseType paramFlickAnimationType;
    /// <summary>インスペクター用：フリック動きマージン</summary>
    [SerializeField, Range(1, 200)] private int paramFlickMargin;
    /// <summary>インスペクター用：フリック感度</summary>
    [SerializeField, Range(0.1f, 200f)] private float paramDragSensitivity;

    /// <summary>カメラ</summary>
    public Camera uiCamera;
    /// <summary>タッチ時の座標</summary>
    private Vector3 nowTouchPos = new Vector3();
    /// <summary>フラグ：フリック動きをしたか</summary>
    private bool flagFlick;
    /// <summary>フラグ：スキルデータ移動アニメーションの処理</summary>
    private bool flagSkillDataObjectAnimation;
    /// <summary>現在選択しているスキル番号</summary>
    private int nowSkillNumber;
    /// <summary>最大であるスキルの数</summary>
    private int maxSkillNumber;
    /// <summary>計算用スキルデータの初期座標</summary>
    private const float skillDataPosDefault = 0;
    /// <summary>計算用スキルデータの最下部座標</summary>
    private const float skillDataPosBottom = -500;
    /// <summary>計算用スキルデータの最上部座標</summary>
    private const float skillDataPosTop = 500;
    /// <summary>リスト：スキルデータオブジェクト</summary>
    private List<GameObject> skillDataObjectList = new List<GameObject>();

    /// <summary>
    /// セッティング
    /// </summary>
    public void Setting(CardStatus someCardStatus, Action someCloseEvent)
    {
        //パラメータの設定
        cardStatus = someCardStatus;

        //セッティング一覧
        ParameterSetting();
        // Skill view is requested first; ViewModeSetting skips the work when the flag already
        // holds that value.
        ViewModeSetting(true);
        // Old skill objects are destroyed before SkillDataSetting creates the first one for this
        // card, so index 0 of skillDataObjectList is this card's first skill.
        DeleteAllSkillDataObject();
        SkillDataSetting();
        HistoryDataSetting();

        //ボタンの再セッティング
        ResetButtonEvent();

        //ボタンの処理
        btnClose.onClick.AddListener(() =>
        {
            // Runs the caller's close callback. ResetButtonEvent cleared all five buttons first,
            // so a reused popup keeps only the handlers from the latest Setting call.
            someCloseEvent();
        });
        btnCard.onClick.AddListener(() =>
        {
            // Tapping the card opens the enlarged view, and tapping the enlarged image closes it
            // again.
            zoomCardParent.SetActive(true);
        });
        btnZoomCard.onClick.AddListener(() =>
        {
            zoomCardParent.SetActive(false);
        });
        btnSkillView.onClick.AddListener(() =>
        {
            ViewModeSetting(true);
        });
        btnStoryView.onClick.AddListener(() =>
        {
            ViewModeSetting(false);
        });
    }

    /// <summary>
    /// パラメータの設定
    /// </summary>
    private void ParameterSetting()
    {
        // The full card sprite is loaded from the "card" asset bundle by mainImageName and is
        // shown on the zoom button, while the small image is set through cardImageUi.
        var r = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("card", cardStatus.mainImageName);
        cardImageUi.SetStatus(cardStatus, CARD_IMAGE_TYPE.DEFAULT);
        btnZoomCard.GetComponent<Image>().sprite = r;
        // The zoom view starts hidden on each Setting call.
        zoomCardParent.SetActive(false);
        txtCardName.SetText(cardStatus.name);
        txtJobType.SetText(cardStatus.jobType.ToString());
        // rare values 1, 2 and 3 give two, three and four stars; any other value gives five, all
        // inside the same colour tag.
        txtRarity.SetText(cardStatus.rare == 1 ? "<color=#fff352>★★</color>" : cardStatus.rare == 2 ? "<color=#fff352>★★★</color>" : cardStatus.rare == 3 ? "<color=#fff352>★★★★</color>" : "<color=#fff352>★★★★★</color>");
        txtIllust.SetText(cardStatus.illust);
    }

    /// <summary>
    /// カード情報欄の表示モードセッティング
    /// </summary>
    /// <param name="someViewMode">スキルモード（TRUE）、ストーリーモード（FALSE）</param>
    public void ViewModeSetting(bool someViewMode)
    {
        //同じ場合はセッティングを行わない
        if (flagSkillOrHistory == someViewMode)
        {
            // When the same mode is requested, nothing changes.
            return;
        }

        //フラグの更新
        flagSkillOrHistory = someViewMode;

        //スキルモード
        if (flagSkillOrHistory == true)
        {
            // Skill mode shows the skill list, the lighting dots and the skill label image, and
            // hides the story panel and its label. Story mode below is the exact inverse.
            objSkillDataParent.SetActive(true);
            objHistoryDataParent.SetActive(false);
            objLightingParent.SetActive(true);
            imgSkillView.gameObject.SetActive(true);
            imgStoryView.gameObject.SetActive(false);
        }
        //ストーリーモード（ゲストメッセージ）
        else
        {
            objSkillDataParent.SetActive(false);
            objHistoryDataParent.SetActive(true);
            objLightingParent.SetActive(false);
            imgSkillView.gameObject.SetActive(false);
            imgStoryView.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// スキルデータ欄のセッティング
    /// </summary>
    private void SkillDataSetting()
    {
        //スキル番号を設定
        SetSkillNumber();
        //スキルの最大数情報からライティングを表示
        SetSkillLighting();

        //スキル情報がある場合はスキルデータオブジェクトを生成
        if (cardStatus.skillList.Count != 0)
        {
            // With no skills, no object is created, so the drag handlers, which index
            // skillDataObjectList[0], are never attached.
            CreateSkillDataObject();
        }
    }

    /// <summary>
    /// ストーリー(ゲストメッセージ)データ欄のセッティング
    /// </summary>
    private void HistoryDataSetting()
    {
        txtHistoryTitle.SetText("ストーリー");
        // The story body text comes from cardStatus.sum, under a fixed heading.
        txtHistoryMain.SetText(cardStatus.sum);
    }

    /// <summary>
    /// ボタンのイベントリセット
    /// </summary>
    private void ResetButtonEvent()
    {
        // Clears the five buttons whose listeners Setting adds, so calling Setting again replaces
        // their handlers rather than stacking them.
        btnClose.onClick.RemoveAllListeners();
        btnCard.onClick.RemoveAllListeners();
        btnSkillView.onClick.RemoveAllListeners();
        btnStoryView.onClick.RemoveAllListeners();
        btnZoomCard.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// UnityEvent系（親オブジェクト：スキルデータ）
    /// </summary>
    private void UnityEventCardParentPressed()
    {
        // Records the pointer in world space as the drag origin and clears flagFlick, which
        // re-enables dragging after an earlier switch.
        nowTouchPos = uiCamera.ScreenToWorldPoint(Input.mousePosition);
        flagFlick = false;
    }

    /// <summary>
    /// UnityEvent系（親オブジェクト：スキルデータ）
    /// </summary>
    /// <param name="someCardObject"></param>
    private void UnityEventCardPressed(CardCollectionCard someCardObject)
    {
        nowTouchPos = uiCamera.ScreenToWorldPoint(Input.mousePosition);
        flagFlick = false;
    }

    /// <summary>
    /// UnityEvent系（ドラッグ中）
    /// </summary>
    private void UnityEventDrag()
    {
        // Ignored once a switch has fired during this touch, or while a slide tween is running.
        if (flagFlick == true || flagSkillDataObjectAnimation == true)
        {
            return;
        }

        //今のマウス情報
        var nowMousePos = uiCamera.ScreenToWorldPoint(Input.mousePosition);
        var pos1 = new Vector3(0, nowTouchPos.y, 0);
        var pos2 = new Vector3(0, nowMousePos.y, 0);

        // Both points share x and z, so the distance is the absolute y change. The sign is
        // restored below, giving current y minus previous y.
        float distance = Vector3.Distance(pos1, pos2);

        if (pos1.y > pos2.y)
        {
            distance = -distance;
        }
        // Moves the front object by that change times paramDragSensitivity. The origin is then
        // updated, so the next drag event adds only the new movement.
        skillDataObjectList[0].transform.localPosition += new Vector3(0, distance * paramDragSensitivity, 0);

        nowTouchPos = nowMousePos;

        // Example: with margin 50 and sensitivity 2, a 30-unit upward move shifts the object to
        // 60, which is above 50, so the next skill is requested. A drop below -50 requests the
        // previous one.
        if (skillDataObjectList[0].transform.localPosition.y < -paramFlickMargin)
        {
            SkillObjectUpdate(false);
        }
        else if (skillDataObjectList[0].transform.localPosition.y > paramFlickMargin)
        {
            SkillObjectUpdate(true);
        }
    }

    /// <summary>
    /// UnityEvent系（親オブジェクト：スキルデータ）
    /// </summary>
    private void UnityEventCardParentRelease()
    {
        if (flagFlick == true || flagSkillDataObjectAnimation == true)
        {
            return;
        }

        // On release without a switch, the front object tweens back to y 0.
        AnimationSkillDataObject(0, skillDataPosDefault);
    }

    /// <summary>
    /// UnityEvent系（親オブジェクト：スキルデータ）
    /// </summary>
    private void UnityEventCardRelease()
    {
        if (flagFlick == true || flagSkillDataObjectAnimation == true)
        {
            return;
        }

        AnimationSkillDataObject(0, skillDataPosDefault);
    }

    /// <summary>
    /// スキルデータオブジェクトのアップデート
    /// </summary>
    /// <param name="someFlg">上移動ならTRUE、下ならFALSE</param>
    /// <param name="someEndAction">終了時処理</param>
    private void SkillObjectUpdate(bool someFlg , Action someEndAction = null)
    {
        if (flagSkillDataObjectAnimation == true)
        {
            return;
        }
        // Both flags are set before any tween. The animation flag blocks drags, releases and
        // further updates until it is cleared, and flagFlick blocks drags and releases until the
        // next press.
        flagSkillDataObjectAnimation = true;
        flagFlick = true;

        // With zero or one skill there is nothing to switch to, so the object just returns to y 0,
        // and the end action runs when it arrives.
        if (cardStatus.skillList.Count <= 1)
        {
            AnimationSkillDataObject(0, skillDataPosDefault , () =>
            {
                flagSkillDataObjectAnimation = false;
                if (someEndAction != null)
                {
                    someEndAction();
                }
            });
            return;
        }

        // The outgoing object slides to +500 when moving up or -500 when moving down. When its
        // tween finishes, it is destroyed and removed from the front of the list, and the
        // animation flag is cleared.
        AnimationSkillDataObject(0, someFlg == true ? skillDataPosTop : skillDataPosBottom, () =>
        {
            Destroy(skillDataObjectList[0]);
            skillDataObjectList.RemoveAt(0);
            flagSkillDataObjectAnimation = false;
        });

        //番号の更新
        var oldNum = nowSkillNumber;
        nowSkillNumber = someFlg == true ? nowSkillNumber + 1 : nowSkillNumber - 1;

        // Wraps around: with 3 skills, moving up from 2 gives 0, and moving down from 0 gives 2.
        if (nowSkillNumber > maxSkillNumber - 1)
        {
            nowSkillNumber = 0;
        }

        if (nowSkillNumber < 0)
        {
            nowSkillNumber = maxSkillNumber - 1;
        }
        
        // The lit dot moves from the old index to the new one.
        SkillLightingUpdate(oldNum);
        // The incoming object starts at the edge opposite to where the old one leaves (-500 when
        // moving up) and is appended at index 1. It becomes index 0 once the old one is removed.
        CreateSkillDataObject(someFlg == true ? skillDataPosBottom : skillDataPosTop);
        // It slides to y 0 over the same duration, and only its completion runs the end action.
        AnimationSkillDataObject(1, skillDataPosDefault, () =>
        {
            if (someEndAction != null)
            {
                someEndAction();
            }
        });
    }

    /// <summary>
    /// スキルデータオブジェクトのアニメーション
    /// </summary>
    /// <param name="someIndex"></param>
    /// <param name="somePos"></param>
    /// <param name="someAction"></param>
    private void AnimationSkillDataObject(int someIndex, float somePos, Action someAction = null)
    {
        // Tweens the object at someIndex of skillDataObjectList to local (0, somePos, 0) with the
        // configured time and ease, then runs the optional callback.
        Go.to(skillDataObjectList[someIndex].transform, paramFlickAnimationTime, new GoTweenConfig().localPosition(new Vector3(0, somePos, 0)).setEaseType(paramFlickAnimationType).onComplete((next) =>
        {
            if (someAction != null)
            {
                someAction();
            }
        }));
    }

    /// <summary>
    /// スキルデータオブジェクトの生成
    /// </summary>
    /// <param name="someCreatePos"></param>
    private void CreateSkillDataObject(float someCreatePos = skillDataPosDefault)
    {
        //スキルデータオブジェクトの生成
        var obj = Instantiate(prefabSkillData);
        // Parenting with worldPositionStays false keeps the local position and scale set below
        // relative to the skill panel.
        obj.transform.SetParent(objSkillDataParent.transform, false);
        obj.transform.localPosition = new Vector3(0, someCreatePos, 0);
        obj.transform.localScale = new Vector3(1, 1, 1);
        var skillDataObject = obj.GetComponent<CardCollectionDetailPopupSkillDataObject>();
        // The texts come from the skill at nowSkillNumber, so the index must be updated before the
        // object is created.
        skillDataObject.txtSkillName.SetText(cardStatus.skillList[nowSkillNumber].name);
        skillDataObject.txtSkillData.SetText(cardStatus.skillList[nowSkillNumber].sum);
        //ボタンセッティング
        skillDataObject.eventDown.AddListener(() =>
        {
            // Down, up and drag events from every skill object feed the same handlers, which act
            // only on the front object.
            UnityEventCardParentPressed();
        });
        skillDataObject.eventUp.AddListener(() =>
        {
            UnityEventCardParentRelease();
        });
        skillDataObject.eventDrag.AddListener(() =>
        {
            UnityEventDrag();
        });
        //リストにオブジェクトを加える
        skillDataObjectList.Add(obj);
        // The object is added at the end of the list, then activated.
        obj.SetActive(true);
    }

    /// <summary>
    /// スキルデータオブジェクトの全削除
    /// </summary>
    private void DeleteAllSkillDataObject()
    {
        // Destroys every skill object and empties the list.
        foreach (var obj in skillDataObjectList)
        {
            Destroy(obj);
        }
        skillDataObjectList.Clear();
    }

    /// <summary>
    /// スキルの番号セット（初期化ありクリア）
    /// </summary>
    /// <param name="someSkillNum"></param>
    private void SetSkillNumber(int someSkillNum = 0)
    {
        nowSkillNumber = someSkillNum;
        // Resets to the given skill (0 by default) and caches the skill count used for wrapping
        // and for the dots.
        maxSkillNumber = cardStatus.skillList.Count;
    }

    /// <summary>
    /// スキルライティングセット（初期化あり）
    /// </summary>
    private void SetSkillLighting()
    {
        //初期化 
        for (int i = 0; i < imgLightingOffList.Count; i++)
        {
            //スキルの個数以下の場合はON
            if (i < maxSkillNumber)
            {
                // Example: 3 skills and 5 dot slots show off images in slots 0–2 and hide slots
                // 3–4. Every on image is hidden before the current one is lit, so
                // imgLightingOnList must be at least as long as imgLightingOffList.
                imgLightingOffList[i].gameObject.SetActive(true);
            }
            //それ以外はOFF
            else
            {
                imgLightingOffList[i].gameObject.SetActive(false);
            }
            imgLightingOnList[i].gameObject.SetActive(false);
        }
        //現在の番号のライティングをON
        imgLightingOnList[nowSkillNumber].gameObject.SetActive(true);
    }

    /// <summary>
    /// スキルライティングアップデート
    /// </summary>
    /// <param name="someOldSkillNumber"></param>
    private void SkillLightingUpdate(int someOldSkillNumber)
    {
        //前回の情報を消す
        imgLightingOnList[someOldSkillNumber].gameObject.SetActive(false);
        //新規の情報を追加
        imgLightingOnList[nowSkillNumber].gameObject.SetActive(true);
    }
}
