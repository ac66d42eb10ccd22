/*
 * Shows a reward panel with battle, streak and point groups, first as closed item boxes and then
 * revealing each reward's icon or card with its count. Initialize queues every reward into
 * RewardData in win, streak, point order and hides unused slots. Clicks move Mode from closed to
 * opening to fully open. While opening, Update reveals the next queued reward once more than a
 * second has passed, and a click reveals all remaining ones at once. OpenItemBox places each
 * reward in its group's next slot through per-group counters, while _OpenedIndex tracks progress
 * through the whole queue.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ArcadeRewardConfirmation : MonoBehaviour
{
    public GameObject Arcaderewardconfirmation;
    public Image BattleRewardTitleImage;
    public Image PointRewardTitleImage;
    public Image StreakRewardTitleImage;

    public Image[] BattleRewardImage;//バトルリワードの報酬画像リスト

    public Text[] BattleRewardText;//バトルリワードの報酬テキストリスト

    public CardImageUI[] BattleRewardCard;//バトルリワードのカード用リスト

    public Image[] PointRewardImage;//ポイントリワードの報酬画像リスト

    public Text[] PointRewardText;

    public CardImageUI[] PointRewardCard;

    public Image[] StreakRewardImage;//ストリークリワードの報酬画像リスト

    public Text[] StreakRewardText;//ストリークリワードの報酬テキストリスト

    public CardImageUI[] StreakRewardCard;//ストリークー用リスト

    public Sprite Itembox;


    public Sprite Gold;
    public Sprite CraftPoint;

    public Sprite CraftPoint2;
    public Sprite CraftPoint3;
    public Sprite ChallengeTicket;
    public Sprite Crystal;
    public Sprite CrystalShard;
    public Sprite Card;
    public Sprite Item;

    /// <summary>
    /// Reveal queue shared by Initialize, Update, OnClickThisObject and OpenItemBox; it holds all
    /// win rewards, then streak, then point, and _OpenedIndex points at the next one to open.
    /// </summary>
    private List<GetItemData> RewardData = new List<GetItemData>();


    /// <summary>
    /// ITEMBOXAPPEAR shows closed boxes, ITEMBOXOPEN reveals them one by one on a timer, and
    /// ITEMBOXFULLOPEN means the next click hides the panel.
    /// </summary>
    public enum Mode
    {
        ITEMBOXAPPEAR, ITEMBOXOPEN, ITEMBOXFULLOPEN,
    };
    public Mode NowMode;

    /// <summary>
    /// Time.time of the latest reveal; Update compares against it to space reveals more than one
    /// second apart.
    /// </summary>
    public float OpenedTime;
    int _OpenedIndex;

    /// <summary>
    /// Next free slot within each group; a counter advances only when a reward of its group opens,
    /// so with 2 win rewards and 1 streak reward, the third queue entry lands in streak slot 0.
    /// </summary>
    int _WinOpenedIndex;
    int _StreakOpenedIndex;
    int _PointOpenedIndex;

    void Start()
    {
    }

    /// <summary>
    /// While opening, switches to fully open once a non-empty queue is consumed, and opens the next
    /// entry whenever over a second has passed since OpenedTime.
    /// </summary>
    void Update()
    {
        if (NowMode == Mode.ITEMBOXOPEN)
        {
            if (_OpenedIndex >= RewardData.Count && RewardData.Count > 0)
            {
                NowMode = Mode.ITEMBOXFULLOPEN;
            }
            if (Time.time - OpenedTime > 1)
            {
                OpenItemBox(RewardData[_OpenedIndex]);
            }
        }
    }

    /// <summary>
    /// Puts the closed Itembox sprite and empty text in each used slot until it is opened, then
    /// resets all counters. Point rewards past index 4 are not queued because of the break.
    /// </summary>
    public void Initialize(NodeDataMBT1240 nodedatambt1240)
    {
        int num = 0;
        for (int i = 0; i < nodedatambt1240.reward.w_reward.Count; i++)
        {
            RewardData.Add(new GetItemData("win", nodedatambt1240.reward.w_reward[i].type, nodedatambt1240.reward.w_reward[i].num, nodedatambt1240.reward.w_reward[i].id));
            BattleRewardImage[i].sprite = Itembox;
            BattleRewardText[i].text = "";
            num++;
        }
        // Hides slots from the reward count through index 4, so 3 win rewards hide slots 3 and 4.
        for (int i = num; i < 5; i++)
        {
            BattleRewardImage[i].gameObject.SetActive(false);
        }

        num = 0;
        for (int i = 0; i < nodedatambt1240.reward.s_reward.Count; i++)
        {
            RewardData.Add(new GetItemData("streak", nodedatambt1240.reward.s_reward[i].type, nodedatambt1240.reward.s_reward[i].num, nodedatambt1240.reward.s_reward[i].id));
            StreakRewardImage[i].sprite = Itembox;
            StreakRewardText[i].text = "";
            num++;
        }
        for (int i = num; i < 5; i++)
        {
            StreakRewardImage[i].gameObject.SetActive(false);
        }

        num = 0;

        for (int i = 0; i < nodedatambt1240.reward.p_reward.Count; i++)
        {
            if (i >= 5)
            {
                break;
            }
            Debug.Log(i);
            RewardData.Add(new GetItemData("Point", nodedatambt1240.reward.p_reward[i].type, nodedatambt1240.reward.p_reward[i].num, nodedatambt1240.reward.p_reward[i].id));
            PointRewardImage[i].sprite = Itembox;
            PointRewardText[i].text = "";
            num++;
        }
        for (int i = num; i < 5; i++)
        {
            PointRewardImage[i].gameObject.SetActive(false);
        }


        _OpenedIndex = 0;
        _WinOpenedIndex = 0;
        _StreakOpenedIndex = 0;
        _PointOpenedIndex = 0;

        // With nothing to open, the panel starts fully open and the first click hides it.
        if (RewardData.Count == 0)
        {
            NowMode = Mode.ITEMBOXFULLOPEN;
        }
        else
        {
            NowMode = Mode.ITEMBOXAPPEAR;
        }
    }



    /// <summary>
    /// A click on closed boxes starts opening and reveals the first entry immediately. A click
    /// during timed opening reveals everything left, and a click when fully open hides the panel.
    /// </summary>
    public void OnClickThisObject()
    {
        Debug.Log(NowMode);
        if (NowMode == Mode.ITEMBOXFULLOPEN)
        {
            Arcaderewardconfirmation.SetActive(false);
        }
        else if (NowMode == Mode.ITEMBOXOPEN)
        {
            Debug.Log("ItemBoxNum:" + RewardData.Count);
            NowMode = Mode.ITEMBOXFULLOPEN;
            // Starts at _OpenedIndex so entries Update already revealed are not opened again into
            // new slots.
            for (int i = _OpenedIndex; i < RewardData.Count; i++)
            {
                OpenItemBox(RewardData[i]);
            }
        }
        else if (NowMode == Mode.ITEMBOXAPPEAR)
        {
            NowMode = Mode.ITEMBOXOPEN;
            OpenItemBox(RewardData[_OpenedIndex]);
        }
    }

    /// <summary>
    /// A card reward shows the Card sprite and turns on that slot's CardImageUI with a CardStatus
    /// built from the reward ID. Other kinds get their sprite from ItemDataManager by kind and ID.
    /// The text becomes "×" plus the count, such as ×3, and resetting OpenedTime makes the next
    /// timed reveal wait another second.
    /// </summary>
    public void OpenItemBox(GetItemData getItemdata)
    {
        OpenedTime = Time.time;

        if (getItemdata.RewardType == "win")
        {
            if (getItemdata.Kind == "CARD")
            {
                BattleRewardImage[_WinOpenedIndex].sprite = Card;
                BattleRewardCard[_WinOpenedIndex].gameObject.SetActive(true);
                BattleRewardCard[_WinOpenedIndex].cardStatus = new CardStatus(getItemdata.ID, 1, 0, 0, 0, 0);
            }
            else
            {
                BattleRewardImage[_WinOpenedIndex].sprite = ItemDataManager.Instance.GetImage(getItemdata.Kind, getItemdata.ID);
            }
            BattleRewardText[_WinOpenedIndex].text = "×" + getItemdata.Number.ToString();
            _WinOpenedIndex++;
        }
        else if (getItemdata.RewardType == "streak")
        {
            if (getItemdata.Kind == "CARD")
            {
                StreakRewardImage[_StreakOpenedIndex].sprite = Card;
                StreakRewardCard[_StreakOpenedIndex].gameObject.SetActive(true);
                StreakRewardCard[_StreakOpenedIndex].cardStatus = new CardStatus(getItemdata.ID, 1, 0, 0, 0, 0);
            }
            else
            {
                StreakRewardImage[_StreakOpenedIndex].sprite = ItemDataManager.Instance.GetImage(getItemdata.Kind, getItemdata.ID);
            }
            StreakRewardText[_StreakOpenedIndex].text = "×" + getItemdata.Number.ToString();
            _StreakOpenedIndex++;
        }
        else
        {
            // Any reward type other than win or streak lands here, and Initialize creates only
            // Point for it.
            Debug.Log(_PointOpenedIndex);
            if (getItemdata.Kind == "CARD")
            {
                PointRewardImage[_PointOpenedIndex].sprite = Card;
                PointRewardCard[_PointOpenedIndex].gameObject.SetActive(true);
                PointRewardCard[_PointOpenedIndex].cardStatus = new CardStatus(getItemdata.ID, 1, 0, 0, 0, 0);
            }
            else
            {
                PointRewardImage[_PointOpenedIndex].sprite = ItemDataManager.Instance.GetImage(getItemdata.Kind, getItemdata.ID);
            }
            PointRewardText[_PointOpenedIndex].text = "×" + getItemdata.Number.ToString();
            _PointOpenedIndex++;
        }

        // Advances the shared queue position read by Update and OnClickThisObject.
        _OpenedIndex++;
    }
}

/// <summary>
/// One queued reward: RewardType picks the group, Kind is checked for CARD or passed to
/// ItemDataManager, Number is the shown count, and ID defaults to -1.
/// </summary>
public class GetItemData
{
    public string RewardType;
    public string Kind;
    public int Number;
    public int ID;

    public GetItemData(string type, string kind, int num, int ID = -1)
    {
        RewardType = type;
        Kind = kind;
        Number = num;
        this.ID = ID;
    }
}
