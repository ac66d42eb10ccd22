/*
 * Shows a scrolling list of replays, one prefab row each, in one of two modes held in viewType,
 * which the caller sets before ViewSetting. Init binds the close button and the two mode buttons.
 * ViewSetting then updates the mode buttons, clears the old rows through DeleteObject, and builds
 * one row per entry. Each row gets callbacks that select the replay by index and open either
 * player's profile by user code. With viewType true the rows show VS and a view count; otherwise
 * they show a winner mark and both groups' remaining HP.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;

public class ArcadeVer2ReplaySelectPopup : PopupBase
{
    public List<GameObject> scrollItemList = new List<GameObject>();
    
	public Text txtTitle;
	public GameObject prefabScrollItem;
	public GameObject scrollContent;
	public Button btnClose;
    public Button btnMyself;
    public Image imgMyself;
    public Button btnTopPlayer;
    public Image imgTopPlayer;

    public bool viewType;

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(System.Action someCloseBtnEvent, System.Action someMyselfBtnEvent, System.Action someTopPlayerBtnEvent)
    {
        btnClose.onClick.RemoveAllListeners();
        btnClose.onClick.AddListener(() =>
        {
            someCloseBtnEvent();
        });

        btnMyself.onClick.RemoveAllListeners();
        btnMyself.onClick.AddListener(() =>
        {
            someMyselfBtnEvent();
        });

        btnTopPlayer.onClick.RemoveAllListeners();
        btnTopPlayer.onClick.AddListener(() =>
        {
            someTopPlayerBtnEvent();
        });
    }

    /// <summary>
    /// オブジェクト削除
    /// </summary>
    public void DeleteObject()
    {
        foreach (Transform obj in scrollContent.transform)
        {
            Destroy(obj.gameObject);
        }
        scrollItemList.Clear();
        scrollItemList = new List<GameObject>();
    }

    /// <summary>
    /// 指定された情報を元にビュー設定を行い選択時の処理を設定を行う
    /// </summary>
    public void ViewSetting(string somePopupTitle, int somResult, List<RepReplayList> someReplayDataList, Action<int> someSelectEvent, Action<string> someProfileEvent)
    {
        txtTitle.SetText(somePopupTitle);
        
        // The mode button matching viewType is disabled and its image shown, while the other stays
        // clickable. For example, viewType true leaves btnMyself clickable and shows imgTopPlayer.
        btnMyself.interactable = viewType ? true : false;
        btnTopPlayer.interactable = viewType ? false : true;

        imgMyself.gameObject.SetActive(viewType ? false : true);
        imgTopPlayer.gameObject.SetActive(viewType ? true : false);

        // The rows are cleared before the early return, so a result of 14 leaves an empty list
        // rather than stale rows.
        DeleteObject();
        if (somResult == 14)
        {
            return;
        }

        int serialNumber = 0;
        foreach (var replayData in someReplayDataList)
        {
            {
                var scrollObj = Instantiate(prefabScrollItem);
                scrollObj.transform.SetParent(scrollContent.transform, false);
                scrollObj.transform.localPosition = new Vector3(0f, 0f, 0f);
                scrollObj.transform.localScale = new Vector3(1f, 1f, 1f);
                var scrollItem = scrollObj.GetComponent<ArcadeVer2ReplaySelectPopupScrollItem>();

                // Both Find calls need group_list to hold the home group and at least one other
                // group, each with a non-empty player_list. A missing group yields null, and the
                // property access below then throws.
                var homeGroup = replayData.group_list.Find(data => data.group == replayData.home_group);
                var enemyGroup = replayData.group_list.Find(data => data.group != replayData.home_group);

                // dataNumber is the entry's index in someReplayDataList, so selecting the first
                // row passes 0.
                scrollItem.dataNumber = serialNumber;
                scrollItem.btnGotoReplay.onClick.AddListener(() =>
                    {
                        someSelectEvent(scrollItem.dataNumber);
                    });

                scrollItem.userCodeHome = homeGroup.player_list[0].user_code;
                scrollItem.btnPlayer1Icon.onClick.AddListener(() =>
                {
                    someProfileEvent(scrollItem.userCodeHome);
                });

                scrollItem.userCodeEnemy = enemyGroup.player_list[0].user_code;
                scrollItem.btnPlayer2Icon.onClick.AddListener(() =>
                {
                    someProfileEvent(scrollItem.userCodeEnemy);
                });

                // battle_type 31 maps to the free-match label, 32 to the rank-match label, and any
                // other value to the private-match label.
                scrollItem.txtBattleMode.SetText
                (
                	replayData.battle_type == 31 ? "フリーマッチ"

                	: replayData.battle_type == 32? "ランクマッチ" : "プライベートマッチ"
                );

                // The home name is read at index home_player, so home_player must be a valid index
                // into the home group's player_list.
                scrollItem.txtPlayer1Name.SetText(homeGroup.player_list[replayData.home_player].name);
                scrollItem.txtPlayer2Name.SetText(enemyGroup.player_list[0].name);

                string strColor =
		        	replayData.battle_type == 31 ? "#283977"
		        	:
		        	replayData.battle_type == 32 ? "#7F4024"
		        	: "#417448";

                Color parseColor;
                // The colour is applied only when TryParseHtmlString succeeds; otherwise the
                // prefab's colour remains.
                if (ColorUtility.TryParseHtmlString(strColor, out parseColor))
                {
                    scrollItem.imgBattleMode.color = parseColor;
                }

                if (viewType)
                {
                    scrollItem.txtGuide.SetText("VS");
                }
                else
                {
                    // winner 0 marks neither side, and any non-zero value other than the home
                    // group marks player 2. The win images therefore depend on the prefab starting
                    // them hidden.
                    if ( replayData.winner == 0)
                    {
                        // 処理無し
                    }
                    else if (replayData.winner == homeGroup.group)
                    {
                        scrollItem.imgPlayer1WinBG.gameObject.SetActive(true);
                        scrollItem.txtPlayer1Win.SetText("勝利");
                    }
                    else
                    {
                        scrollItem.imgPlayer2WinBG.gameObject.SetActive(true);
                        scrollItem.txtPlayer2Win.SetText("勝利");
                    }

                    // The two placeholders receive each group's last_hp clamped at 0, e.g. last_hp
                    // -3 shows as 0.
                    scrollItem.txtGuide.SetText
                    (
                        "{0}    \n－\n    {1}"
                        ,
                        Math.Max(homeGroup.last_hp, 0)
                        ,
                        Math.Max(enemyGroup.last_hp, 0)
                    );
                }
                scrollItem.txtBattleDate.SetText(replayData.start_date);
                // The view count appears only when viewType is true; otherwise the label is set
                // from an empty format.
                scrollItem.txtViewCount.SetText(viewType ? "{0} Views" : string.Empty, replayData.view_count);

                scrollObj.SetActive(true);
                scrollItemList.Add(scrollObj);
                serialNumber += 1;
            }
        }
    }
}
