/*
 * Fills a challenge panel from one node record. It sets the floor title, the reward item's sprite,
 * name and count, and counts the matching list by battle status into wins, losses and fights left.
 * It then switches between the rank-up view and the daily-completed view, and rebuilds the
 * scrolling list of rival panels. Clicks from those panels and from the detail button are passed
 * on through the public RivalSelected and DetailSelected actions. Initialize clears the old panels
 * first, so it can be called again to refresh the panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class AdventurerChallenge : MonoBehaviour
{
    [Tooltip("背景画像")]
    [SerializeField]
    private Image bgImage;

    [Tooltip("場所のテキスト")]
    [SerializeField]
    private Text titleText;

    [Tooltip("これまでの戦利品のテキスト")]
    [SerializeField]
    private Text currentRewardLabel;

    [Tooltip("報酬アイテムの画像")]
    [SerializeField]
    private Image rewardItemImage;

    [Tooltip("報酬アイテムのテキスト")]
    [SerializeField]
    private Text rewardItemText;

    [Tooltip("ゴールド報酬のテキスト")]
    [SerializeField]
    private Text rewardGoldText;

    [Tooltip("ジェムの欠片報酬のテキスト")]
    [SerializeField]
    private Text rewardGemShardText;

    [Tooltip("戦績の勝利数のテキスト")]
    [SerializeField]
    private Text winText;

    [Tooltip("戦績の敗北数のテキスト")]
    [SerializeField]
    private Text loseText;

    [Tooltip("戦績の残り試合数のテキスト")]
    [SerializeField]
    private Text leftText;

    [Tooltip("ランクアップまでの勝利数のテキスト")]
    [SerializeField]
    private Text rankUpWinText;

    [SerializeField]
    private GameObject dailyCompletedText;

    [SerializeField]
    private Transform scrollParent;

    [SerializeField]
    private AdventurerRivalPanel scrollItemPrefab;

    /// <summary>
    /// Raised with the clicked rival's entry; every panel spawned in Initialize wires its Clicked
    /// event to OnRivalPanelClicked, which forwards here.
    /// </summary>
    public Action<MatchingListLEG1110> RivalSelected;

    public Action DetailSelected;

    /// <summary>
    ///  初期化
    /// </summary>
    /// <param name="nodeData"></param>
    public void Initialize(NodeDataLEG1110 nodeData)
    {
        titleText.text = string.Format("聖域 {0}階層", nodeData.rank);

        // Missing reward info or received == 0 shows the floor's treasure label; any other
        // received value shows the one for today's winnings.
        currentRewardLabel.text = (nodeData.league_reward_info == null || nodeData.league_reward_info.received == 0) ? "この階層の秘宝" : "本日獲得した秘宝";

        // 秘宝
        var rewardInfo = nodeData.league_reward_info ?? new LeagueRewardInfoLEG1110();
        string name = "";
        // A missing reward info is replaced by a default instance so these lookups never read a
        // null; the item's display name comes back through the out parameter.
        var itemImage = ItemDataManager.Instance.GetImage("ITEM", rewardInfo.league_item_id, out name);
        rewardItemImage.sprite = itemImage;
        rewardItemText.text = name;

        // The reward item's count is written into the gold text field.
        rewardGoldText.text = $"× {rewardInfo.league_item_num}";

        // A null list is treated as empty, which gives zero counts and an empty scroll list.
        List<MatchingListLEG1110> matchingList = nodeData.matching_list ?? new List<MatchingListLEG1110>();

        // 戦績
        int winCnt = 0;
        int loseCnt = 0;
        int leftCnt = 0;

        foreach (MatchingListLEG1110 info in matchingList)
        {
            // Statuses outside 1–3 are not counted anywhere; for example, statuses 1,2,2,3,5 give
            // 2 wins, 1 loss and 1 fight left.
            switch (info.battle_status)
            {
                case 1: // 未挑戦
                    ++leftCnt;
                    break;
                case 2: // 勝利済み
                    ++winCnt;
                    break;
                case 3: // 敗北済み
                    ++loseCnt;
                    break;
            }
        }

        winText.text = $"勝利 × {winCnt}";
        loseText.text = $"敗北 × {loseCnt}";
        leftText.text = $"{leftCnt}戦";

        int maxWin = Convert.ToInt32(nodeData.rankup_win);

        // Shows current wins against the rank-up target, e.g. "2 / 5" when rankup_win converts to
        // 5.
        rankUpWinText.text = $"必要勝利数  {winCnt} / {maxWin}";

        // Uses the same test as the label above, so the completed marker only appears together
        // with today's-winnings wording.
        if (nodeData.league_reward_info == null || nodeData.league_reward_info.received == 0)
        {
            titleText.gameObject.SetActive(true);
            rankUpWinText.gameObject.SetActive(true);
            dailyCompletedText.SetActive(false);
        }
        else
        {
            titleText.gameObject.SetActive(false);
            rankUpWinText.gameObject.SetActive(false);
            dailyCompletedText.SetActive(true);
        }

        // 冒険者リストの初期化
        foreach (Transform child in scrollParent)
        {
            // Removing the previous panels keeps a repeated Initialize from stacking duplicates.
            Destroy(child.gameObject);
        }

        // 冒険者
        foreach (MatchingListLEG1110 info in matchingList.OrderBy(x => x.battle_status != 1))
        {
            var scrollItem = Instantiate(scrollItemPrefab);
            // Passing false keeps the prefab's local layout under the scroll container instead of
            // its world position.
            scrollItem.transform.SetParent(scrollParent, false);
            scrollItem.gameObject.SetActive(true);

            scrollItem.Initialize(info);
            scrollItem.Clicked += OnRivalPanelClicked;
        }
    }

    /// <summary>
    /// 報酬詳細ウィンドウ
    /// </summary>
    public void OnDetailClicked()
    {
        // Does nothing if no listener is subscribed.
        DetailSelected?.Invoke();
    }

    public void OnRivalPanelClicked(MatchingListLEG1110 info)
    {
        RivalSelected?.Invoke(info);
    }
}
