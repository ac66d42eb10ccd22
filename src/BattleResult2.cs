/*
 * Drives the post-battle result screen. The Init overloads fill the header, background and quest
 * labels, add the gained job EXP to the user's stored job status, and then start a staged
 * animation. Stage one fades in the gold, gem shard and job EXP panels with counting numbers,
 * stage two shows the battle record checks, and stage three replaces those panels with reward
 * chests. Each stage adds its snap-to-end handler to the shared Completed delegate and sets
 * Tapped, so a screen tap either finishes the running animations or moves on. When Tapped is null
 * a tap leaves the screen, and a level-up popup or a surprise gacha popup can be shown between
 * steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class BattleResult2 : MonoBehaviour
{
    /// <summary>
    /// Limits how many battle records are shown; the three UI arrays below are sized by it, and
    /// both record loops stop after this many entries.
    /// </summary>
    private const int BattleRecordsCount = 3;
    private GS_Reward gs_reward; //間に挟む演出
    /// <summary>
    /// Set once the surprise gacha popup has been opened, so the next pass through BackScene leaves
    /// the screen instead of opening the popup again.
    /// </summary>
    private bool showSurpriseGacha;
    /// <summary>
    /// BackScene checks these three controllers in this order and uses the first one that is set;
    /// if none is set, leaving only hides the screen button.
    /// </summary>
    private QuestMainController Questmaincontroller;
    private ChallengeSceneManager challengeSceneManager;
    private AdventurerSceneManager adventurerSceneManager;

    /// <summary>
    /// Multicast delegate: each running animation adds a handler that destroys its tween and snaps
    /// the UI to final values. It is invoked when a stage's timing chain ends or on a tap and is
    /// then set to null, so each handler runs at most once.
    /// </summary>
    private Action Completed;
    /// <summary>
    /// What a screen tap does at the current stage; null means the next tap goes to BackScene.
    /// </summary>
    private Action Tapped;

    [SerializeField] [Tooltip("背景画像")] private Image bg;
    [SerializeField] [Tooltip("難易度")] private Text difficulty;
    [SerializeField] [Tooltip("エピソード番号")] private Text epidodeNumber;
    [SerializeField] [Tooltip("クエスト名")] private Text questName;
    [SerializeField] [Tooltip("2 ページ目のタイトル")] private GameObject page2Title;

    [SerializeField] [Tooltip("")] private CanvasGroup goldPanel;
    [SerializeField] [Tooltip("")] private Text goldValueText;
    [SerializeField] [Tooltip("")] private CanvasGroup gemShardPanel;// パネルごと表示を切り替えるために CanvasGroup を使用
    [SerializeField] [Tooltip("")] private Text gemShardValueText;
    [SerializeField] [Tooltip("")] private CanvasGroup scorePanel; // パネルごと表示を切り替えるために CanvasGroup を使用
    [SerializeField] [Tooltip("")] private Text jobNameText;
    [SerializeField] [Tooltip("")] private CanvasGroup heroEXPPanel; // パネルごと表示を切り替えるために CanvasGroup を使用
    [SerializeField] [Tooltip("")] private Text heroEXPValueText;
    [SerializeField] [Tooltip("")] private Image heroEXPValueGauge;
    [SerializeField] [Tooltip("")] private CanvasGroup battleRecordPanel; // パネルごと表示を切り替えるために CanvasGroup を使用
    [SerializeField] [Tooltip("")] private Text[] battleRecordTexts = new Text[BattleRecordsCount];
    [SerializeField] [Tooltip("")] private Image[] battleRecordImages = new Image[BattleRecordsCount];
    [SerializeField] [Tooltip("")] private Image[] battleRecordChecks = new Image[BattleRecordsCount];
    [SerializeField] [Tooltip("")] private CanvasGroup rewardPanel;
    [SerializeField] [Tooltip("")] private RectTransform rewardLayout;
    [SerializeField] [Tooltip("")] private BattleResultRewardItem rewardItemPrototype;
    [SerializeField] [Tooltip("")] private LevelUp LevelUpModal;
    [SerializeField] private SurpriseGachaPopup surpriseGachaPopup;

    [Header("画像の参照")]
    [SerializeField] [Tooltip("ゴールドのアイコン画像")] private Sprite goldIcon;
    [SerializeField] [Tooltip("クラフトポイントのアイコン画像")] private Sprite craftPointIcon;
    [SerializeField] [Tooltip("クラフトポイントのアイコン画像")] private Sprite craftPointIcon2;
    [SerializeField] [Tooltip("クラフトポイントのアイコン画像")] private Sprite craftPointIcon3;
    [SerializeField] [Tooltip("チャレンジチケットのアイコン画像")] private Sprite challengeTicketIcon;
    [SerializeField] [Tooltip("クリスタルのアイコン画像")] private Sprite crystalIcon;
    [SerializeField] [Tooltip("クリスタルの欠片のアイコン画像")] private Sprite crystalShardIcon;
    [SerializeField] [Tooltip("アイテムのアイコン画像")] private Sprite itemIcon;

    /// <summary>
    /// Full-screen tap target; Init shows it and it is hidden while popups are open.
    /// </summary>
    private Button screenButton;

    public void SetController(QuestMainController questMainController)
    {
        Questmaincontroller = questMainController;
    }

    public void SetController(ChallengeSceneManager challengeSceneManager)
    {
        this.challengeSceneManager = challengeSceneManager;
    }
    public void SetController(AdventurerSceneManager adventurerSceneManager)
    {
        this.adventurerSceneManager = adventurerSceneManager;
    }

    /// <summary>
    /// Must be called before any Init, because the Init methods use screenButton.
    /// RemoveAllListeners keeps repeated calls from stacking several OnTap handlers on one click.
    /// </summary>
    public void SetScreenButton(Button button)
    {
        screenButton = button;
        if (screenButton)
        {
            screenButton.onClick.RemoveAllListeners();
            screenButton.onClick.AddListener(() => OnTap());
        }
    }


    /// <summary>
    /// Main quest result. Gem shards are passed as 0, so that panel is skipped, and only the first
    /// j_exp entry's exp is used as the EXP gain.
    /// </summary>
    public void Init(NodeDataQST1220 nodeDataQST1220, int challengeid)
    {

        // Resets popup state so a reused component does not carry over a previous gacha reward.
        gs_reward = null;
        showSurpriseGacha = false;

        // バトルリザルト演出
        SingletonMonoBehaviour<Header>.Instance.Initalize(SingletonMonoBehaviour<UserData>.Instance.Nodehead, "バトルリザルト");
        SetBG();
        difficulty.text = SingletonMonoBehaviour<UserData>.Instance.IsHard ? "Hard" : "Normal";
        epidodeNumber.text = QuestMainController.GetEpisodeNumber(SingletonMonoBehaviour<UserData>.Instance.StageName);
        questName.text = QuestMainController.GetEpisodeText(SingletonMonoBehaviour<UserData>.Instance.StageName);
        screenButton.gameObject.SetActive(true);

        // GetJobStatus writes the new EXP into user data, so the old and new totals are taken here
        // and passed on for the animation.
        GetJobStatus(nodeDataQST1220.reward.j_exp[0].exp, out JOB_TYPE job, out int oldEXP, out int newEXP);

        AnimationSetting1(nodeDataQST1220.reward.gold, 0, job, oldEXP, newEXP, nodeDataQST1220.battle_record_list, nodeDataQST1220.reward.w_reward, 1);
    }

    /// <summary>
    /// Challenge variant: hides the difficulty and episode labels, shows StageName as is, and keeps
    /// only the first gs_reward entry so BackScene can show a surprise gacha before leaving.
    /// </summary>
    public void Init(NodeDataCHL1220 nodeDataCHL1220, int challengeid)
    {

        gs_reward = null;
        showSurpriseGacha = false;

        // 報酬表示間に挟む演出 
        if (nodeDataCHL1220.reward.gs_reward != null && nodeDataCHL1220.reward.gs_reward.Count > 0)
        {
            gs_reward = nodeDataCHL1220.reward.gs_reward[0];
        }

        // バトルリザルト演出
        SingletonMonoBehaviour<Header>.Instance.Initalize(SingletonMonoBehaviour<UserData>.Instance.Nodehead, "バトルリザルト");
        SetBG();
        difficulty.gameObject.SetActive(false);
        epidodeNumber.gameObject.SetActive(false);
        questName.text = SingletonMonoBehaviour<UserData>.Instance.StageName;
        screenButton.gameObject.SetActive(true);

        GetJobStatus(nodeDataCHL1220.reward.j_exp[0].exp, out JOB_TYPE job, out int oldEXP, out int newEXP);

        AnimationSetting1(nodeDataCHL1220.reward.gold, 0, job, oldEXP, newEXP, nodeDataCHL1220.battle_record_list, nodeDataCHL1220.reward.w_reward, 1);
    }
    /// <summary>
    /// Sanctuary variant: passes null battle records so that panel is skipped, and uses a fixed gem
    /// shard count of 5 (about 0.3 + 0.83 + 0.25 s of panel time). j_exp falls back to 0 when it is
    /// missing, which makes JobExpAnimation skip its panel.
    /// </summary>
    public void Init2(NodeDataQST1220 nodeDataQST1220, int challengeid) //探索者の聖堂
    {

        gs_reward = null;
        showSurpriseGacha = false;

        SingletonMonoBehaviour<Header>.Instance.Initalize(SingletonMonoBehaviour<UserData>.Instance.Nodehead, "バトルリザルト");
        SetBG();
        difficulty.gameObject.SetActive(false);
        epidodeNumber.gameObject.SetActive(false);
        questName.text = "探索者の聖域";
        screenButton.gameObject.SetActive(true);

        int ke = nodeDataQST1220.reward.j_exp != null && nodeDataQST1220.reward.j_exp.Count > 0 ? nodeDataQST1220.reward.j_exp[0].exp : 0;
        GetJobStatus(ke, out JOB_TYPE job, out int oldEXP, out int newEXP);

        AnimationSetting1(nodeDataQST1220.reward.gold, 5, job, oldEXP, newEXP, null, nodeDataQST1220.reward.w_reward, 1);
    }


    /// <summary>
    /// Maps the deck's job id to a job by tens: 10–19 fighter, 20–29 ninja, 30–39 elf and 40–49
    /// priest, while any other id stays fighter; for example, id 23 gives NINJA. It then adds gain
    /// to the job's stored EXP and writes back the new total and its level, so user data is already
    /// updated when the animation starts.
    /// </summary>
    private void GetJobStatus(int gain, out JOB_TYPE job, out int oldEXP, out int newEXP)
    {
        // Finds the currently selected deck, then finds the job status entry with that deck's job
        // id.
        var jobId = SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.Find(x => x.deck_id == SingletonMonoBehaviour<UserData>.Instance.NowSelectDeckID).job_id;
        var nowJobStatus = SingletonMonoBehaviour<UserData>.Instance.NowJobStatus.Find(data => data.Jobid == jobId);
        job = JOB_TYPE.FIGHTER;

        if (jobId >= 10 && jobId < 20)
        {
            job = JOB_TYPE.FIGHTER;
        }
        else if (jobId >= 20 && jobId < 30)
        {
            job = JOB_TYPE.NINJA;
        }
        else if (jobId >= 30 && jobId < 40)
        {
            job = JOB_TYPE.ELF;
        }
        else if (jobId >= 40 && jobId < 50)
        {
            job = JOB_TYPE.PRIEST;
        }

        // Captured before the write below, so the animation can count up from the old total.
        oldEXP = nowJobStatus.JobExp;
        newEXP = oldEXP + gain;

        // Only the level is stored; the EXP within the level is discarded.
        GetLevelAndExp(job, newEXP, out int newLevel, out int newExp);

        nowJobStatus.Joblevel = newLevel;
        nowJobStatus.JobExp = newEXP;
    }

    /// <summary>
    /// Stage one. Each helper starts its own tween flow at the running delay and returns how long
    /// it takes, so the panels appear one after another. For example, 600 gold returns 0.3 + 1.25 +
    /// 0.25 = 1.8, so from a starting delay of 1 the next panel starts at 2.8.
    /// </summary>
    private void AnimationSetting1(int gold, int gemShard, JOB_TYPE job, int oldEXP, int newEXP, List<BattleRecordList> battleRecords, List<W_Reward> wRewards, float delay)
    {
        delay += GoldAnimation(gold, delay);
        delay += GemShardAnimation(gemShard, delay);
        delay += JobExpAnimation(job, oldEXP, newEXP, delay);

        // Levels before and after the gain; if the level went up, the popup is inserted before
        // stage two.
        GetLevelAndExp(job, oldEXP, out int oldLevel, out int _);
        GetLevelAndExp(job, newEXP, out int newLevel, out int _);

        if (newLevel > oldLevel)
        {
            // Waits 0.75 s after the last panel finishes before opening the popup.
            var chain = new GoTweenChain().appendDelay(delay + 0.75f);
            // Added after the panel handlers already in Completed, so those snap to final values
            // before the popup opens. Tapped is cleared and the button hidden so taps do nothing
            // while the popup is up; closing the popup shows the button again and starts stage two
            // after 0.25 s.
            Completed += () =>
            {
                chain.destroy();
                Tapped = null;
                screenButton.gameObject.SetActive(false);

                OpenLvUpPopUp(job, oldLevel, newLevel, () =>
                {
                    screenButton.gameObject.SetActive(true);
                    AnimationSetting2(battleRecords, wRewards, 0.25f);
                });
            };
            chain.setOnCompleteHandler((tween) =>
            {
                if (Completed != null)
                {
                    Completed();
                    Completed = null;
                }
            });
            chain.play();

            // A tap before the chain ends runs the same path early.
            Tapped = () =>
            {
                if (Completed != null)
                {
                    Completed();
                    Completed = null;
                }
            };
        }
        else
        {
            // Without a level-up, stage two continues from the accumulated delay with no extra
            // pause.
            AnimationSetting2(battleRecords, wRewards, delay);
        }
    }

    /// <summary>
    /// Stage two: battle records. With rewards, the first tap or the chain end finishes the
    /// animations but leaves Tapped set, so the page stays until a later tap opens stage three.
    /// Without rewards, Completed clears Tapped, so the next tap leaves.
    /// </summary>
    private void AnimationSetting2(List<BattleRecordList> battleRecords, List<W_Reward> wRewards, float delay)
    {

        delay += BattleRecordAnimation(battleRecords, delay);

        if (wRewards != null && wRewards.Count > 0)
        {
            var chain = new GoTweenChain().appendDelay(delay);
            Completed += () =>
            {
                chain.destroy();
            };

            chain.setOnCompleteHandler((tween) =>
            {
                if (Completed != null)
                {
                    Completed();
                    Completed = null;
                }
            });
            chain.play();

            // Completed is non-null only while animations are pending; once the chain has
            // completed on its own it is null, so this tap advances.
            Tapped = () =>
            {
                if (Completed != null)
                {
                    Completed();
                    Completed = null;
                }
                else
                {

                    // Cleared before AnimationSetting3 sets its own Tapped.
                    Tapped = null;
                    AnimationSetting3(wRewards, 0.25f);
                }
            };
        }
        else
        {
            var chain = new GoTweenChain().appendDelay(delay);
            Completed += () =>
            {
                chain.destroy();
                Tapped = null;
            };

            chain.setOnCompleteHandler((tween) =>
            {
                if (Completed != null)
                {
                    Completed();
                    Completed = null;
                }
            });
            chain.play();

            Tapped = () =>
            {
                if (Completed != null)
                {
                    Completed();
                    Completed = null;
                }
            };
        }
    }

    /// <summary>
    /// Stage three: hides every first-page panel, shows the page 2 title, then plays the reward
    /// chests; its Completed clears Tapped, so the next tap goes to BackScene.
    /// </summary>
    private void AnimationSetting3(List<W_Reward> wRewards, float delay)
    {

        goldPanel.gameObject.SetActive(false);
        gemShardPanel.gameObject.SetActive(false);
        scorePanel.gameObject.SetActive(false);
        heroEXPPanel.gameObject.SetActive(false);
        battleRecordPanel.gameObject.SetActive(false);
        page2Title.SetActive(true); // ページ 2 のタイトル表示

        delay += RewardAnimation(wRewards, delay);

        var chain = new GoTweenChain().appendDelay(delay);
        Completed += () =>
        {
            chain.destroy();
            Tapped = null;
        };

        chain.setOnCompleteHandler((tween) =>
        {
            if (Completed != null)
            {
                Completed();
                Completed = null;
            }
        });
        chain.play();

        Tapped = () =>
        {
            if (Completed != null)
            {
                Completed();
                Completed = null;
            }
        };
    }

    /// <summary>
    /// With a quest controller, uses the map sprite of that controller's current page; otherwise
    /// uses map sprite 1. Both cases apply native size and center the image.
    /// </summary>
    private void SetBG()
    {
        if (Questmaincontroller)
        {
            bg.sprite = Questmaincontroller.GetPageMapDataDic[Questmaincontroller.NowPageID].GetMapSprite;
            bg.SetNativeSize();
            bg.transform.localPosition = Vector3.zero;
        }
        else
        {
            bg.sprite = QuestUtility.GetQuestMapSprite(1);
            bg.SetNativeSize();
            bg.transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Wired to the screen button by SetScreenButton.
    /// </summary>
    public void OnTap()
    {
        if (Tapped != null)
        {
            Tapped();
        }
        else
        {
            BackScene();
        }
    }

    /// <summary>
    /// The first call with a pending gacha reward opens the popup and returns. Closing the popup
    /// calls back here, and with showSurpriseGacha now set, this call falls through and returns to
    /// whichever controller was set.
    /// </summary>
    private void BackScene()
    {
        if (!showSurpriseGacha && gs_reward != null)
        {
            screenButton.gameObject.SetActive(false);
            OpenSurpriseGachaPopup(gs_reward);
            showSurpriseGacha = true;
            return;
        }

        screenButton.gameObject.SetActive(false);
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


    /// <summary>
    /// Fades the panel in over 0.3 s, then counts the text from 0 to gold over gold/300 s, capped
    /// at 1.25 s (150 gold takes 0.5 s). Returns fade time plus count time plus a 0.25 s gap; zero
    /// or negative gold leaves the panel as it is and takes no time.
    /// </summary>
    private float GoldAnimation(int gold, float delay)
    {
        if (gold <= 0)
        {
            return 0.0f;
        }

        goldPanel.gameObject.SetActive(true);
        goldPanel.alpha = 0.0f;
        goldValueText.text = "0";

        var goldPanelFadeIn = new GoTween(goldPanel, 0.3f, new GoTweenConfig().floatProp("alpha", 1.0f));

        float scoreDuration = Mathf.Min(gold / 300.0f, 1.25f);
        var goldUp = new GoTween(goldValueText, scoreDuration, new GoTweenConfig()
            .onUpdate((tween) =>
            {
                // The elapsed fraction from 0 to 1 drives the lerp, and the int cast truncates
                // partial values.
                var t = tween.totalElapsedTime / tween.totalDuration;
                goldValueText.text = ((int)Mathf.Lerp(0, gold, t)).ToString("#,0");
            })
        );

        var flow = new GoTweenFlow();
        flow.insert(delay, goldPanelFadeIn)
            .insert(delay + 0.3f, goldUp);

        // Snaps to the exact final value; runs when the flow ends and also when Completed fires
        // early.
        Action onComplete = () => {
            flow.destroy();
            goldPanel.alpha = 1.0f;
            goldValueText.text = gold.ToString("#,0");
        };

        flow.setOnCompleteHandler((tween) => { onComplete(); });
        flow.play();
        Completed += onComplete;

        return 0.3f + scoreDuration + 0.25f;
    }

    /// <summary>
    /// Same timing as gold but counts at 6 shards per second, so 5 shards take about 0.83 s.
    /// </summary>
    private float GemShardAnimation(int gemShard, float delay)
    {
        if (gemShard <= 0)
        {
            return 0.0f;
        }

        gemShardPanel.gameObject.SetActive(true);
        gemShardPanel.alpha = 0.0f;
        gemShardValueText.text = "0";

        var gemShardPanelFadeIn = new GoTween(gemShardPanel, 0.3f, new GoTweenConfig().floatProp("alpha", 1.0f));

        float scoreDuration = Mathf.Min(gemShard / 6.0f, 1.25f);
        var gemShardUp = new GoTween(gemShardValueText, scoreDuration, new GoTweenConfig()
            .onUpdate((tween) =>
            {
                var t = tween.totalElapsedTime / tween.totalDuration;
                gemShardValueText.text = ((int)Mathf.Lerp(0, gemShard, t)).ToString("#,0");
            })
        );

        var flow = new GoTweenFlow();
        flow.insert(delay, gemShardPanelFadeIn)
            .insert(delay + 0.3f, gemShardUp);

        Action onComplete = () => {
            flow.destroy();
            gemShardPanel.alpha = 1.0f;
            gemShardValueText.text = gemShard.ToString("#,0");
        };

        flow.setOnCompleteHandler((tween) => { onComplete(); });
        flow.play();
        Completed += onComplete;

        return 0.3f + scoreDuration + 0.25f;
    }

    private void ScoreAnimation(float delay)
    {

    }

    /// <summary>
    /// Skipped when no EXP was gained. Count time is gained EXP / 30 seconds with a 0.8 s floor (60
    /// EXP takes 2 s, and 12 EXP takes 0.8 s).
    /// </summary>
    private float JobExpAnimation(JOB_TYPE job, int oldEXP, int newExp, float delay)
    {
        if (newExp <= oldEXP)
        {
            return 0.0f;
        }

        heroEXPPanel.gameObject.SetActive(true);
        heroEXPPanel.alpha = 0.0f;

        // Shows the old total before the panel fades in.
        UpdateHeroExpPanel(job, oldEXP, oldEXP);

        var heroEXPPanelFadeIn = new GoTween(heroEXPPanel, 0.3f, new GoTweenConfig().floatProp("alpha", 1.0f));

        if (job == JOB_TYPE.FIGHTER)
        {
            jobNameText.text = "ファイター";
        }
        else if (job == JOB_TYPE.NINJA)
        {
            jobNameText.text = "ニンジャ";
        }
        else if (job == JOB_TYPE.ELF)
        {
            jobNameText.text = "エルフ";
        }
        else
        {
            jobNameText.text = "プリースト";
        }

        float tweenDuration = 0.0f;

        GetLevelAndExp(job, oldEXP, out int currentLevel, out int _);
        // Looks up the entry by level only, without filtering by job type.
        JobLevelData jobData = JOBLEVELSTATUS.JobLvDic.FirstOrDefault(x => x.LV == currentLevel);

        tweenDuration = Mathf.Max((newExp - oldEXP) / 30.0f, 0.8f);

        // Applies only to counts longer than 3 s, and keeps the larger value. For example, 150 EXP
        // gives 5 s; with a level needing 101 EXP, 0.5 * 150 / 100 = 0.75 s, so 5 s is kept.
        if (jobData != null && tweenDuration > 3.0f)
        {
            // 経験値とゲージの増加時間が一致
            tweenDuration = Mathf.Max(tweenDuration, (0.5f * ((newExp - oldEXP) / ((float)jobData.EXP - 1.0f))));
        }

        var scoreUp = new GoTween(gemShardValueText, tweenDuration, new GoTweenConfig()
            .onUpdate((tween) =>
            {
                var t = tween.totalElapsedTime / tween.totalDuration;
                // The float total keeps its fractional part so the gauge fills smoothly between
                // whole EXP values.
                float totalExp = Mathf.Lerp(oldEXP, newExp, t);
                UpdateHeroExpPanel(job, (int)totalExp, totalExp);
            })
        );

        var flow = new GoTweenFlow();
        flow.insert(delay, heroEXPPanelFadeIn)
            .insert(delay + 0.3f, scoreUp);

        Action onComplete = () => {
            flow.destroy();
            heroEXPPanel.alpha = 1.0f;
            UpdateHeroExpPanel(job, newExp, newExp);
        };

        flow.setOnCompleteHandler((tween) => { onComplete(); });
        flow.play();
        Completed += onComplete;

        return 0.3f + tweenDuration + 0.25f;
    }

    /// <summary>
    /// When GetLevelAndExp reports the total at or past the last level, shows a full gauge.
    /// Otherwise the text shows EXP into the level over that level's requirement, and the gauge
    /// adds the fractional part of the float total; for example, exp 150 of 200 at 250.4 gives a
    /// fill of 150.4 / 200 ≈ 0.75. If no entry matches, the panel is left unchanged.
    /// </summary>
    private void UpdateHeroExpPanel(JOB_TYPE job, int totalExp, float fTotalExp)
    {
        if (GetLevelAndExp(job, totalExp, out int level, out int exp))
        {
            heroEXPValueText.text = $"{0:#,0} / {0:#,0}";
            heroEXPValueGauge.fillAmount = 1.0f;
        }
        else
        {
            JobLevelData levelData = JOBLEVELSTATUS.JobLvDic.FirstOrDefault(x => x.JOBTYPE == job && x.LV == level);
            if (levelData != null)
            {
                heroEXPValueText.text = $"{exp:#,0} / {levelData.EXP:#,0}";
                heroEXPValueGauge.fillAmount = (exp + fTotalExp % 1.0f) / (float)levelData.EXP;
            }
        }
    }

    /// <summary>
    /// Status 1 shows a static check. Status 2 animates the check from 2x scale and transparent to
    /// 1x and white over 0.75 s, with each later status-2 check starting 0.4 s after the previous
    /// one. Any other status hides the check. Two status-2 records end at 0.4 + 0.75 = 1.15, so the
    /// method returns 0.3 + 1.15 + 0.25 = 1.7.
    /// </summary>
    private float BattleRecordAnimation(List<BattleRecordList> battleRecords, float delay)
    {
        if (battleRecords == null || battleRecords.Count == 0)
        {
            return 0f;
        }

        battleRecordPanel.gameObject.SetActive(true);
        battleRecordPanel.alpha = 0f;

        var battleRecordPanelFadeIn = new GoTween(battleRecordPanel, 0.3f, new GoTweenConfig().floatProp("alpha", 1.0f));

        var flow = new GoTweenFlow();
        flow.insert(delay, battleRecordPanelFadeIn);

        float timing = 0.0f;
        float endDelay = 0.0f;
        int i = 0;
        foreach (var data in battleRecords)
        {
            if (i == BattleRecordsCount)
            {
                break;
            }

            battleRecordTexts[i].text = data.name;
            Image battleRecordImage = battleRecordImages[i];
            // Every record gets the same CRYSTAL image with id 0, whatever the record is.
            battleRecordImage.sprite = SingletonMonoBehaviour<ItemDataManager>.Instance.GetImage("CRYSTAL", 0);
            Image battleRecordCheck = battleRecordChecks[i];

            switch (data.status)
            {
                case 1:
                    battleRecordCheck.gameObject.SetActive(true);
                    break;
                case 2:
                    battleRecordCheck.gameObject.SetActive(true);
                    battleRecordCheck.transform.localScale = new Vector3(2f, 2f, 2f);
                    battleRecordCheck.color = new Color(1f, 1f, 1f, 0f);

                    var checkScaleTween = new GoTween(battleRecordCheck.transform, 0.75f, new GoTweenConfig().scale(1f));
                    var checkColorTween = new GoTween(battleRecordCheck, 0.75f, new GoTweenConfig().colorProp("color", Color.white));

                    flow.insert(delay + 0.3f + timing, checkScaleTween);
                    flow.insert(delay + 0.3f + timing, checkColorTween);
                    endDelay = timing + 0.75f;

                    timing += 0.4f;
                    break;
                default:
                    battleRecordCheck.gameObject.SetActive(false);
                    break;
            }

            i += 1;
        }

        // Only status-2 checks need snapping, since status 1 checks are already at their final
        // state.
        Action onComplete = () => {
            flow.destroy();
            battleRecordPanel.alpha = 1.0f;

            int j = 0; // 制限 BattleRecordsCount でループ
            foreach (var data in battleRecords)
            {
                if (j == BattleRecordsCount)
                {
                    break;
                }

                if (data.status == 2)
                {
                    battleRecordChecks[j].transform.localScale = Vector3.one;
                    battleRecordChecks[j].color = Color.white;
                }

                j += 1;
            }
        };

        flow.setOnCompleteHandler((tween) => { onComplete(); });
        flow.play();
        Completed += onComplete;

        return 0.3f + endDelay + 0.25f;
    }

    /// <summary>
    /// Each reward gets its own item, starting 0.4 s after the previous one: the chest grows to
    /// 1.2x over 0.27 s and is then hidden, an effect plays at +0.25 s, and the icon fades in at
    /// +0.75 s. Returns 0.3 + 0.5 per reward + 1.0 s, so three rewards take 2.8 s.
    /// </summary>
    private float RewardAnimation(List<W_Reward> wRewards, float delay)
    {
        rewardPanel.gameObject.SetActive(true);
        rewardPanel.alpha = 0f;

        var rewardPanelFadeIn = new GoTween(rewardPanel, 0.3f, new GoTweenConfig().floatProp("alpha", 1.0f));

        var flow = new GoTweenFlow();
        flow.insert(delay, rewardPanelFadeIn);

        var onCompletes = new List<Action>();

        int i = 0;
        foreach (var reward in wRewards)
        {
            float timing = delay + 0.30f + 0.40f * i;
            BattleResultRewardItem item = CreateRewardItem(reward);

            var chestScaleDown = new GoTween(item.chestImage.transform, 0.27f, new GoTweenConfig()
                .scale(item.chestImage.transform.localScale * 1.2f)
                .setEaseType(GoEaseType.QuadIn),
                (tween) => { item.chestImage.gameObject.SetActive(false); }
            );
            flow.insert(timing, chestScaleDown);

            // A 0.01 s tween on this component, used only for its completion callback, which
            // spawns the effect at the item's position and scales it to 0.01.
            var effect = new GoTween(this, 0.01f, new GoTweenConfig(),
                (tween) =>
                { 
                    var g = EffectController.Instance.PlayEffect("effect200", 1.0f, 0.0f, item.GetEffectPosition());
                    g.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
                }
            );
            flow.insert(timing + 0.25f, effect);

            var rewardIconFadeIn = new GoTween(item.canvasGroup, 0.25f, new GoTweenConfig().floatProp("alpha", 1.0f));
            flow.insert(timing + 0.75f, rewardIconFadeIn);

            // Collected so onComplete can set every chest and icon to its final state at once.
            onCompletes.Add(() => { item.chestImage.gameObject.SetActive(false); item.canvasGroup.alpha = 1.0f; });

            ++i;
        }

        Action onComplete = () => {
            flow.destroy();
            rewardPanel.alpha = 1.0f;
            foreach (var action in onCompletes)
            {
                action();
            }
            // Removes the effects spawned under that name, including any still playing when the
            // stage is skipped.
            EffectController.Instance.DestroyEffect("effect200");
        };

        flow.setOnCompleteHandler((tween) => { onComplete(); });
        flow.play();
        Completed += onComplete;

        return 0.3f + 0.5f * i + 1.0f;
    }

    /// <summary>
    /// Creates a child of rewardLayout at alpha 0, which stays hidden until RewardAnimation fades
    /// it in. Cards pass a count of 0 when only one is received; other types pass num as is and get
    /// their icon by type and id.
    /// </summary>
    private BattleResultRewardItem CreateRewardItem(W_Reward reward)
    {
        var created = Instantiate<BattleResultRewardItem>(rewardItemPrototype);
        created.transform.SetParent(rewardLayout, false);
        created.gameObject.SetActive(true);
        created.canvasGroup.gameObject.SetActive(true);
        created.canvasGroup.alpha = 0f;

        if (reward.type == "CARD")
        {
            created.SetCardImage(SingletonMonoBehaviour<ItemDataManager>.Instance.GetCardImage(reward.id));
            created.SetCount(reward.num > 1 ? reward.num : 0);
        }
        else
        {
            created.SetItemImage(GetItemIcon(reward.type, reward.id));
            created.SetCount(reward.num);
        }

        return created;
    }

    /// <summary>
    /// Walks the job's levels in ascending LV order, adding up each level's EXP requirement. It
    /// returns false with the level and the EXP within that level once the total is below the
    /// running sum; for example, requirements 100 and 200 with a total of 250 give level 2 and exp
    /// 150. At or past the sum of all requirements (300 here), it returns true with exp 0 and the
    /// highest LV in the whole table.
    /// </summary>
    private static bool GetLevelAndExp(JOB_TYPE job, int totalExp, out int level, out int exp)
    {
        int currentLevelTotalExp = 0;
        foreach (JobLevelData data in JOBLEVELSTATUS.JobLvDic.Where(x => x.JOBTYPE == job).OrderBy(x => x.LV))
        {
            if (totalExp < currentLevelTotalExp + data.EXP)
            {
                level = data.LV;
                exp = totalExp - currentLevelTotalExp;
                return false;
            }
            currentLevelTotalExp += data.EXP;
        }
        level = JOBLEVELSTATUS.JobLvDic.Max(x => x.LV);
        exp = 0;
        return true;
    }


    /// <summary>
    /// ModalWindow builds the popup from the prefab and runs endCallBack on close, which
    /// AnimationSetting1 uses to resume stage two.
    /// </summary>
    private void OpenLvUpPopUp(JOB_TYPE job, int oldLevel, int newLevel, Action endCallBack)
    {
        GameObject modal = ModalWindow.ModalObject(LevelUpModal.gameObject, "LevelUp", "BG", "CloseBtn", endCallBack);
        LevelUp levelUp = modal.GetComponent<LevelUp>();
        levelUp.Init(job, oldLevel, newLevel);
    }

    private void OpenSurpriseGachaPopup(GS_Reward gs_reward)
    {
        // Declared before it is assigned so the close lambda can refer to the modal.
        GameObject modal = null;      
        modal = ModalWindow.ModalObject(surpriseGachaPopup.gameObject, "Modal BG", "Modal Main", "CloseButton", () =>
        {
            // Closes the popup, then calls BackScene again; showSurpriseGacha is already set, so
            // that call returns to the controller.
            ModalWindow.SetClose(modal);
            BackScene();
        });

        var generalFC = modal.GetComponent<SurpriseGachaPopup>();
        generalFC.Init(gs_reward);
    }


    private Sprite GetItemIcon(string type, int id)
    {
        return SingletonMonoBehaviour<ItemDataManager>.Instance.GetImage(type, id);
    }
}
