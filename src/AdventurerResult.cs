/*
 * Drives the sanctuary result screen. Initialize fills the area, result message and reward item
 * from the node data, then starts up to three staggered tween sequences: the record, the reward,
 * and on rank-up the floor change. Their start offsets add up into one total delay. Each sequence
 * registers an action on the shared Completed delegate that snaps it to its final state, and a
 * timer chain fires Completed once the total delay has passed. OnScreenButton treats that delegate
 * as a two-stage tap: while it is set, a tap skips to the end state; once it is cleared, a tap
 * opens the reward popup or leaves the scene.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AdventurerResult : MonoBehaviour
{
    private bool playingAnimation;
    /// <summary>
    /// Floor number after the result (info.rank), later passed to the reward popup; Initialize has
    /// a local of the same name that can hold one less.
    /// </summary>
    private int story;
    /// <summary>
    /// Multicast list of actions that jump every running animation to its final state; while it is
    /// non-null the animation stage is still pending, and it is cleared after firing.
    /// </summary>
    private Action Completed;
    /// <summary>
    /// Kept from Initialize so that the second tap can decide whether to show the reward popup.
    /// </summary>
    private LrRewardLEG1230[] lrReward;

	[SerializeField] [Tooltip("場所のテキスト")] private Text areaText;
    [SerializeField] [Tooltip("結果のテキスト")] private Text resultText;
    [SerializeField] [Tooltip("")] private CanvasGroup recordPanel;
    [SerializeField] [Tooltip("戦績のテキスト")] private Text recordText;
    [SerializeField] [Tooltip("")] private CanvasGroup rewardPanel;
    [SerializeField] [Tooltip("報酬アイテムの画像")] private Image rewardItemImage;
    [SerializeField] [Tooltip("報酬アイテムのテキスト")] private Text rewardItemText;
    [SerializeField] [Tooltip("")] private CanvasGroup goldPanel;
    [SerializeField] [Tooltip("獲得ゴールドのテキスト")] private Text goldText;
    [SerializeField] [Tooltip("")] private CanvasGroup gemShardPanel;
    [SerializeField] [Tooltip("獲得ジェムのかけらのテキスト")] private Text gemShardText;
    [SerializeField] [Tooltip("")] private CanvasGroup storyPanel;
    [SerializeField] [Tooltip("現在の階層のテキスト")] private Text currentStoryText;
    [SerializeField] [Tooltip("次の階層のテキスト")] private Text nextStoryText;
    [SerializeField] [Tooltip("階層クリアのテキスト")] private Text completeText;
    [SerializeField] [Tooltip("階層クリア時のエフェクト")] private Transform storyEffect;
    [SerializeField] [Tooltip("画面タップを検出するボタン")] private GameObject screenButton;

	[SerializeField] private GameObject adventurerRewardPopup;

    /// <summary>
    /// 聖域結果画面を初期化
    /// </summary>
    /// <param name="info">結果情報</param>
    public void Initialize(NodeDataLEG1230 info)
    {
        // 聖域の階層を取得
        var story = info.rank_up == 1 ? info.rank - 1 : info.rank;

        // 聖域を表示
        areaText.text = $"聖域 {story}階層";

        // 報酬の表示
        LwRewardLEG1230 reward = null;
        // Only the first entry is displayed; a missing or empty list leaves reward null, which
        // skips the item display and makes the reward animation add no time.
        if (info.reward != null && info.reward.lw_reward != null && info.reward.lw_reward.Length > 0)
        {
            reward = info.reward.lw_reward[0];
        }

        int rewardCount = 0;
        if (reward != null)
        {
            // 報酬アイテムの画像とテキストを表示
            string name;
            var sprite = ItemDataManager.Instance.GetImage(reward.reward_type, reward.reward_id, out name);
            rewardItemImage.sprite = sprite;
            rewardItemText.text = name;

            // 報酬の数を設定
            rewardCount = reward.reward_count;
        }
        else
        {
            rewardCount = 0;
        }

        // The total shown is wins plus losses, so it is zero when the result holds no battles.
        var battleCount = info.league_battle_result.win + info.league_battle_result.lose;
        var winCount = info.league_battle_result.win;
        var loseCount = info.league_battle_result.lose;
        // 階層クリアしたか否かで表示メッセージを変更
        if (info.rank_up == 1)
        {
            // Rank-up is checked first, so a floor clear always gets this message whatever the
            // loss count.
            resultText.text = $"{winCount}名の探索者を退け、宝を獲得した。\n少し休息を取り次へと進むことにした。";
        }
        else if (loseCount == battleCount)
        {
            // Taken when every battle was lost, and also when there were no battles at all, since
            // then 0 equals 0.
            resultText.text = "他の探索者に返り討ちにあった。\n宝はわずかしか獲得出来なかった。\nもう少しこの階層を探索することにした。";
        }
        else
        {
            resultText.text = $"{winCount}名の探索者を退け、宝を獲得した。\nもう少しこの階層を探索することにした。";

        }
        // With rank 5 and rank_up 1, the header shows 4階層 and the floor animation runs from 4 to
        // 5, while this field keeps 5 for the popup.
        this.story = info.rank;

        lrReward = info.reward != null
                    ? info.reward.lr_reward
                    : null;

        //--- 画面演出開始 ---

        float delay = 0.5f;

        // 戦績表示
        delay += RecordAnimation(battleCount, winCount, loseCount, delay);

        // 報酬表示
        delay += RewardAnimation(rewardCount, delay);

        // 階層クリア
        if (info.rank_up == 1)
        {
            // 階層クリアの演出
            delay += StoryAnimation(story, story + 1, delay);
            // The clear text stays hidden until Completed runs, whether the timer ends or the
            // player taps.
            completeText.gameObject.SetActive(false);

            // 演出終了
            var flow = new GoTweenChain().appendDelay(delay);
            // Offsets add up to the timer length: 0.5 start, +1.55 for the record, +1.35 for a 300
            // gold reward, +1.55 for the floor change, giving 4.95 seconds. This handler is added
            // after every animation's snap action, so it runs after them, shows the clear text and
            // plays effect320 at storyEffect scaled to 0.01; OnScreenButton destroys that effect
            // by name later.
            Completed += () =>
            {
                flow.destroy();
                completeText.gameObject.SetActive(true);
                var effect = EffectController.Instance.PlayEffect("effect320", 1f, 0f, storyEffect.position);
                effect.transform.localScale = new Vector3(0.01f,0.01f,0.01f);
            };
            // When the delay ends, the whole list fires as if the player had tapped.
            flow.setOnCompleteHandler(tween =>
            {
                Completed?.Invoke();
            });
            flow.play();
        }
        else
        {
            // 演出終了
            var chain = new GoTweenChain().appendDelay(delay);
            // On a tap, the timer chain is destroyed along with the other animations so it cannot
            // fire the list a second time.
            Completed += () => chain.destroy();
            chain.setOnCompleteHandler(tween =>
            {
                Completed?.Invoke();
                Completed = null;
            });
            chain.play();
        }

        // Added last in both branches, so invoking Completed from the timer or a tap leaves the
        // field empty, which switches OnScreenButton to its second stage.
        Completed += () =>
        {
            Completed = default;
        };

        // The tap catcher is enabled only after every animation and the timer have been scheduled.
        screenButton.SetActive(true);

        playingAnimation = true;
    }

    // 戦績表示
    float RecordAnimation(int battleCount, int winCount, int loseCount, float delay)
    {
        recordPanel.gameObject.SetActive(true);
        recordPanel.alpha = 0f;
        // Shows 0 wins and 0 losses until the shuffle starts.
        recordText.text = $"{battleCount}戦 {0}勝 {0}敗";

        var duration = 0.3f;
        var fadein = new GoTween(
            recordPanel,
            duration,
            new GoTweenConfig().floatProp("alpha", 1f));

        var countTime = 1f;
        // Sixty iterations of 1/60 s make about a one-second shuffle; each update shows a random
        // split of battleCount, for example 3勝 2敗 for 5 battles, and the real numbers appear only
        // in adjust.
        var countup = new GoTween(
            recordText,
            countTime / 60f,
            new GoTweenConfig()
                .onUpdate(tween =>
                {
                    int count = UnityEngine.Random.Range(0, battleCount + 1);
                    recordText.text = $"{battleCount}戦 {count}勝 {battleCount - count}敗";
                })
                .setIterations(60));


        // Insert times are offsets from the flow start, so the fade begins at delay and the
        // shuffle begins once the 0.3 s fade ends.
        var flow = new GoTweenFlow()
            .insert(delay, fadein)
            .insert(delay + duration, countup);

        // Runs on natural end or through Completed on a skip; both paths leave the panel opaque
        // with the real win and loss counts.
        var adjust = new System.Action(() =>
        {
            flow.destroy();
            recordPanel.alpha = 1f;
            recordText.text = $"{battleCount}戦 {winCount}勝 {loseCount}敗";
        });
        flow.setOnCompleteHandler(tween =>
        {
            adjust();
        });
        flow.play();

        Completed += adjust;

        // 0.3 s fade + 1 s shuffle + 0.25 s gap = 1.55 s added to the caller's delay.
        return duration + countTime + 0.25f;
    }

    // 報酬表示
    float RewardAnimation(int rewardCount, float delay)
    {
        // With no reward, the panel setup, the tweens and the Completed entry are all skipped.
        if (rewardCount <= 0) return 0f;

        var duration = 0.3f;

        rewardPanel.gameObject.SetActive(true);
        rewardPanel.alpha = 0f;
        goldPanel.alpha = 0f;
        gemShardPanel.alpha = 0f;
        goldText.text = "0";
        gemShardText.text = "0";

        var fadeinReward = new GoTween(
            rewardPanel,
            duration,
            new GoTweenConfig().floatProp("alpha", 1f));
        var fadeinGold = new GoTween(
            goldPanel,
            duration,
            new GoTweenConfig().floatProp("alpha", 1f));
        var fadeinGemShard = new GoTween(
            gemShardPanel,
            duration,
            new GoTweenConfig().floatProp("alpha", 1f));

        // The reward, gold and gem shard panels fade in one after another, each 0.3 s after the
        // previous one.
        var rewardFlow = new GoTweenFlow()
            .insert(delay, fadeinReward)
            .insert(delay + duration, fadeinGold)
            .insert(delay + duration + duration, fadeinGemShard);

        // Count-up speed is 600 per second, capped at one second: 300 gold takes 0.5 s, and 6000
        // or more takes 1 s.
        var countTime = Mathf.Min(rewardCount / 600f, 1f);
        if (rewardCount > 0)
        {
            var countupGold = new GoTween(
                goldText,
                countTime,
                new GoTweenConfig()
                    .onUpdate(tween =>
                    {
                        // Each update shows the linear share of the total, truncated to int and
                        // formatted with group separators; halfway through 1234 it shows 617.
                        float ratio = tween.totalElapsedTime / tween.totalDuration;
                        goldText.text = ((int)Mathf.Lerp(0f, rewardCount, ratio)).ToString("#,0");
                    }));

            // The gold count starts together with the gem shard fade.
            rewardFlow.insert(delay + duration + duration, countupGold);
        }

        var adjust = new System.Action(() =>
            {
                rewardFlow.destroy();
                rewardPanel.alpha = 1f;
                goldPanel.alpha = 1f;
                gemShardPanel.alpha = 1f;
                goldText.text = rewardCount.ToString("#,0");
            });
        rewardFlow.setOnCompleteHandler(tween =>
        {
            adjust();
        });
        rewardFlow.play();

        Completed += adjust;

        // Two 0.3 s fades, plus the longer of the count-up and the last fade, plus 0.25 s; for 300
        // gold that is 0.6 + 0.5 + 0.25 = 1.35.
        return duration * 2f + Mathf.Max(countTime, duration) + 0.25f;
    }

    // 階層演出
    float StoryAnimation(int oldStory, int newStory, float delay)
    {
        storyPanel.gameObject.SetActive(true);
        storyPanel.alpha = 0f;
        currentStoryText.text = $"{oldStory}階層";
        nextStoryText.text = $"{newStory}階層";
        // The next floor text starts at double size and fully transparent, keeping its RGB, so the
        // tweens below can shrink it and bring back its original color.
        nextStoryText.transform.localScale = new Vector3(2f, 2f, 2f);
        var nextColor = nextStoryText.color;
        nextStoryText.color = new Color(nextColor.r, nextColor.g, nextColor.b, 0f);

        var duration = 0.3f;
        var fadeinCanvas = new GoTween(
            storyPanel,
            duration,
            new GoTweenConfig().floatProp("alpha", 1f));
        var countdownStory = new GoTween(nextStoryText.transform, 1f, new GoTweenConfig().scale(1f).setEaseType(GoEaseType.QuadIn));
        var fadeinColor = new GoTween(nextStoryText, 1f, new GoTweenConfig().colorProp("color", nextColor).setEaseType(GoEaseType.QuadIn));

        // The scale and color tweens both start once the 0.3 s panel fade ends and run for one
        // second with a quad-in ease.
        var flow = new GoTweenFlow()
            .insert(delay, fadeinCanvas)
            .insert(delay + duration, countdownStory)
            .insert(delay + duration, fadeinColor);

        var adjust = new System.Action(() =>
        {
            flow.destroy();
            storyPanel.alpha = 1f;
            nextStoryText.transform.localScale = Vector3.one;
            nextStoryText.color = nextColor;
        });
        flow.setOnCompleteHandler(tween =>
        {
            adjust();
        });
        flow.play();

        Completed += adjust;

        // 0.3 s fade + 1 s scale/color + 0.25 s gap = 1.55 s.
        return duration + 1f + 0.25f;
    }

    /// <summary>
    /// Builds a modal from the popup prefab and fills it with the floor and rewards; its OK
    /// callback closes the modal and continues through OnCompleted.
    /// </summary>
    void PopupReward(int story, LrRewardLEG1230[] rewards)
    {
        // モーダルウィンドウを表示
        GameObject modalObject = null;
        // modalObject is captured by the callback and is assigned before the OK button can run it.
        modalObject = ModalWindow.ModalObject(this.adventurerRewardPopup.gameObject, "Modal BG", "Modal Main", "OKButton", () =>
        {
            // モーダルウィンドウを消す
            ModalWindow.SetClose(modalObject);

            // 終了時の処理
            this.OnCompleted();
        });
        var rewardPopup = modalObject.GetComponent<AdventurerRewardPopup>();
        rewardPopup.Init(story, rewards);
    }

    /// <summary>
    /// 結果を確認した際に呼ばれるメソッド
    /// </summary>
    public void OnScreenButton()
    {
        // First stage: while animations are pending, snap all of them to their end state and clear
        // the list.
        if (Completed != null)
        {
            Completed?.Invoke();
            Completed = null;
        }
        else
        {
            // Second stage: the clear effect is removed before moving on, whether or not a popup
            // follows.
            EffectController.Instance.DestroyEffect("effect320");

            if (lrReward != null && lrReward.Length > 0)
            {
                this.PopupReward(this.story, this.lrReward);
            }
            else
            {
                this.OnCompleted();
            }
        }
    }

    private void OnCompleted()
    {
        // When this flag is set, it is cleared together with the node data before going to the
        // login scene; otherwise the previous scene is restored.
        if (UserData.Instance.DoneNodeDataLEG1230)
        {
            UserData.Instance.DoneNodeDataLEG1230 = false;
            UserData.Instance.NodeDataLEG1230 = null;
            SceneController.Instance.GotoNextScene(SceneName.LOGIN, true, false);
        }
        else
        {
            SceneController.Instance.BackScene();
        }
    }
}
