/*
 * Drives the battle result screen as a state machine that Update ticks every frame. One of the
 * Init overloads stores the reward and the battle record list, then rebuilds the states. The
 * machine fills in the header texts and background, starts the record page effect, and waits for a
 * tap. The record page's end callback leads into that wait. A tap either opens the reward
 * confirmation, which fades out the record page, or goes through HardOpen back to whichever scene
 * controller was registered. The SetController overloads should run before the Init state does,
 * because SetBgImg and GotoQuestPage choose their path by which controller is non-null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;

public class BattleResult : MonoBehaviour {

    #region
    [SerializeField]
    private Text difficulityTxt;
	[SerializeField]
	private Text questNameTxt;
	[SerializeField]
	private Text questCodeTxt;
	[SerializeField]
	private Image bgImg;
	[SerializeField]
	private ResultUserDataUpdate recordPage;
	[SerializeField]
	private CanvasGroup recordPageCanvasGroup;
	[SerializeField]
	private RewardConfirmation rewardConfi;
    #endregion

    #region
    /// <summary>
    /// True only when challengeid is 0; it decides which header fields are shown.
    /// </summary>
    private bool isQuest = false;
    /// <summary>
    /// Set only when there is no reward to show, so the reward callback jumps to HardOpen instead
    /// of EffEnd.
    /// </summary>
    private bool isNoReward = false;
    /// <summary>
    /// Set when the reward confirmation finishes, so the next tap in WaitTap leaves the screen
    /// instead of opening the rewards again.
    /// </summary>
    private bool isEndReward = false;
    /// <summary>
    /// Fade length in seconds for hiding the record page, also handed out through GetAlphaFadeSpd.
    /// </summary>
    private const float ALPHA_FADE_SPD = 0.3f;
    #endregion

    #region
    public QuestMainController Questmaincontroller;
	private ChallengeSceneManager challengeSceneManager;
	private AdventurerSceneManager adventurerSceneManager;
	#endregion

	//StateMachine
	private StateMachine<kState> m_stateMachine = new StateMachine<kState>();
	private enum kState {
		Init,
		EffStart,
		EffEnd,
		WaitTap,
		GoToRewardPage,
		GoToQuestLstPage,
		HardOpen,
		/// <summary>
		/// Idle is registered with no callbacks, so it parks the machine while a coroutine or
		/// callback decides the next state.
		/// </summary>
		Idle,
	}

    #region CONTROLL
    public void SetController(QuestMainController questMainController) {
		Questmaincontroller = questMainController;
	}

    public void SetController(ChallengeSceneManager challengeSceneManager) {
		this.challengeSceneManager = challengeSceneManager;
	}

    public void SetController(AdventurerSceneManager adventurerSceneManager) {
        this.adventurerSceneManager = adventurerSceneManager;
    }
    #endregion
    #region LOAD
    RewardQST1220 rewardQST1220;
	List<BattleRecordList> battleRecordList;
    /// <summary>
	/// QST
    /// </summary>
    public void Init(NodeDataQST1220 nodeDataQST1220, int challengeid) {
		rewardQST1220 = nodeDataQST1220.reward;
		battleRecordList = nodeDataQST1220.battle_record_list;
		InitStateMachine(challengeid);
	}

    /// <summary>
	/// CHL
    /// </summary>
    public void Init(NodeDataCHL1220 nodeDataCHL1220, int challengeid) {
		rewardQST1220 = nodeDataCHL1220.reward;
		battleRecordList = nodeDataCHL1220.battle_record_list;
		InitStateMachine(challengeid);
    }

	/// <summary>
	/// Clears every registered state first, so calling Init again rebuilds the machine instead of
	/// adding duplicates; challengeid 0 means a quest result.
	/// </summary>
	private void InitStateMachine(int challengeid = 0) {
		m_stateMachine.ClearStateMachine();

        //戦歴入り口
        m_stateMachine.AddState(kState.Init, () => {
			InitResultCmnData(challengeid);

            //戦歴詳細
            InitRecordPage(() => {
				m_stateMachine.ChangeState(kState.EffEnd);
			});
			rewardConfi.gameObject.SetActive(false);

            //ヘッダ
            SingletonMonoBehaviour<Header>.Instance.Initalize(SingletonMonoBehaviour<UserData>.Instance.Nodehead, "バトルリザルト");
			SetBgImg();
			// Parks in Idle, then enters EffStart after the scene fade time plus 0.2 s (for
			// example, a 0.5 s fade gives 0.7 s), so the effect starts after the screen has faded
			// in.
			DelayChangeState(kState.EffStart, SingletonMonoBehaviour<SceneController>.Instance.FadeTime + 0.2f);
		});

        //演出スタート
		m_stateMachine.AddState(kState.EffStart, () => {
            recordPage.StartEff();
			// Stays in Idle until the record page calls the end callback passed in InitRecordPage,
			// which moves on to EffEnd.
			m_stateMachine.ChangeState(kState.Idle);
		});

        //演出終了
		m_stateMachine.AddState(kState.EffEnd, () => {
			m_stateMachine.ChangeState(kState.WaitTap);
		});

        //戦利品取得ボタン待ちの状態ステート
        m_stateMachine.AddState(kState.WaitTap, null, () => {
            //タップ入力計算
            if (IsTapped()) {
                if (isEndReward) {
                    m_stateMachine.ChangeState(kState.HardOpen);
                } else {
                    m_stateMachine.ChangeState(kState.GoToRewardPage);
                }
            }
        });

        //戦利品ページステート
        m_stateMachine.AddState(kState.GoToRewardPage, () => {
			GotoRewardItemEvent(()=> {
                //戦利品がない場合はカードページ移行
                if (isNoReward) {
                    m_stateMachine.ChangeState(kState.HardOpen);
                }
                else
                {
                    m_stateMachine.ChangeState(kState.EffEnd);
                }
            });
		}, null);


        //クエスト一覧へ戻る
        m_stateMachine.AddState(kState.GoToQuestLstPage, () => {
			// Parking in Idle first means no state callback runs while control is handed back to
			// the calling scene.
			m_stateMachine.ChangeState(kState.Idle);
			GotoQuestLstPage();
		}, null);

        //一覧へ戻る
        m_stateMachine.AddState(kState.HardOpen, () => {
			// HardOpenPopUp calls back at once, so this goes straight to GoToQuestLstPage.
			HardOpenPopUp(() => {
				m_stateMachine.ChangeState(kState.GoToQuestLstPage);
			});
		});

        //アイドル
		m_stateMachine.AddState(kState.Idle, null, null);

        //はじめのステート
		m_stateMachine.ChangeState(kState.Init);
	}

    //クエストの種類、ステージ名を取得する
    private void InitResultCmnData(int challengeid = 0)
    {
        // For example, challengeid 0 shows the Hard or Normal label and the episode code, while 5
        // hides both and shows the raw stage name.
        isQuest = challengeid == 0 ? true : false;

        if (isQuest)
        {
            difficulityTxt.text = SingletonMonoBehaviour<UserData>.Instance.IsHard ? "Hard" : "Normal";
            questCodeTxt.text = QuestMainController.GetEpisodeNumber(SingletonMonoBehaviour<UserData>.Instance.StageName);
            questNameTxt.text = QuestMainController.GetEpisodeText(SingletonMonoBehaviour<UserData>.Instance.StageName);
        }
        else
        {
            difficulityTxt.gameObject.SetActive(false);
            questCodeTxt.gameObject.SetActive(false);
            questNameTxt.text = SingletonMonoBehaviour<UserData>.Instance.StageName;
        }
    }

    //戦歴詳細を表示する
    private void InitRecordPage(Action endCallBack)
    {
        // The alpha goes back to 1 because RecordPageFadeOut may have left it at 0 during an
        // earlier pass.
        recordPage.gameObject.SetActive(true);
        recordPageCanvasGroup.alpha = 1;
        var rewardQST1220Element = rewardQST1220;
        var _battleRecordList = battleRecordList;
        recordPage.Init(rewardQST1220Element, _battleRecordList, endCallBack);
    }

    private void Update() {
		m_stateMachine.UpdateStateMachine();
	}

    //戦利品を表示する
    private void GotoRewardItemEvent(Action endCallBack)
    {
        var reward = rewardQST1220;
        // Both flags are reset on every visit, so a second visit does not reuse an earlier result.
        isNoReward = false;
        isEndReward = false;

        //報酬なしか確認
        if (!IsQuestRewardExist(reward))
        {
            //コールバック時、すぐにルートへ戻すため
            if (endCallBack != null)
            {
                // With no reward, the callback runs synchronously with isNoReward set, and the
                // reward page is never opened.
                isNoReward = true;
                endCallBack();
            }
            return;
        }

        RecordPageFadeOut();
        rewardConfi.gameObject.SetActive(true);
        // Gives the confirmation a back-reference to this result screen.
        rewardConfi.SetBtlResult = this;
        rewardConfi.Init(reward, () => {
            isEndReward = true;
            endCallBack();
        });
    }

    //戦利品の中身があるか判定する
    private bool IsQuestRewardExist(RewardQST1220 reward)
    {
        // Both a null reward and an empty w_reward list count as no reward.
        if (reward == null) return false;
        //アイテム報酬がない場合は、戦利品ページに行かない
        if (reward.w_reward.Count <= 0) return false;
        return true;
    }

    //戦歴詳細を閉じる演出
    private void RecordPageFadeOut()
    {
        // Tweens the alpha from its current value (1 after InitRecordPage) to 0 over
        // ALPHA_FADE_SPD seconds.
        Go.to(recordPageCanvasGroup, ALPHA_FADE_SPD, new GoTweenConfig().floatProp("alpha",0));
    }

    public float GetAlphaFadeSpd()
    {
        return ALPHA_FADE_SPD;
    }

    //クエスト一覧に戻る
    public void GotoQuestLstPage()
    {
        GotoQuestPage();
    }

    //ハード解放ポップアップの表示
    private void HardOpenPopUp(Action endCallBack) {
		if (endCallBack != null) {
			endCallBack();
		}
	}

    //タップ入力
    private bool IsTapped() {
		// True only on the frame the primary mouse button is released.
		if (Input.GetMouseButtonUp(0)) {
			return true;
		}

		return false;
	}

    //SetStateを一手間挟む、どうしても使いたい時にしか使わないこと
    private void DelayChangeState(BattleResult.kState kState, float delay) 
    {
		StartCoroutine(ChangeState(kState, delay));
	}

    //遅延してらステートを変える
	private IEnumerator ChangeState(BattleResult.kState kState, float delay) {
		// Idle holds the machine during the wait, so the previous state's per-frame callback stops
		// running.
		m_stateMachine.ChangeState(BattleResult.kState.Idle);
		yield return new WaitForSeconds(delay);
		m_stateMachine.ChangeState(kState);
	}

    //背景画像を設定する
    private void SetBgImg()
    {
        if (Questmaincontroller)
        {
            // The quest map uses the current page's map sprite at native size, shifted 320 units
            // along x.
            bgImg.sprite = Questmaincontroller.GetPageMapDataDic[Questmaincontroller.NowPageID].GetMapSprite;
            bgImg.SetNativeSize();
            bgImg.transform.localPosition = new Vector3(320, 0);
        }
		//チャレンジからの表示の場合
		else if(challengeSceneManager || adventurerSceneManager)
        {
            // Challenge and adventurer results use map sprite 1, centred; with no controller set,
            // the background is left unchanged.
            bgImg.sprite = QuestUtility.GetQuestMapSprite(1);
            bgImg.SetNativeSize();
            bgImg.transform.localPosition = Vector3.zero;
        }
    }

    //クエスト一覧ページへ
    private void GotoQuestPage()
    {
        // Controllers are checked in a fixed priority order; if none is set, nothing happens and
        // the machine stays in Idle.
        if (Questmaincontroller)
        {
            Questmaincontroller.BackFromResult();
        }
        else if (challengeSceneManager) 
        {
            challengeSceneManager.OnBackButton();
        }
        else if (adventurerSceneManager)
        {
            adventurerSceneManager.OnBack();
        }
    }
    #endregion
}
