/*
 * Drives the play-style screen for three kinds of quest. Each public Init wraps its source in an
 * adapter, stores it in the adapter field and then runs the shared private Init. That Init draws
 * the background, difficulty, episode, name, LP cost, clear conditions and clear badge from the
 * adapter alone. Starting a battle and opening the detail popup also go through the adapter, so
 * the screen itself never branches on the quest kind. The single-play button checks LP first, then
 * the hard-mode lock, and only then calls StartBattle.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// プレイスタイル選択画面
/// </summary>
public class PlayStyleSelect : MonoBehaviour
{
	[SerializeField]
	private Text UseLP;

	[SerializeField]
	private Image Field;

	[SerializeField]
	private DeckSelectModule Deckselectmodule;

    [SerializeField]
    private GameObject Difficulty;

    [SerializeField]
    private Text DifficultyText;

	[SerializeField]
	private Button OKButton;

	[SerializeField]
	private GameObject DetailModal;

    [SerializeField]
    private GameObject noLpAlertPopUpObj;

    [SerializeField]
    private Text QuestNum;
    
    [SerializeField]
    private Text QuestName;
    
    [SerializeField]
    private string QuestNameOR;

    [SerializeField]
    private Text ClearConditions;

    [SerializeField]
    private GameObject imgClearCompleted;

    [SerializeField]
    private GameObject imgClearUncompleted;

    [SerializeField]
    private Button DetailButton;
    
    /// <summary>
    /// Every public Init sets this before the shared Init runs, because CreateBgMap reads the
    /// field, not the parameter.
    /// </summary>
    private IQuestMainAdapter adapter;

	// Update
	private void Update()
	{
		// Checked every frame: the OK button stays disabled for as long as the deck module reports
		// true.
		if (Deckselectmodule.GetModuleState())
		{
			OKButton.interactable = false;
		}
		else
		{
			OKButton.interactable = true;
		}
	}
	
    private void OnEnable()
    {
        //最後に選択したデッキを選択する
        Deckselectmodule.Init(false, null, null);
        // Redraws the header from the user data each time the screen is shown.
        SingletonMonoBehaviour<Header>.Instance.Initalize(SingletonMonoBehaviour<UserData>.Instance.Nodehead, string.Empty);
    }

    public void Init(QuestMainController questMainController,int someCompleteFlag, QuestData qstData, QuestDifficulityData qstDiffData)
    {
        adapter = new QuestMainControllerAdapter(questMainController,someCompleteFlag,qstData,qstDiffData);
        // The quest and challenge overloads record the last-clear IDs here, before any battle
        // starts. The adventurer overload leaves this to its adapter's StartBattle.
        SingletonMonoBehaviour<UserData>.Instance.LastClearChallengeID = 0;
        SingletonMonoBehaviour<UserData>.Instance.LastClearQuestID = qstData.QUEST_ID;
        Init(adapter);
    }

    public void Init(ChallengeSceneManager challengeSceneManager,int someCompleteFlag, ChallengeQuestData chlQstData,List<BattleRecordListChallenge> records = null,string questName = null)
    {
        adapter = new ChallengeSceneManagerAdapter(challengeSceneManager,someCompleteFlag,chlQstData,questName,records);
        SingletonMonoBehaviour<UserData>.Instance.LastClearChallengeID = chlQstData.CHALLENGE_ID;
        SingletonMonoBehaviour<UserData>.Instance.LastClearQuestID = chlQstData.QUEST_ID;
        Init(adapter);
        
    }

    /// <summary>
    /// 情報設定
    /// </summary>
    public void Init(AdventurerSceneManager adventurerSceneManager, MatchingListLEG1110 info)
    {
        adapter = new AdventurerSceneManagerAdapter(adventurerSceneManager,info);
        // The detail button is hidden after the shared Init, because this adapter's detail step
        // does nothing.
        Init(adapter);
        //敵情報
        DetailButton.gameObject.SetActive(false);
    }

    private void Init(IQuestMainAdapter adapter)
    {
        CreateBgMap();

        if (string.IsNullOrEmpty(adapter.Difficulty))
        {
            Difficulty.SetActive(false);
        }
        else
        {
            Difficulty.SetActive(true);
            DifficultyText.text = adapter.Difficulty;
        }

        QuestNum.text = adapter.EpisodeNumber;
        QuestName.text = adapter.QuestName;

        UseLP.text = string.Format("消費LP：{0}", adapter.LPCost);
        // The text is set even when the label is hidden. The label shows only for a positive cost,
        // so a cost of 10 is shown and a cost of 0 hides it.
        UseLP.gameObject.SetActive(adapter.LPCost > 0);

        ClearConditions.text = string.Format("勝利条件：{0}", adapter.ClearConditions);
    
        // A status of 0 shows the uncompleted badge and 1 shows the completed one; -1 or any other
        // value hides both.
        switch (adapter.MissionStatus)
        {
            case -1:default:
                imgClearCompleted.SetActive(false);
                imgClearUncompleted.SetActive(false);
                break;
            case 0:
                imgClearCompleted.SetActive(false);
                imgClearUncompleted.SetActive(true);
                break;
            case 1:
                imgClearCompleted.SetActive(true);
                imgClearUncompleted.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// 背景マップ作成
    /// </summary>
    private void CreateBgMap()
    {
        Field.sprite = adapter.GetBgSprite();
        Field.SetNativeSize();
        Field.GetComponent<RectTransform>().localPosition = Vector3.zero;
        Field.gameObject.SetActive(true);
    }

    /// <summary>
    /// シングルプレイボタン
    /// </summary>
    public void OnClickSinglePlayButton()
    {
        if (OpenNoLPAlertPopUp()) return;
        
        // Hard mode blocks quests beyond the cleared quest ID. With ClearQuestID 10, quest 12
        // shows the locked message, while quest 10 starts.
        if (SingletonMonoBehaviour<UserData>.Instance.IsHard && adapter.QuestID > SingletonMonoBehaviour<UserData>.Instance.ClearQuestID)
        {
            ModalWindow.ModalOk("まだ挑戦できません", "Normalモードクリアで解放されます");
            return;
        }

        adapter.StartBattle();
    }

    /// <summary>
    /// 詳細ボタン
    /// </summary>
    public void OnClickDetailButton()
    {
        // Each click builds a new modal from the prefab and lets the adapter fill the
        // QuestBatlleDetail found inside it.
        GameObject detailModal = ModalWindow.ModalObject(
            DetailModal, "Modal BG", "QuestBattleDetailMain", "CloseButton");
        QuestBatlleDetail detailPopUp = detailModal.GetComponentInChildren<QuestBatlleDetail>();
        adapter.InitQuestBatlleDetail(detailPopUp);
    }

    /// <summary>
    /// 必要以上のlpを持っているか
    /// </summary>
    /// <returns>true:必要LPが不足している　false足りている</returns>
    private bool OpenNoLPAlertPopUp()
    {
        int lp = adapter.LPCost;

        // A cost of 0 skips the check. With a cost of 10 and 7 LP left, the popup opens and true
        // is returned, so no battle starts; both popup callbacks just close the popup.
        if (lp > 0 && SingletonMonoBehaviour<Header>.Instance.nowLp < lp)
        {
            GameObject noLpPopUp = ModalWindow.ModalObject(noLpAlertPopUpObj, "NoLpAlertPopUp", "Bg");
            NoLpAlertPopUp noLp = noLpPopUp.GetComponent<NoLpAlertPopUp>();
            noLp.Init(() => { 
                ModalWindow.SetClose(noLpPopUp); 
            }, () => {
                ModalWindow.SetClose(noLpPopUp);
            });
            return true;
        }
        return false;
    }
}
