/*
 * Keeps the player's session data in one object that survives scene loads, and Awake removes
 * duplicate components so the singleton Instance stays the only copy. Most state is public fields
 * set by other code. The methods rebuild the card and item lists from server data, keep each
 * card's deck-use flag in step with the decks, track a monthly purchase total in PlayerPrefs,
 * reset per-session fields and choose an ID for a new deck. Deck-use flags are recomputed both
 * when the deck list is replaced and when cards are rebuilt, so either can arrive first.
 */
using System.Collections.Generic;
using UnityEngine;
using PrideTor;

public class UserData : SingletonMonoBehaviour<UserData>
{
    public string PlayerPrefsKey = "xsdi0ev98";

    //保存データ（プレイヤーの情報）
    public string UserID;
    public string UserName;
    public int MatchingID;
    public List<CardStatus> Usercarddata = new List<CardStatus>();

    List<UserDeckData> _userdeckdata = new List<UserDeckData>();
    /// <summary>
    /// Replacing the whole deck list recomputes which cards are in a deck; changing the list in
    /// place, as GetUnusedDeckID's sort does, does not.
    /// </summary>
    public List<UserDeckData> Userdeckdata
    {
        get { return _userdeckdata; }
        set {
            _userdeckdata = value;
            CardStatus.SetIsDeckUse(Usercarddata, _userdeckdata);
        }
    }
    public List<UserItemData> Useritemdata = new List<UserItemData>();
    public List<UserChallengeData> Userchallangedata = new List<UserChallengeData>();
    public List<NowJOBStatus> NowJobStatus = new List<NowJOBStatus>();
    public string LoginID;
    public bool LoginInfoWeb = false;

    public int ClearQuestID;
    public int ClearQuestIDHard; // 難易度ハードのクリアしたクエストID
    public int TutorialCount;   // チュートリアルの中身を二重に表示させない為の情報（表示が完了すればクリアされるまで保持）

    public bool IsHard;

    public BattleData Battledata = new BattleData();
    public BattleMode Battletype;
    /// <summary>
    /// The tutorial scene reports progress when this is 1, and it sets the value to -1 on entry and
    /// before a tutorial battle.
    /// </summary>
    public int IsClear;

    public Dictionary<string, object> BattleLog = default;
    public List<Dictionary<string, object>> BattleInputarray = default;
    public List<Dictionary<string, object>> BattleActarray = default;
    public int LastClearChallengeID;
    public int LastClearQuestID;
    public int LastMapPageID;

    public int NowSelectDeckID = 0;

    /// <summary>
    /// 選択しているデッキID
    /// </summary>
    public int SelectedDeckID;

    public JOB_TYPE SelectedJobType;

    public int DeckEditType;
    public string DataFromQst1210;

    public int NowLevel;
    public int NowEXP;
    public string SelectedMapName;
    public int SelectedSymbolID;

    public int Gold;
    public int craft_point;

    public int crystal;
    public int crystal_free;

    public decimal MonthLimitFee = 0m;          // 課金制限額
    public decimal MonthTotalFee = 0m;          // 今月の課金金額

    public bool SeventyTwo = false;             // 特商法表示
    public bool FifteenDays = false;            // 30日以内返品表示

    public NodeHead Nodehead;
    /// <summary>
    /// Set from the "login" value of a successful usr1250 reply; a value of 1 stops the tutorial
    /// from flagging LoginBonusAfterTutorial.
    /// </summary>
    public int mTodayFirstLogin = 0;

	public int[] MedalDataOrigin = new int[3]{ 0, 0, 0 };
	public bool mChildrenOrAdults = false;	//大人かどうか true・・・大人 false・・・子供

    public int mMenuDirectTransition;

    public bool flagArenaReconnect;

    public int ActionPointRemainTime = 180;
    public bool AppearChallengeMode = false;

    public int StoryIndex;
    public bool FromQuestMode = false;
    public string StageName;

    public int ActionPoint = 0;
    public int ActionPointGainTime = 0;
    public int ActionPointMax = 0;

    public int ArcadePoint = 0;
    public int ArcadePointGainTime = 0;
    public int ArcadePointMax = 0;

    public int CrystalShard = 0;

    public int QID_OR = 0;

    public int AwakeFromLine = 0;
    public string USER_CODE;

    public int ChallengeTicket = 0;

    public bool IsHostOfMultiBattle = false;

    public int replayId = 0;
    public ReplayType replayType = ReplayType.None;

    public int LastSelectMapPageID;

    public int TargetGachaID = 0;

    public bool LoginBonusAfterTutorial = false;

    public bool ArcadeAIBattle = false;

    public NodeDataLEG1230 NodeDataLEG1230 = null;  // ログイン開始時データ取得状態保存領域
                                                    //  1230で取得した内容を次画面に持っていくため
    public bool DoneNodeDataLEG1230 = false;        // NodeDataLEG1230を取得したかどうか

    /// <summary>
    /// ユーザーカードを更新
    /// </summary>
    /// <param name="userCardData">ユーザーカード情報</param>
    public void UpdateUserCards(IEnumerable<UserCardData> userCardData)
    {
        // A null argument leaves the current cards untouched; otherwise the list is rebuilt and
        // deck-use flags are recomputed against the current decks.
        if (null == userCardData) return;

        Usercarddata.Clear();

        foreach (var item in userCardData)
        {
            Usercarddata.Add(new CardStatus(item.card_id, item.card_lv, item.index, item.premium, item.num, item.favorite));
        }

        CardStatus.SetIsDeckUse(Usercarddata, _userdeckdata);
    }

