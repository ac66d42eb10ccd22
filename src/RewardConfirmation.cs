/*
 * Shows up to five quest-clear rewards one slot at a time, using a state machine that Init builds
 * and Update advances every frame. Init fades the canvas group in, fills rewardData and the slot
 * widgets through InitRewardData, and then moves to Start. Start either ends at once when there
 * are no rewards, or starts the open coroutine and waits for taps. Each RewardOpenAnimation plays
 * a glow effect over the current slot, and RewardItemOpen then fills that slot, advances
 * nowOpenCnt and chains on to the next slot. A tap before the chain finishes fills all remaining
 * slots at once, and End runs the callback and parks the machine in Idle.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class RewardConfirmation : MonoBehaviour
{
    [Header("クリア報酬アイテム画像リスト")]
    [SerializeField , Tooltip("List<Image>")]
    private List<Image> ClearRewardImageIcon;

    [Header("クリア報酬個数表示テキストリスト")]
    [SerializeField , Tooltip("List<Text>")]
    private List<Text> ClearRewardNumberText;

    [Header("クリア報酬カード")]
    [SerializeField , Tooltip("List<CardImageUI>")]
    private List<CardImageUI> ClearCardImage;

    [Header("報酬アイテム画像「カード」")]
    [SerializeField , Tooltip("Sprite")]
    private Sprite Card;

    [Header("報酬アイテム画像「チャレンジチケット」")]
    [SerializeField , Tooltip("Sprite")]
    private Sprite ChallengeTicket;

    [Header("報酬アイテム画像「クラフトポイント」")]
    [SerializeField , Tooltip("Sprite")]
    private Sprite CraftPoint;

    [Header("報酬アイテム画像「スーパーエーテル」")]
    [SerializeField , Tooltip("Sprite")]
    private Sprite CraftPoint2;

    [Header("報酬アイテム画像「ウルトラエーテル」")]
    [SerializeField , Tooltip("Sprite")]
    private Sprite CraftPoint3;

    [Header("報酬アイテム画像「クリスタル」")]
    [SerializeField , Tooltip("Sprite")]
    private Sprite Crystal;

    [Header("報酬アイテム画像「クリスタルの欠片」")]
    [SerializeField , Tooltip("Sprite")]
    private Sprite Crystal_shard;

    [Header("報酬アイテム画像「ゴールド」")]
    [SerializeField , Tooltip("Sprite")]
    private Sprite Gold;

    [Header("報酬アイテム画像「アイテム」")]
    [SerializeField , Tooltip("Sprite")]
    private Sprite Item;
    
    [Header("フェード出現用キャンバスグループ")]
    [SerializeField , Tooltip("CanvasGroup")]
    private CanvasGroup canvasGroup;

    //報酬獲得時データクラス
    class GetItemData {
        /// <summary>
        /// Reward category; InitRewardData always passes QuestRewardType.Clear.
        /// </summary>
        public QuestRewardType rewardType;
        /// <summary>
        /// Reward type string; "CARD" is handled specially in SetRewardItemSprite, and any other
        /// value is looked up through ItemDataManager.
        /// </summary>
        public string type;
        public int num;
        public int id;

        /// <summary>
        /// id defaults to -1 when the reward has no specific item or card.
        /// </summary>
        public GetItemData(QuestRewardType rewardType,string type, int num, int id = -1) {
            this.rewardType = rewardType;
            this.type = type;
            this.num = num;
            this.id = id;
        }
    }

    //ステートマシン用のステートリスト
    private enum kState
    {
        Init,
        Start,
        WaitTap,
        End,
        Idle,
    }

    /// <summary>
    /// Must be assigned through SetBtlResult before Init's first state runs, because the fade-in
    /// reads its GetAlphaFadeSpd.
    /// </summary>
    private BattleResult btlResult;    //戦闘結果
    private System.Action m_endCallback;            // 終了時に実行するコールバック
    private List<GetItemData> rewardData = new List<GetItemData>();        //クエスト報酬データ

    //エフェクト位置
    private List<Vector3> effPosLst = new List<Vector3> {
        new Vector3(-2.3f,1.4f,0f),
        new Vector3(-1.1f,1.4f,0f),
        new Vector3(0f,1.4f,0f),
        new Vector3(1.1f,1.4f,0f),
        new Vector3(2.3f,1.4f,0f)
    };

    /// <summary>
    /// The effect is destroyed by this same name when a tap skips the animation.
    /// </summary>
    private const string effName = "effect200";     //エフェクト名
    private const float effSpd = 0.8f;              //エフェクト再生速度
    private const float effScale = 0.01f;           //エフェクトスケーリング
    private const float nextEffDelayTime = 0.3f;    //次の描画遅延時間
    private const float spriteSetTime = 0.8f;       //スプライトが代わる遅延時間
    /// <summary>
    /// Matches the five entries of effPosLst and the lengths the slot lists are indexed up to in
    /// InitRewardData.
    /// </summary>
    private const int MAX_REWARD_NUM = 5;    //報酬最大表示数

    /// <summary>
    /// Counts rewards added by InitRewardData; it is reset each time InitRewardData runs.
    /// </summary>
    private int rewardItemNum = 0;          //受け取った報酬の個数
    /// <summary>
    /// Index of the next slot to open; it also picks the effect position, so it must stay below the
    /// five entries of effPosLst while effects are played.
    /// </summary>
    private int nowOpenCnt = 0;             //現在の報酬描画カウント
    /// <summary>
    /// Set either by the last chained RewardItemOpen or by a skipping tap; once true, the chain
    /// stops and WaitTap heads to End.
    /// </summary>
    private bool isAllOpenEnd = false;      //全て表示終了しているか
    /// <summary>
    /// Becomes true only after the first effect has started; it gates the first tap when there is a
    /// single reward.
    /// </summary>
    private bool isEffStart = false;        //エフェクトが再生されたか

    //ステートマシンの準備
    private StateMachine<kState> m_stateMachine = new StateMachine<kState>();


    /// <summary>
    /// Write-only; it supplies the fade speed used when the Init state runs.
    /// </summary>
    public BattleResult SetBtlResult {
        set {
            btlResult = value;
        }
    }

    /// 初期化
    public void Init(RewardQST1220 reward, System.Action endCallBack)
    {
        // The callback is replaced on every Init; End invokes whichever one was stored last.
        m_endCallback = endCallBack;
        // Clearing first lets Init be called again without registering the states twice.
        m_stateMachine.ClearStateMachine();

        // デフォルト
        m_stateMachine.AddState(kState.Init,
            () => {
                // Starts fully transparent so that the tween below fades the panel in from 0 to 1.
                canvasGroup.alpha = 0;
                // reward is captured by this closure and read only when the Init state is entered.
                List<W_Reward> rewardLst = reward.w_reward;
                nowOpenCnt = 0;
                isAllOpenEnd = false;
                isEffStart = false;

                InitRewardData(rewardLst);
                // The state advances to Start only when the fade-in tween completes.
                Go.to(canvasGroup, btlResult.GetAlphaFadeSpd(), new GoTweenConfig()
                        .floatProp("alpha", 1)
                    ).setOnCompleteHandler((cmp) => {
                        m_stateMachine.ChangeState(kState.Start);
                    });
            }
            ,null);

        // アイテム獲得時の演出開始
        m_stateMachine.AddState(kState.Start,
            () => {
                // An empty reward list goes straight to End, so the end callback still fires.
                if (rewardItemNum == 0)
                {
                    m_stateMachine.ChangeState(kState.End);
                    return;
                }
                // The coroutine waits 0.4 seconds before the first effect, while WaitTap is
                // already polling for taps.
                StartCoroutine(PlayRewardOpenAnim());
                m_stateMachine.ChangeState(kState.WaitTap);
            }
        );

        // タッチ待ち状態
        m_stateMachine.AddState(kState.WaitTap,
            null,
            () => {
                // The chain finished by itself, so the screen moves on to End after 0.5 seconds
                // without needing a tap.
                if (isAllOpenEnd)
                {
                    //タッチ待ちで全部描画終了してるならすぐにリザルト遷移
                    DelayChangeState(kState.End, 0.5f);
                }
                else 
                {   //描画終了させる
                    // IsTapped is true only on the frame the button is released, so each tap is
                    // handled once.
                    if(IsTapped() && !isAllOpenEnd)
                    {
                        //1回目のタップは演出開始的なものなので返す
                        if(rewardItemNum == 1 && !isEffStart)
                        {
                            // With one reward, a tap before its effect has started is ignored.
                            return;
                        }
                        // With several rewards, taps are ignored until the first slot has been
                        // filled.
                        if(rewardItemNum > 1 && nowOpenCnt < 1)
                        {
                            return;
                        }
                        //全部返していないかつ
                        if(nowOpenCnt<rewardItemNum)
                        {
                            //報酬演出終了する
                            isAllOpenEnd = true;
                            // Removes the glow effect that is still playing, and setting
                            // isAllOpenEnd above stops RewardItemOpen from chaining another
                            // effect.
                            EffectController.Instance.DestroyEffect(effName);

                            //即描画
                            for (int i = nowOpenCnt; i < rewardItemNum; i++)
                            {
                                // Fills every slot from nowOpenCnt up to rewardItemNum at once;
                                // for example, with 4 rewards and nowOpenCnt at 2, slots 2 and 3
                                // are filled here.
                                Image moveImg = ClearRewardImageIcon[i];    //現在表示用Imageを代入
                                Text txt = ClearRewardNumberText[i];;     //個数表示用テキストを代入

                                SetRewardItemSprite(rewardData[i], moveImg, txt, i);

                            }

                            // Waits 0.5 seconds so the filled slots can be seen before End runs.
                            DelayChangeState(kState.End, 0.5f);
                        }
                    }
                }
            }
        );

        // 終了 
        m_stateMachine.AddState(kState.End, 
        () => {
                // A null callback is allowed and simply skipped.
                if( m_endCallback != null ) { m_endCallback(); }

                // Idle has an empty enter action, so the machine stays put until Init is called
                // again.
                m_stateMachine.ChangeState(kState.Idle);
        }
        ,null);

        // なにもしない
        m_stateMachine.AddState(kState.Idle,
            () => { }
        );

        // Entering Init starts the whole sequence: fade-in, then Start, WaitTap and End.
        m_stateMachine.ChangeState(kState.Init);
    }

    /// <summary>
    /// 報酬データ(List<W_Reward>)に高速でアクセスするためのリスト
    /// 報酬最大個数分ループし、取得報酬以外は非表示に
    /// </summary>
    void InitRewardData(List<W_Reward> rewardLst) {

        // Only the first MAX_REWARD_NUM entries are used. For example, 3 rewards activate slots 0
        // to 2 with blank text, hide slots 3 and 4, and leave rewardItemNum at 3.
        rewardData.Clear();
        rewardItemNum = 0;
        for (int i = 0; i < MAX_REWARD_NUM; i++) {
            if(i < rewardLst.Count) {
                W_Reward reward = rewardLst[i];
                // The list is cleared above, so the indexes line up with the slots on every Init.
                rewardData.Add(new GetItemData(QuestRewardType.Clear, reward.type, reward.num , reward.id));
                ClearRewardImageIcon[i].gameObject.SetActive(true);
                // The count text stays blank until SetRewardItemSprite writes it when the slot
                // opens.
                ClearRewardNumberText[i].text = string.Empty;
                rewardItemNum++;
            } else {
                ClearRewardImageIcon[i].gameObject.SetActive(false);
                continue;
            }
        }
    }

    void Update()
    {
        m_stateMachine.UpdateStateMachine();
    }

    System.Collections.IEnumerator PlayRewardOpenAnim() {
        // isEffStart is set only after the first RewardOpenAnimation call, which is what the
        // single-reward tap check waits for.
        yield return new WaitForSeconds(0.4f);
        RewardOpenAnimation();
        isEffStart = true;
    }

    /// <summary>
    /// 報酬獲得時の演出(フォーカス+描画)
    /// </summary>
    void RewardOpenAnimation() {
        // The position is taken from nowOpenCnt, so the glow appears over the slot that is about
        // to open.
        Vector3 effPos = GetEffectPos();
        //カードを背後から光で照らすエフェクト
        GameObject op = EffectController.Instance.PlayEffect(effName,effSpd,0f,effPos );
        // The effect is scaled down uniformly to 0.01 after it is spawned.
        op.transform.localScale = new Vector3(effScale,effScale,effScale);

        // The slot itself is filled later by the RewardItemOpen coroutine, which also chains the
        // next call to this method.
        StartCoroutine(RewardItemOpen());
    }

    /// <summary>
    /// 報酬のタイプに応じた画像を代入する
    /// </summary>
    void SetRewardItemSprite(GetItemData getItemdata ,Image img, Text txt, int index) {
        // Cleared first so that nothing from a previous reward stays visible if a lookup fails.
        txt.text = string.Empty;
        img.sprite = null;

        //報酬が、カードの場合
        if(getItemdata.type == "CARD") {
            // For a card, the slot gets the generic Card sprite, and the card image with the same
            // index shows a CardStatus built from the reward id.
            img.sprite = Card;
            ClearCardImage[index].gameObject.SetActive(true);
            ClearCardImage[index].cardStatus = new CardStatus(getItemdata.id, 1, 0);
        } else {
            img.sprite = SingletonMonoBehaviour<ItemDataManager>.Instance.GetImage(getItemdata.type, getItemdata.id);
        }

        
        // Restores the colour, because RewardItemOpen set it to clear while the effect was
        // playing.
        img.color = Color.white;
        
        // Shows the amount with a multiplication sign; for example, num 200 gives "×200".
        txt.text = "×" + getItemdata.num.ToString();
   }
    private System.Collections.IEnumerator RewardItemOpen() {

        //円形エフェクトが出ている最中の立ち絵をみえなくするために一時的に透明化
        ClearRewardImageIcon[nowOpenCnt].sprite = null;
        ClearRewardImageIcon[nowOpenCnt].color = Color.clear;

        //前の報酬演出が終わるまで待機
        yield return new WaitForSeconds(spriteSetTime);
        // Read after the wait; nowOpenCnt has not changed yet, because only this coroutine and the
        // skip path touch it.
        Image img = ClearRewardImageIcon[nowOpenCnt];    //現在表示用Imageを代入
        Text txt = ClearRewardNumberText[nowOpenCnt];     //個数表示用テキストを代入

        SetRewardItemSprite(rewardData[nowOpenCnt], img, txt, nowOpenCnt);
        // Must advance before the next RewardOpenAnimation, which reads nowOpenCnt for its effect
        // position.
        nowOpenCnt++;

        //次の演出描画するまでの間
        yield return new WaitForSeconds(nextEffDelayTime);
        // With 3 rewards, slots fill at about 1.2, 2.3 and 3.4 seconds after Start, and
        // isAllOpenEnd is set at 3.7 seconds. The !isAllOpenEnd check keeps the chain from
        // continuing after a skipping tap.
        if(nowOpenCnt < rewardItemNum && !isAllOpenEnd)
        {
            RewardOpenAnimation();
        }
        else
        {
            isAllOpenEnd = true;
        }
    }

    /// デバッグ用のダミーデータ
    void SetDebugData(List<W_Reward> rewardLst,int itemNum) {
        // Appends itemNum gold rewards of 200 each to the given list.
        Debug.Log("データ無し！::ダミーデータを設定して表示");
        W_Reward reward = new W_Reward();
        reward.type = "GOLD";
        reward.num = 200;
        reward.id = -1;
        for (int i = 0; i < itemNum; i++)
        {
            rewardLst.Add(reward);
        }
    }

    Vector3 GetEffectPos() {
        // Valid only while nowOpenCnt is 0 to 4, matching the five entries of the list.
        return effPosLst[nowOpenCnt];
    }

    /// <summary>
    /// 画面がタップされた
    /// </summary>
    bool IsTapped()
    {
        // True only on the frame mouse button 0 is released.
        return Input.GetMouseButtonUp(0);
    }

    /// <summary>
    /// 指定の状態に遷移
    /// </summary>
    void DelayChangeState( kState kState , float delay )
    {
        // Runs as a coroutine, so the state change happens after delay seconds rather than
        // immediately.
        StartCoroutine( ChangeState(kState, delay) );
    }

    System.Collections.IEnumerator ChangeState( kState kState , float delay )
    {
        // Switches to Idle first, whose update does nothing, so WaitTap's update does not keep
        // firing while the delay runs.
        m_stateMachine.ChangeState( kState.Idle );
        yield return new WaitForSeconds( delay );
        m_stateMachine.ChangeState( kState );
    }
}
