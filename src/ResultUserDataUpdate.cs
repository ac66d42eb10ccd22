/*
 * Plays a post-battle result screen on Unity UI: three panels fade in one after another, showing
 * gold earned, job experience with a filling gauge, and a checkmark list of records, and then a
 * completion callback fires. Init stores the reward and the records and builds a StateMachine; its
 * Init state computes every before and after value up front, including the job level reached, and
 * assigns the new level and total to the user's job status. StartEff starts the chain. States hand
 * off through tween callbacks and DelayChangeState, while Update drives the handlers that count
 * numbers and poll for taps. A tap jumps to AllEffSkip, which shows the final values at once.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;


using UnityEngine;
using UnityEngine.UI;

public class ResultUserDataUpdate : MonoBehaviour
{
    /// <summary>
    /// Idle has no handlers; DelayChangeState parks the machine there while waiting, so no counter
    /// runs and taps are ignored during each pause.
    /// </summary>
    private enum kState
    {
        Init,
        EffStart,
        GoldEffStart,
        JobExpEffStart,
        RecordEffStart,
        AllEffSkip,
        SetUpExpBarUp,
        ExpBarUpToFull,
        ExpBarUp,
        LvUp,
        End,
        Idle,
    }

    [SerializeField]
    private Text getGoldValueTxt = null;
    [SerializeField]
    private Text remainJobExpValue = null;
    [SerializeField]
    private Text nextLvEXPValueTxt = null;
    [SerializeField]
    private GameObject slashTxtObj = null;
    [SerializeField]
    private Image getJobExpGaugeImg = null;
    [SerializeField]
    private List<Text> battleRecordTxtLst = new List<Text>();
    [SerializeField]
    private List<Image> battleRecordCheckImgLst = new List<Image>();
    [SerializeField]
    private CanvasGroup GetGoldCanvasGroup = null;
    [SerializeField]
    private CanvasGroup JobExpCanvasGroup = null;
    [SerializeField]
    private CanvasGroup recordCanvasGroup = null;
    [SerializeField]
    private LevelUp Levelup = null;

    /// <summary>
    /// Length of the current count-up, which PlayAddValueAnim reads through endTime: 1 s for gold,
    /// then 0.3 from SetUpExpBarUp, and it is overwritten by each bar tween's computed length.
    /// </summary>
    float durationTime = 1f;

    int nowJobLevel;		//現在の職業レベル
	int nowTotalJobExp;		//現在の職業経験値
	int getJobExp;			//獲得職業経験値
	/// <summary>
	/// Reduced by each level's requirement as ExpBarUpToFull fills the bar, so after that loop it
	/// holds the experience into the final level.
	/// </summary>
	int afterAddExp;		//スキップ時の値を取らない経験値
	/// <summary>
	/// Stays at nowJobExp plus getJobExp, so AllEffSkipProc can rebuild the remainder however many
	/// levels the animation already subtracted.
	/// </summary>
	int	afterAddExpSkip;	//スキップ時の値をとってる経験値
	int afterAddJobLv;		//加算後の職業レベル
	/// <summary>
	/// Level the gauge currently shows; it starts at nowJobLevel and steps up once per full bar.
	/// </summary>
	int	lvUpNowLv;			//レベルアップ演出時の現在レベル
	int	maxLv;				//最大レベル
    int nowJobExp;			//現在の職業経験値(職業レベルに合わせてる)
	int nextJobLvExp;		//次の職業レベルまでの値
	int getGold;			//獲得ゴールド

    /// <summary>
    /// Time window shared by every count-up; it is set when a counting state starts and compared
    /// with Time.time on each update.
    /// </summary>
    float startTime;
    float endTime;

    /// <summary>
    /// One flag per record, in the same order as m_recordLst and battleRecordCheckImgLst; true
    /// marks a status-2 record whose check mark is animated in.
    /// </summary>
    List<bool>	firstClearFlgLst = new List<bool>();
    List<JobLevelData> jobLvDataLst = new List<JobLevelData>();

    /// <summary>
    /// Gates the per-update count-up. It is set when counting may begin and cleared in the count's
    /// completion callback, so the final value and the next state change happen once.
    /// </summary>
    bool isAddStart;
    List<BattleRecordList> m_recordLst = new List<BattleRecordList>();
    RewardQST1220 m_reward;

    private StateMachine<kState> m_stateMachine = new StateMachine<kState>();
    System.Action m_endCallback;

    /// <summary>
    /// Gauge fill per second for one level gained; calcExpUpDuration multiplies it by the levels
    /// still to gain, and bar tweens never last less than 0.4 s.
    /// </summary>
    float m_expBar_UpSpeed = 1f;
    float m_expBar_UpDurationMin = 0.4f;
    bool isAllSkip;             //スキップボタン押したか
    JOB_TYPE	nowJobType;		//現在の職業種
    /// <summary>
    /// Lets the skip path avoid opening a second popup when the level-up state has already run.
    /// </summary>
    bool isOpenLvUp;            //レベルアップポップアップ開いたか
    AbstractGoTween	expFullUpTween;
	AbstractGoTween expUpTween;
 
    //----初期化----
    public void Init( RewardQST1220 reward, List<BattleRecordList> recordLst, System.Action endCallBack )
    {
        m_reward = reward;
        m_recordLst = recordLst;
        m_endCallback = endCallBack;
        InitStateMachene();
    }

    //----ステートマシン処理----
    void InitStateMachene()
    {
        m_stateMachine.ClearStateMachine();
        // Init hides the panels, computes every value and then waits in Idle until StartEff is
        // called.
        m_stateMachine.AddState( kState.Init, () =>
        {
            ClearCanvasAlpha();
            InitResultData();
            m_stateMachine.ChangeState( kState.Idle );
        });
        m_stateMachine.AddState( kState.EffStart, () =>
        {
            m_stateMachine.ChangeState( kState.GoldEffStart );
        });
        m_stateMachine.AddState( kState.GoldEffStart, () =>
        {
            OpenResultProc( GetGoldCanvasGroup, () =>
            {
                isAddStart = true;
            });
            // The count's clock starts here at entry, so the 0.3 s fade-in is part of the 1 s
            // window, and the gold number appears partway up once counting begins.
            startTime = Time.time;
            endTime = startTime + durationTime;
        }, () =>
        {
            // Counts gold from 0 to getGold once the fade has finished; a tap at any point here
            // jumps to the skip state.
            if( !IsAllSkip() )
            {
                if( isAddStart )
                {
                    PlayAddValueAnim( getGoldValueTxt, 0, getGold, durationTime, () =>
                    {
                        isAddStart = false;
                        if( IsAllSkip() )
                        {
                            return;
                        }
                        // DelayChangeState parks the machine in Idle at once, which stops this
                        // handler from counting or reacting to taps during the 0.3 s pause.
                        DelayChangeState( kState.JobExpEffStart, 0.3f );
                    });
                }
            }
            if( IsTapped() )
            {
                m_stateMachine.ChangeState( kState.AllEffSkip );
            }
        });
        m_stateMachine.AddState( kState.JobExpEffStart, () =>
        {
            OpenResultProc( JobExpCanvasGroup, () =>
            {
                if( IsAllSkip() )
                {
                    return;
                }
                // At max level the gauge already shows MAX from InitNowJobExp, so the bar phase is
                // skipped.
                if( nowJobLevel >= maxLv )
                {
                    DelayChangeState( kState.RecordEffStart, 0.3f );
                }
                else
                {
                    m_stateMachine.ChangeState( kState.SetUpExpBarUp );
                }
            });
        }, () =>
        {
            if( IsTapped() )
            {
                m_stateMachine.ChangeState( kState.AllEffSkip );
            }
        });
        m_stateMachine.AddState( kState.SetUpExpBarUp, () =>
        {
            durationTime = 0.3f;
            isAddStart = true;
            // While the displayed level is below the target level, the bar makes a full pass;
            // otherwise it makes a final partial fill.
            if( lvUpNowLv < afterAddJobLv )
            {
                m_stateMachine.ChangeState( kState.ExpBarUpToFull );
            }
            else
            {
                m_stateMachine.ChangeState( kState.ExpBarUp );
            }
            // endTime is computed after ChangeState, so it uses durationTime as it stands at that
            // point, which the bar entry actions also reassign.
            startTime = Time.time;
            endTime = startTime + durationTime;
        });
        m_stateMachine.AddState( kState.ExpBarUp, () =>
        {
            PlayExpBarUpAnim( () =>
            {
                if( IsAllSkip() )
                {
                    return;
                }
                // If a level was gained overall, the popup is shown before the record panel;
                // otherwise the flow goes straight to the records.
                if( nowJobLevel != afterAddJobLv )
                {
                    DelayChangeState( kState.LvUp, 0.7f );
                }
                else
                {
                    DelayChangeState( kState.RecordEffStart, 0.3f );
                }
            });
        }, () =>
        {
            if( !IsAllSkip() )
            {
                if( isAddStart )
                {
                    // Counts the remaining-exp label from the level's starting value to the final
                    // remainder; after a level-up both values are relative to the new level,
                    // because ExpBarUpToFull reset nowJobExp and reduced afterAddExp.
                    PlayAddValueAnim( remainJobExpValue, nowJobExp, afterAddExp, durationTime, () =>
                    {
                        isAddStart = false;
                        if( IsAllSkip() )
                        {
                            return;
                        }
                    });
                }
            }
            if( IsTapped() )
            {
                m_stateMachine.ChangeState( kState.AllEffSkip );
            }
        });
        m_stateMachine.AddState( kState.ExpBarUpToFull, () =>
        {
            PlayExpBarAllUpAnim( () =>
            {
                if( IsAllSkip() )
                {
                    return;
                }
                // Example: level 3 with 80 of 200, gaining 150, with target level 4. afterAddExp
                // 230 becomes 30, the gauge resets, nextJobLvExp becomes level 4's requirement,
                // and SetUpExpBarUp then fills to 30 over that requirement.
                lvUpNowLv++;
                afterAddExp -= nextJobLvExp;
                // Reaching the table's highest level ends the bar phase here and shows MAX instead
                // of numbers.
                if( lvUpNowLv >= maxLv )
                {
                    nowJobExp = 0;
                    nextLvEXPValueTxt.text = "MAX";
                    remainJobExpValue.gameObject.SetActive( false );
                    slashTxtObj.SetActive( false );
                    getJobExpGaugeImg.fillAmount = 1f;
                    DelayChangeState( kState.LvUp, 0.7f );
                }
                else
                {
                    nextJobLvExp = jobLvDataLst.Find( data => data.LV == lvUpNowLv ).EXP;
                    getJobExpGaugeImg.fillAmount = 0f;
                    nextLvEXPValueTxt.text = nextJobLvExp.ToString();

                    nowJobExp = 0;
                    m_stateMachine.ChangeState( kState.SetUpExpBarUp );
                }
            });
        }, () =>
        {
            if( !IsAllSkip() )
            {
                if( isAddStart )
                {
                    // The label counts toward the whole afterAddExp, which can exceed this level's
                    // requirement, while the bar only fills to full.
                    PlayAddValueAnim( remainJobExpValue, nowJobExp, afterAddExp, durationTime, () =>
                    {
                        isAddStart = false;
                        if( IsAllSkip() )
                        {
                            return;
                        }
                    });
                }
            }
            if( IsTapped() )
            {
                m_stateMachine.ChangeState( kState.AllEffSkip );
            }
        });
        m_stateMachine.AddState( kState.RecordEffStart, () =>
        {
            OpenResultProc( recordCanvasGroup, () =>
            {
                if( IsAllSkip() )
                {
                    return;
                }
                // Check marks animate only after the record panel has faded in, and End follows
                // 0.2 s after the last one.
                PlayBattleRecordAnim( () =>
                {
                    if( IsAllSkip() )
                    {
                        return;
                    }
                    DelayChangeState( kState.End, 0.2f );
                });
            });
        }, () =>
        {
            if( IsTapped() )
            {
                m_stateMachine.ChangeState( kState.AllEffSkip );
            }
        });
        m_stateMachine.AddState( kState.AllEffSkip, () =>
        {
            // Setting the flag first makes every pending tween or popup callback that checks
            // IsAllSkip return or take its skip branch, so the normal chain does not continue.
            isAllSkip = true;
            AllEffSkipProc( () =>
            {
                // The popup still opens after a skip when a level was gained and it has not yet
                // been shown; otherwise the screen finishes.
                if( nowJobLevel != afterAddJobLv && !isOpenLvUp )
                {
                    DelayChangeState( kState.LvUp, 0.7f );
                }
                else
                {
                    DelayChangeState( kState.End, 0.2f );
                }
            });
        });
        m_stateMachine.AddState( kState.LvUp, () =>
        {
            OpenLvUpPopUp( () =>
            {
                // In the normal flow the popup sits between the exp and record panels, so closing
                // it resumes with the records; after a skip everything is already shown.
                if( IsAllSkip() )
                {
                    DelayChangeState( kState.End, 0.2f );
                }
                else
                {
                    DelayChangeState( kState.RecordEffStart, 0.5f );
                }
            });
        });
        m_stateMachine.AddState(kState.End, () =>
        {
            if( m_endCallback != null)
            {
                m_endCallback();
                m_stateMachine.ChangeState(kState.Idle);
            }
        });
        m_stateMachine.AddState( kState.Idle, null );
        // Starts the machine in Init, which computes the result values and then waits in Idle.
        m_stateMachine.ChangeState( kState.Init );
    }

    //----更新----
    void Update()
    {
        m_stateMachine.UpdateStateMachine();
    }

    //----バトルリザルトを開く----
    void OpenResultProc( CanvasGroup canvasGroup, System.Action endCallBack )
    {
        // Fades a panel's alpha to 1 over 0.3 s from the 0 set by ClearCanvasAlpha; the callback
        // runs when the tween completes.
        Go.to( canvasGroup, 0.3f, new GoTweenConfig()
            .floatProp( "alpha", 1f ) )
            .setOnCompleteHandler( ( cmp ) =>
            {
                if( endCallBack != null )
                {
                    endCallBack();
                }
            });
    }

    //----アニメーション処理----
    void PlayBattleRecordAnim( System.Action endCallBack )
    {
        bool isFirst = false;
        GoTweenFlow tween = new GoTweenFlow();
        int order = 0;
        // Only status-2 records, flagged in InitResultData, are animated; their check marks start
        // transparent at zero scale.
        for ( int i = 0; i < firstClearFlgLst.Count; i++ )
        {
            if( firstClearFlgLst[i] )
            {
                isFirst = true;
                Image battleImg = battleRecordCheckImgLst[i];
                float delay = 0.4f;
                // Start offsets are 0 for the first mark and then 0.4 times (order + 1), so marks
                // begin at 0, 0.8, 1.2 and 1.6 s, and each lasts 0.4 s.
                float duration = delay * ( order + 1 );
                if( order == 0 )
                {
                    duration = 0;
                }
                order++;
                tween.insert( duration, new GoTween( battleImg , delay, new GoTweenConfig()
                    .colorProp("color", Color.white ) ) );
                tween.insert( duration, new GoTween( battleImg.transform , delay, new GoTweenConfig()
                    .scale( 1, false ).setEaseType( GoEaseType.BackOut ) ) );
            }
        }
        // With nothing to animate, the empty flow is destroyed and the callback runs at once, so
        // the state chain still advances.
        if(!isFirst)
        {
            if( tween != null )
            {
                tween.destroy();
            }
            if( endCallBack != null )
            {
                endCallBack();
            }
        }
        else
        {
            tween.setOnCompleteHandler( ( cmp ) =>
            {
                if( tween != null )
                {
                    tween.destroy();
                }
                if( endCallBack != null )
                {
                    endCallBack();
                }
            });
            tween.play();
        }
    }
 
    void PlayAddValueAnim( Text txt, float startVal, float endVal , float duration , System.Action endCallBack = null )
    {
        // Linear count by the time elapsed since startTime. For example, counting from 80 to 230
        // over 0.3 s shows 155 at 0.15 s, and f0 rounds to a whole number. The shared endTime, not
        // duration, decides the end.
        if( Time.time < endTime )
        {
            float time = ( Time.time - startTime ) / duration;
            float val = ( endVal - startVal ) * time + startVal;
            txt.text = val.ToString( "f0" );
        }
        else
        {
            // Past endTime the exact end value is written and the callback fires, and it fires
            // again on every later call, which is why callers clear isAddStart inside it.
            txt.text = endVal.ToString();
            if( endCallBack != null )
            {
                endCallBack();
            }
        }
    }

    /// <summary>
	/// 経験値バー上昇アニメーションを再生
	/// </summary>
	void PlayExpBarUpAnim( System.Action endCallBack )
	{
		// Destroying the previous tween keeps two tweens from driving fillAmount at once.
		if( expUpTween != null )
		{
			expUpTween.destroy();
		}
		// Requirement for the level now shown, re-read because ExpBarUpToFull may have advanced
		// lvUpNowLv.
		nextJobLvExp = jobLvDataLst.Find( data => data.LV == lvUpNowLv ).EXP;
		float toVal = 0;
		if( lvUpNowLv >= maxLv )
		{
			toVal = 1f;
			Debug.Log( "レベルマックスになった！" );
		}
		else
		{
			// Fraction of this level's requirement; for example, 30 of 300 fills to 0.1.
			toVal = ( float )afterAddExp / ( float )nextJobLvExp;
		}

		durationTime = calcExpUpDuration( lvUpNowLv, afterAddJobLv, getJobExpGaugeImg.fillAmount, toVal );

		expUpTween = Go.to( getJobExpGaugeImg, durationTime, new GoTweenConfig()
			.floatProp( "fillAmount", toVal )
			.onComplete( tween =>
			{
				if( endCallBack != null )
				{
					endCallBack();
				}
			}));
	}

    /// <summary>
	/// 経験値バー最大上昇アニメーション再生
	/// </summary>
	void PlayExpBarAllUpAnim( System.Action endCallBack )
	{
		if( expFullUpTween != null )
		{
			expFullUpTween.destroy();
		}
		durationTime = calcExpUpDuration( lvUpNowLv, afterAddJobLv, getJobExpGaugeImg.fillAmount, 1f );

		expFullUpTween = Go.to( getJobExpGaugeImg, durationTime, new GoTweenConfig()
			.floatProp( "fillAmount", 1f )
			.onComplete( tween =>
			{
				if( endCallBack != null )
				{
					endCallBack();
				}
			}));
	}

    //----スキップ処理----
    void AllEffSkipProc( System.Action endCallBack )
    {
        // Shows all three panels almost at once and writes the final gold.
        Go.to( GetGoldCanvasGroup, 0.02f, new GoTweenConfig()
            .floatProp( "alpha", 1f ) );
        getGoldValueTxt.text = getGold.ToString();

        Go.to( JobExpCanvasGroup, 0.02f, new GoTweenConfig()
            .floatProp( "alpha", 1f ) );
        // Running bar tweens are stopped before fillAmount is set directly, so they cannot
        // overwrite the final value.
        if( expFullUpTween != null )
        {
            expFullUpTween.destroy();
        }
        if( expUpTween != null )
        {
            expUpTween.destroy();
        }
        if( afterAddJobLv >= maxLv )
        {
            nextLvEXPValueTxt.text = "MAX";
            remainJobExpValue.gameObject.SetActive( false );
            slashTxtObj.SetActive( false );
            getJobExpGaugeImg.fillAmount = 1f;
        }
        else
        {
            // The animated full-bar passes may already have reduced afterAddExp, so the remainder
            // is rebuilt from afterAddExpSkip by subtracting each requirement from nowJobLevel up
            // to afterAddJobLv - 1; for example, 230 minus level 3's 200 leaves 30 of level 4's
            // requirement.
            if( nowJobLevel < afterAddJobLv )
            {
                nextJobLvExp = jobLvDataLst.Find( data => data.LV == afterAddJobLv ).EXP;
                afterAddExp = afterAddExpSkip;
                for ( int i = nowJobLevel ; i < afterAddJobLv ; i++ )
                {
	                afterAddExp -= jobLvDataLst.Find( x => x.LV == i ).EXP;
                }
            }
            // With no level gained, nextJobLvExp and afterAddExp keep the values set during
            // initialisation.
            nextLvEXPValueTxt.text = nextJobLvExp.ToString();
            remainJobExpValue.text = afterAddExp.ToString();
            getJobExpGaugeImg.fillAmount = ( float )afterAddExp / ( float )nextJobLvExp;
        }

        Go.to( recordCanvasGroup, 0.02f, new GoTweenConfig()
            .floatProp( "alpha", 1f ) );

        // Final check marks: statuses 1 and 2 are both shown in full. battleRecordCheckImgLst
        // needs at least as many entries as m_recordLst.
        for ( int i = 0 ; i < m_recordLst.Count ; i++ )
        {
            Image battleImg = battleRecordCheckImgLst[i];
            if( m_recordLst[i].status == 1 || m_recordLst[i].status == 2 )
            {
                battleImg.gameObject.SetActive( true );
                battleImg.color = Color.white;
                battleImg.transform.localScale = new Vector3( 1, 1, 1 );
            }
            else
            {
                battleImg.gameObject.SetActive( false );
            }
        }
        if( endCallBack != null )
        {
            endCallBack();
        }
    }

    //----経験値バー上昇時間計算----
    float calcExpUpDuration( int beforeLv, int afterLv, float startFillAmount, float endFillAmount )
    {
        // Speed scales with the levels still to gain, so multi-level climbs fill faster. From
        // level 3 to 5 the speed is 2, so filling 0.4 to 1 takes 0.3 s, which is raised to the 0.4
        // s minimum; one level filling 0.1 to 1 takes 0.9 s.
        int lvDiff = afterLv - beforeLv;
        float speed = m_expBar_UpSpeed * Mathf.Max( lvDiff, 1 );
        float duration = ( endFillAmount - startFillAmount ) / speed;
        return Mathf.Max( duration, m_expBar_UpDurationMin );
    }

    //----ステート遷移----
    public void StartEff()
    {
        // Called after Init once the screen should start playing; EffStart leads straight to the
        // gold panel.
        m_stateMachine.ChangeState( kState.EffStart );
    }
    bool IsTapped()
    {
        // True on the frame the primary mouse button is released.
        return Input.GetMouseButtonUp( 0 );
    }
    bool IsAllSkip()
    {
        return isAllSkip;
    }
 
    //----初期表示----
    void ClearCanvasAlpha()
    {
        // Panels start invisible so OpenResultProc and AllEffSkipProc can bring them in.
        GetGoldCanvasGroup.alpha = 0f;
        JobExpCanvasGroup.alpha = 0f;
        recordCanvasGroup.alpha = 0f;
    }

     /// <summary>
	/// クエスト終了時用：プレイヤーが持つデータを爆更新
	/// </summary>
    void InitResultData()
    {
        // Without a reward both values are zero; with one, only the first j_exp entry is read, so
        // that entry must exist.
        if( m_reward != null )
        {
            getGold = m_reward.gold;
            getJobExp = m_reward.j_exp[0].exp;
        }
        else
        {
            getGold = 0;
            getJobExp = 0;
        }

        getGoldValueTxt.text = "0";

        firstClearFlgLst.Clear();

        // Both UI lists are indexed by record position, so each needs at least m_recordLst.Count
        // entries.
        for( int i = 0 ; i < m_recordLst.Count ; i++ )
        {
            battleRecordTxtLst[i].gameObject.SetActive( true );
            battleRecordTxtLst[i].text = m_recordLst[i].name;
            Image battleImg = battleRecordCheckImgLst[i];
            battleImg.gameObject.SetActive( true );
            switch( m_recordLst[i].status )
            {
                // Status 1 shows the check as it is without animation; status 2 hides it with a
                // clear colour and zero scale so it can be animated in; any other status shows no
                // check.
                case 1:
                    battleImg.color = Color.white;
                    firstClearFlgLst.Add( false );
                    break;
                case 2:
                    battleImg.color = Color.clear;
                    battleImg.transform.localScale = new Vector3( 0, 0, 0 );
                    firstClearFlgLst.Add( true );
                    break;
                default:
                    battleImg.gameObject.SetActive( false );
                    firstClearFlgLst.Add( false );
                    break;
            }
        }
        InitJobData();
    }

    /// <summary>
	/// 職業データ初期化
	/// </summary>
	void InitJobData()
	{
		// Job id comes from the deck whose deck_id matches the selected deck.
		int nowJobID = SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.Find(x => x.deck_id == SingletonMonoBehaviour<UserData>.Instance.NowSelectDeckID).job_id;
		nowJobType = JOB_TYPE.COMMON;
		// Ids are grouped by tens: 10–19 fighter, 20–29 ninja, 30–39 elf and 40–49 priest, and any
		// other id stays COMMON. For example, 23 maps to NINJA.
		if( nowJobID >= 10 && nowJobID < 20 )
		{
			nowJobType = JOB_TYPE.FIGHTER;
		}
		else if( nowJobID >= 20 && nowJobID < 30 )
		{
			nowJobType = JOB_TYPE.NINJA;
		}
		else if( nowJobID >= 30 && nowJobID < 40 )
		{
			nowJobType = JOB_TYPE.ELF;
		}
		else if( nowJobID >= 40 && nowJobID < 50 )
		{
			nowJobType = JOB_TYPE.PRIEST;
		}

		// Order matters: InitValueOfAfterAddExp reads nowJobExp, nextJobLvExp, maxLv and the level
		// table that are set here.
		InitNowJobExp( nowJobID, nowJobType );

		InitValueOfAfterAddExp();
	}

    /// <summary>
	/// 現在のジョブレベルを初期化
	/// </summary>
	public void InitNowJobExp( int jobid, JOB_TYPE jobtype )
	{
		NowJOBStatus userJobStatus = SingletonMonoBehaviour<UserData>.Instance.NowJobStatus.Find(x => x.Jobid == jobid);

		nowTotalJobExp = userJobStatus.JobExp;
		nowJobLevel = userJobStatus.Joblevel;

		// Level table restricted to this job type; each row's EXP is what that level needs to
		// reach the next, which is how the sums below use it.
		this.jobLvDataLst = JOBLEVELSTATUS.JobLvDic.Where( it => it.JOBTYPE == jobtype ).ToList();
        int expTotal = 0;
		// Subtracts the requirements of all lower levels from the stored total; for example, level
		// 3 with a total of 330, and levels 1 and 2 needing 100 and 150, leaves 80. Every level
		// from 1 to nowJobLevel must be in the table.
		for ( int i = 1 ; i < nowJobLevel ; i++ )
		{
			expTotal += jobLvDataLst.Find( x => x.LV == i ).EXP;
		}
        nowJobExp = nowTotalJobExp - expTotal;
        nextJobLvExp = jobLvDataLst.Find( x => x.LV == nowJobLevel ).EXP;
        // The highest LV in the table counts as max; at or above it the gauge is full and only MAX
        // is shown.
        maxLv = jobLvDataLst.Max( data => data.LV );
        if( nowJobLevel >= maxLv )
        {
            getJobExpGaugeImg.fillAmount = 1f;
            nextLvEXPValueTxt.text = "MAX";
            remainJobExpValue.gameObject.SetActive( false );
            slashTxtObj.SetActive( false );
        }
        else
        {
            getJobExpGaugeImg.fillAmount = ( float )nowJobExp / ( float )nextJobLvExp;
            nextLvEXPValueTxt.text = nextJobLvExp.ToString();
            remainJobExpValue.text = nowJobExp.ToString();
        }
	}


/// <summary>
	/// 経験値加算後の値を初期化
	/// </summary>
	void InitValueOfAfterAddExp()
	{
		// Experience into the current level after the reward; reaching its requirement means at
		// least one level-up.
		afterAddExp = nowJobExp + getJobExp;
		afterAddExpSkip = afterAddExp;
		afterAddJobLv = 0;

		if( afterAddExp >= nextJobLvExp &&
			nowJobLevel < maxLv )
		{
			int expTotal = 0;
			// Lifetime total after the reward, which is compared below with the cumulative
			// requirements.
			int afterAddExpTotal = nowTotalJobExp + getJobExp;
			// Treats list order as level order: the first cumulative total above the new total exp
			// gives the level; reaching the last row gives the max level.
			for ( int i = 1 ; i <= this.jobLvDataLst.Count ; i++ )
			{
				// The comparison is strict, so a total exactly equal to a cumulative sum already
				// counts as the next level. With requirements 100, 150, 200 and 300, the sums are
				// 100, 250, 450 and 750, so a new total of 480 gives level 4, and a total of 450
				// also gives level 4.
				expTotal += jobLvDataLst[i-1].EXP;
				if( i == jobLvDataLst.Count )
				{
					afterAddJobLv = i;
					break;
				}
				else if( expTotal > afterAddExpTotal )
				{
					afterAddJobLv = i;
					break;
				}
			}
		}
		else
		{
			afterAddJobLv = nowJobLevel;
		}
		// The gauge animation starts from the old level and climbs toward afterAddJobLv.
		lvUpNowLv = nowJobLevel;

        //----加算後の経験値を更新し、データ格納↓----
        int jobID =  SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.Find( x => x.deck_id == SingletonMonoBehaviour<UserData>.Instance.NowSelectDeckID ).job_id;
       // The new level and total are assigned to the job status entry right away, before any
       // animation; nowJobLevel and nowTotalJobExp keep the old values for display.
       NowJOBStatus jobData = SingletonMonoBehaviour<UserData>.Instance.NowJobStatus.Find(data => data.Jobid == jobID);
        jobData.Joblevel = afterAddJobLv;
        jobData.JobExp = nowTotalJobExp + getJobExp;
		//----↑----
    }

    void DelayChangeState( kState kState, float delay )
    {
        StartCoroutine( ChangeState( kState, delay ) );
    }
    IEnumerator ChangeState( kState kState , float delay )
    {
        // kState.Idle binds to the enum member even though the parameter shares the type's name,
        // which C# allows for member access. Parking in Idle first keeps the current state's
        // handler from running during the wait.
        m_stateMachine.ChangeState( kState.Idle );
        yield return new WaitForSeconds( delay );
        m_stateMachine.ChangeState( kState );
    }

    /// <summary>
	/// ^^********************* レベルアップポップアップ出現処理 ********************************
	/// </summary>
	void OpenLvUpPopUp( System.Action endCallBack )
	{
		// The flag is set before opening, so a later skip does not open the popup again;
		// endCallBack is handed to ModalWindow.ModalObject, and the popup receives the job type
		// with the old and new levels.
		isOpenLvUp = true;
		GameObject go = ModalWindow.ModalObject( Levelup.gameObject, "LevelUp", "BG", "CloseBtn", endCallBack );
		LevelUp levUpMod = go.GetComponent<LevelUp>();
		levUpMod.Init( nowJobType, nowJobLevel, afterAddJobLv );
	}
}