    /// <summary>
    /// ユーザーアイテムを更新
    /// </summary>
    /// <param name="userItemData">ユーザーアイテム情報</param>
    public void UpdateUserItems(IEnumerable<UserItemData> userItemData)
    {
        if (null == userItemData) return;

        // Writes through UserData.Instance rather than this object and copies four fields into new
        // entries; a null argument keeps the old list.
        UserData.Instance.Useritemdata.Clear();

        foreach (var item in userItemData)
        {
            UserData.Instance.Useritemdata.Add(new UserItemData
            {
                item_id = item.item_id,
                name = item.name,
                image = item.image,
                num = item.num,
            });
        }
    }

    /// <summary>
    /// Same rebuild as the overload above, taking shop node item data as its source.
    /// </summary>
    public void UpdateUserItems(IEnumerable<NodeDataSHP1110.UserItemData> userItemData)
    {
        if (null == userItemData) return;

        UserData.Instance.Useritemdata.Clear();

        foreach (var item in userItemData)
        {
            UserData.Instance.Useritemdata.Add(new UserItemData
            {
                item_id = item.item_id,
                name = item.name,
                image = item.image,
                num = item.num,
            });
        }
    }

    /// <summary>
    /// 課金制限額までの残り
    /// </summary>
    /// <returns>製限額 − 申込済金額</returns>
    public decimal MonthLimitCountFee()
    {
        decimal a = MonthLimitFee;
        // Remaining allowance is the limit minus the amount spent; for example, a limit of 5000
        // and a total of 1200 give 3800, and a negative result means the total is over the limit.
        decimal b = a - MonthTotalFee;

        return b;        // 制限額 － 申込済金額
    }

    public void MonthFeeInit()
    {
        decimal a = MonthLimitFee;
        decimal b = a - MonthTotalFee;

        // The key value is the month number plus the year number; when it differs from the stored
        // "NowDay", the saved "MonthTotalFee" key is deleted, and the new value is stored either
        // way.
        int nY = System.DateTime.Now.Month + System.DateTime.Now.Year;

        if (nY == PlayerPrefs.GetInt("NowDay"))
        {
            Debug.Log("購入制限まで" + b + "円です");
        }
        else
        {
            Debug.Log("月初めです");
            PlayerPrefs.DeleteKey("MonthTotalFee");
        }

        PlayerPrefs.SetInt("NowDay", nY);
    }

	void Awake ()
	{
		//シーンをまたいで存在するように設定
		if (this != SingletonMonoBehaviour<UserData>.Instance)
		{
			Destroy(this);
			return;
		}
		DontDestroyOnLoad(this.gameObject);
	}

    /// <summary>
    /// 保存データ初期化
    /// </summary>
    public void Initialize()
    {
        // Resets navigation, replay and battle-return fields; identity, cards, decks and
        // currencies are left as they are.
        IsHard = false;
        IsClear = 0;
        LastClearChallengeID = 0;
        LastClearQuestID = 0;
        LastMapPageID = 0;
        mMenuDirectTransition = 0;
        AwakeFromLine = 0;
        replayId = 0;
        replayType = ReplayType.None;
        LastSelectMapPageID = 0;
        TargetGachaID = 0;
        LoginBonusAfterTutorial = false;
        ArcadeAIBattle = false;
        NodeDataLEG1230 = null;         // ログイン開始時データ取得状態保存領域
                                        //  1230で取得した内容を次画面に持っていくため
        DoneNodeDataLEG1230 = false;    // NodeDataLEG1230を取得したかどうか
    }

    //空いているデッキIDを返す
    public int GetUnusedDeckID()
    {
        // 201 is returned when there are no decks, and also whenever no deck has ID 201.
        if(SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.Count == 0)
        {
            return 201;
        }

        // Sorts the shared deck list in place by ascending deck_id before scanning.
        SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.Sort((UserDeckData deck1, UserDeckData deck2) => { return deck1.deck_id - deck2.deck_id; });

        int newDeckID = 0;
        bool hasDefaultDeck = false;
        // The scan stops at ID 201; for example, IDs 201 and 203 stop at the first entry, so the
        // result is the largest ID plus one, 204.
        for (int i = 0; i < SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.Count; i++)
        {
            // まず、デフォルトデッキIDがあるかどうかチェック
            if(SingletonMonoBehaviour<UserData>.Instance.Userdeckdata[i].deck_id == 201)
            {
                hasDefaultDeck = true;
                break;
            }

            // 番号が連続していないかどうかチェック
            if (i < SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.Count-1
                && SingletonMonoBehaviour<UserData>.Instance.Userdeckdata[i].deck_id > 201
                && SingletonMonoBehaviour<UserData>.Instance.Userdeckdata[i].deck_id != SingletonMonoBehaviour<UserData>.Instance.Userdeckdata[i + 1].deck_id)
            {
                newDeckID = SingletonMonoBehaviour<UserData>.Instance.Userdeckdata[i].deck_id + 1;
                break;
            }
        }

        // デフォルトデッキIDがなければ、デフォルトデッキIDを返す
        if(!hasDefaultDeck)
        {
            return 201;
        }

        // 新規デッキIDを作る
        if (newDeckID > 0)
        {
            return newDeckID;
        }
        // The list is sorted ascending, so the last entry holds the largest ID and this returns it
        // plus one.
        return SingletonMonoBehaviour<UserData>.Instance.Userdeckdata[SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.Count - 1].deck_id + 1;
    }
}
