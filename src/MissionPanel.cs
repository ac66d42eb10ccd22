/*
 * Renders one mission row from a UserMissionData: title, description, progress fill and
 * percentage, button state from achieved, and a reward shown as either a card image or an item
 * sprite. Each SetMissionData call also maps the mission id to an achievement id, may reveal it
 * with the progress percentage, and sends the current count to GPGSManager. The Get button hands
 * the row to the AcceptedReward listener. The Info button opens a MissionCheckPopup filled from
 * the same stored data and reward id.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using PrideTor;

[RequireComponent (typeof (RectTransform))]
public class MissionPanel : MonoBehaviour {

	MissionWindow m_missionWindow;

	UserMissionData m_userMissionData = null;

	[SerializeField]
	private Text MissionTitle;

	[SerializeField]
	private Text MissionInformationText;

	[SerializeField]
	private Image ItemGraphic;
	[SerializeField]
	private Image ItemMask;

	[SerializeField]
	private Text AchivementNum;
	[SerializeField]
	private Image AchivementRate;
	[SerializeField]
	private GameObject CompleteIcon;

	[SerializeField]
	private Button InfoButton;
	[SerializeField]
	private Button GetButton;
	[SerializeField]
	private GameObject CheckTextObject;

	//必要達成数:ミッションの必要達成数など 現在達成数:ミッションの達成数など
	int m_nowNumber, m_needNumber;

	// ポップアップ用のプロパティ変数
	string m_itemName;
	public string ItemName { get {return m_itemName;} }
	int m_itemCount;
	public int ItemCount { get {return m_itemCount;} }

	//アイテムのスプライト
	[SerializeField] Sprite Gold;
	[SerializeField] Sprite CraftPoint;
	[SerializeField] Sprite CraftPoint2;
	[SerializeField] Sprite CraftPoint3;
	[SerializeField] Sprite ChallengeTicket;
	[SerializeField] Sprite Crystal;
	[SerializeField] Sprite CrystalShard;
	[SerializeField] Sprite Item;
	[SerializeField] CardImageUI m_cardImageUIPrefab;

	/// <summary>
	/// Reward id used for the card lookup and the info popup. SetMissionData assigns it only for
	/// CARD and ITEM rewards, so other reward types keep whatever value it held before.
	/// </summary>
	int m_RewardID;

	//ミッションインフォメーションポップアップ
	[SerializeField]
	public GameObject MissionCheckpopup;

	/// <summary>
	/// Invoked by OnClickGetButton with this panel and its current mission data. While it is null,
	/// pressing Get does nothing.
	/// </summary>
	public Action<MissionPanel, UserMissionData> AcceptedReward;

	/// <summary>
	/// Stores the owning window, then fills the row through SetMissionData, which is public and can
	/// also be called alone to refresh it.
	/// </summary>
	public void Initalize(MissionWindow missionWindow, UserMissionData missionData){
		m_missionWindow = missionWindow;
		SetMissionData (missionData);
	}

	public void SetMissionData(UserMissionData missionData)
	{
		// The data is kept for the Get and Info buttons, which read it later.
		m_userMissionData = missionData;

		// UIの表示
		MissionTitle.text	= missionData.name;	// 内容
		MissionInformationText.text	= missionData.sum;
		m_nowNumber			= missionData.num;
		m_needNumber		= missionData.bias;

		// Progress ratio as a float. For example, num 3 with bias 4 gives 0.75, shown as "75.0%".
		// Num 6 with bias 4 gives 1.5, whose label Mathf.Min caps at "100.0%".
		float percentage = ((float)m_nowNumber / (float)m_needNumber);

		AchivementRate.fillAmount = percentage;
		AchivementNum.text = Mathf.Min(percentage * 100f,100f).ToString("f1") + "%";//表示変更: サーバーに送る際はf1である必要はありません

        // ボタンの表示変更
        if (missionData.achieved == 1) {
            // achieved works as three states. 1 means the reward is ready (Get shown), 2 means it
            // was taken (mask and check text shown), and any other value means not achieved (only
            // Info shown). The complete icon shows for 1 and 2.
            GetButton.gameObject.SetActive(true);
            InfoButton.gameObject.SetActive(false);
            ItemMask.enabled = false;//ミッション達成　報酬GET前
					CheckTextObject.SetActive (false);
					CompleteIcon.SetActive (true);
        }
        else if (missionData.achieved == 2) {
            GetButton.gameObject.SetActive(false);
            InfoButton.gameObject.SetActive(false);
            ItemMask.enabled = true;//ミッション達成　報酬GET後
					CheckTextObject.SetActive (true);
					CompleteIcon.SetActive (true);
        }
        else {
            GetButton.gameObject.SetActive(false);
            InfoButton.gameObject.SetActive(true);
            ItemMask.enabled = false;//ミッション未達成
					CheckTextObject.SetActive (false);
					CompleteIcon.SetActive (false);
        }

		//カードだったらここで作る
		// アイテム情報の表示
		if( missionData.reward_type == "CARD") {
			// For card rewards the sprite is hidden and a CardImageUI is built instead.
			// CardStatus.CardStatusDic must hold the reward id for the name lookup.
			ItemGraphic.gameObject.SetActive (false);
			m_RewardID = missionData.reward_id;
			m_itemName = CardStatus.CardStatusDic[m_RewardID].name;

			CardStatus CS = new CardStatus(m_RewardID, 1, 1, 0, 0, 0);
			// A new card image is instantiated and parented to this panel on each call. It is
			// scaled to 0.12 and placed at the hidden sprite's world position.
			CardImageUI CIU = Instantiate(m_cardImageUIPrefab);
			CIU.transform.SetParent (this.transform);
			CIU.transform.localScale = new Vector3 (0.12f, 0.12f, 0.12f);
			CIU.transform.position = ItemGraphic.transform.position;
			CIU.SetStatus (CS, CARD_IMAGE_TYPE.DEFAULT);
		} else {
			string itemName;
			// Non-card rewards take their sprite and name from ItemDataManager by reward type and
			// id.
			ItemGraphic.sprite = SingletonMonoBehaviour<ItemDataManager>.Instance.GetImage(missionData.reward_type, missionData.reward_id, out itemName);
			m_itemName = itemName;

			if(missionData.reward_type == "ITEM") {
				m_RewardID = missionData.reward_id;
			}
		}
		// ItemCount exposes reward_count to callers such as popups.
		m_itemCount = m_userMissionData.reward_count;
		//GPGSの影響を受ける場合は下記の処理を走らせる
		float achivepercentage = ((float)m_nowNumber / (float)m_needNumber) * 100f;
		float number = (float)m_nowNumber;
		// The count later sent to IncrementAchievementSet is m_nowNumber converted to float and
		// back to int.
		int achivenum = (int)number;
		string achiveID = null;

		#region switch
		// Maps mission_id to an achievement id string. Most cases also call RevealingAchievement,
		// while some only set the id. An id with no case leaves achiveID null.
		switch (missionData.mission_id) {
		//全ランダム
		case (int)MISSIONID.INEXISTENCE:
			achiveID = "ACHIEVEMENT_ID_MISSION1";
			break;
		//ランダム地球
		case (int)MISSIONID.ONCE_RANDOM_VENUS:
			achiveID = "ACHIEVEMENT_ID_MISSION2";
			SingletonMonoBehaviour<GPGSManager>.Instance.RevealingAchievement (achiveID, achivepercentage);
			break;
		//ランダム火星
		case (int)MISSIONID.ONCE_RANDOM_MERCAY:
			achiveID = "ACHIEVEMENT_ID_MISSION3";
			SingletonMonoBehaviour<GPGSManager>.Instance.RevealingAchievement (achiveID, achivepercentage);
			break;
		//ランダム土星
		case (int)MISSIONID.ONCE_RANDOM_SNTN:
			achiveID = "ACHIEVEMENT_ID_MISSION4";
			break;
		//ランダム木星
		case (int)MISSIONID.ONCE_RANDOM_SATURN:
			achiveID = "ACHIEVEMENT_ID_MISSION5";
			SingletonMonoBehaviour<GPGSManager>.Instance.RevealingAchievement (achiveID, achivepercentage);
			break;
		//スコアアタック100点
		case (int)MISSIONID.SCORE_ATTACK_POINT_100:
			achiveID = "ACHIEVEMENT_ID_MISSION6";
			SingletonMonoBehaviour<GPGSManager>.Instance.RevealingAchievement (achiveID, achivepercentage);
			break;
		//スコアアタック300点
		case (int)MISSIONID.SCORE_ATTACK_POINT_300:
			achiveID = "ACHIEVEMENT_ID_MISSION7";
			SingletonMonoBehaviour<GPGSManager>.Instance.RevealingAchievement (achiveID, achivepercentage);
			break;
		//スコアアタック500点
		case (int)MISSIONID.SCORE_ATTACK_POINT_500:
			achiveID = "ACHIEVEMENT_ID_MISSION8";
			break;
		//スコアアタック800点
		case (int)MISSIONID.SCORE_ATTACK_POINT_800:
			achiveID = "ACHIEVEMENT_ID_MISSION9";
			SingletonMonoBehaviour<GPGSManager>.Instance.RevealingAchievement (achiveID, achivepercentage);
			break;
		//スコアアタック1000点
		case (int)MISSIONID.SCORE_ATTACK_POINT_1000:
			achiveID = "ACHIEVEMENT_ID_MISSION10";
			SingletonMonoBehaviour<GPGSManager>.Instance.RevealingAchievement (achiveID, achivepercentage);
			break;
		case (int)MISSIONID.SCORE_ATTACK_POINT_1500:
			achiveID = "ACHIEVEMENT_ID_MISSION11";
			SingletonMonoBehaviour<GPGSManager>.Instance.RevealingAchievement (achiveID, achivepercentage);
			break;
		case (int)MISSIONID.SCORE_ATTACK_POINT_1800:
			achiveID = "ACHIEVEMENT_ID_MISSION12";
			SingletonMonoBehaviour<GPGSManager>.Instance.RevealingAchievement (achiveID, achivepercentage);
			break;
		case (int)MISSIONID.SCORE_ATTACK_POINT_2000:
			achiveID = "ACHIEVEMENT_ID_MISSION13";
			SingletonMonoBehaviour<GPGSManager>.Instance.RevealingAchievement (achiveID, achivepercentage);
			break;
			//スコアアタックエンドレス5回プレイ
		case (int)MISSIONID.SCORE_ATTACK_ENDLESS_5_TIMES:
			achiveID = "ACHIEVEMENT_ID_MISSION14";
			break;
			//スコアアタックエンドレス10回プレイ
		case (int)MISSIONID.SCORE_ATTACK_ENDLESS_10_TIMES:
			achiveID = "ACHIEVEMENT_ID_MISSION15";
			SingletonMonoBehaviour<GPGSManager>.Instance.RevealingAchievement (achiveID, achivepercentage);
			break;
			//スコアアタックエンドレス15回プレイ
		case (int)MISSIONID.SCORE_ATTACK_ENDLESS_15_TIMES:
			achiveID = "ACHIEVEMENT_ID_MISSION16";
			SingletonMonoBehaviour<GPGSManager>.Instance.RevealingAchievement (achiveID, achivepercentage);
			break;
			//スコアアタックエンドレス20回プレイ
		case (int)MISSIONID.SCORE_ATTACK_ENDLESS_20_TIMES:
			achiveID = "ACHIEVEMENT_ID_MISSION17";
			SingletonMonoBehaviour<GPGSManager>.Instance.RevealingAchievement (achiveID, achivepercentage);
			break;
			//ユーザーレベル10達成
		case (int)MISSIONID.USER_LEVEL_10:
			achiveID = "ACHIEVEMENT_ID_MISSION18";
			SingletonMonoBehaviour<GPGSManager>.Instance.RevealingAchievement (achiveID, achivepercentage);
			break;
			//ユーザーレベル15達成
		case (int)MISSIONID.USER_LEVEL_15:
			achiveID = "ACHIEVEMENT_ID_MISSION19";
			SingletonMonoBehaviour<GPGSManager>.Instance.RevealingAchievement (achiveID, achivepercentage);
			break;
			//ユーザーレベル20達成
		case (int)MISSIONID.USER_LEVEL_20:
			achiveID = "ACHIEVEMENT_ID_MISSION20";
			break;
			//ユーザーレベル25達成
		case (int)MISSIONID.USER_LEVEL_25:
			achiveID = "ACHIEVEMENT_ID_MISSION21";
			SingletonMonoBehaviour<GPGSManager>.Instance.RevealingAchievement (achiveID, achivepercentage);
			break;
			//ユーザーレベル30達成
		case (int)MISSIONID.USER_LEVEL_30:
			achiveID = "ACHIEVEMENT_ID_MISSION22";
			SingletonMonoBehaviour<GPGSManager>.Instance.RevealingAchievement (achiveID, achivepercentage);
			break;
			//キャラレベル10
		case (int)MISSIONID.CHARACTER_LEVEL_10:
			achiveID = "ACHIEVEMENT_ID_MISSION23";
			SingletonMonoBehaviour<GPGSManager>.Instance.RevealingAchievement (achiveID, achivepercentage);
			break;
			//キャラレベル15
		case (int)MISSIONID.CHARACTER_LEVEL_15:
			achiveID = "ACHIEVEMENT_ID_MISSION24";
			SingletonMonoBehaviour<GPGSManager>.Instance.RevealingAchievement (achiveID, achivepercentage);
			break;
			//キャラレベル20
		case (int)MISSIONID.CHARACTER_LEVEL_20:
			achiveID = "ACHIEVEMENT_ID_MISSION25";
			SingletonMonoBehaviour<GPGSManager>.Instance.RevealingAchievement (achiveID, achivepercentage);
			break;
			//キャラレベル25
		case (int)MISSIONID.CHARACTER_LEVEL_25:
			achiveID = "ACHIEVEMENT_ID_MISSION26";
			break;
			//クリア所持カード数20
		case (int)MISSIONID.NUMBER_OF_POSSESSION_CARD_20:
			achiveID = "ACHIEVEMENT_ID_MISSION27";
			SingletonMonoBehaviour<GPGSManager>.Instance.RevealingAchievement (achiveID, achivepercentage);
			break;
			//クリア所持カード数40
		case (int)MISSIONID.NUMBER_OF_POSSESSION_CARD_40:
			achiveID = "ACHIEVEMENT_ID_MISSION28";
			SingletonMonoBehaviour<GPGSManager>.Instance.RevealingAchievement (achiveID, achivepercentage);
			break;
			//クリア所持カード数60
		case (int)MISSIONID.NUMBER_OF_POSSESSION_CARD_60:
			achiveID = "ACHIEVEMENT_ID_MISSION29";
			SingletonMonoBehaviour<GPGSManager>.Instance.RevealingAchievement (achiveID, achivepercentage);
			break;
			//クリア所持カード数80
		case (int)MISSIONID.NUMBER_OF_POSSESSION_CARD_80:
			achiveID = "ACHIEVEMENT_ID_MISSION30";
			SingletonMonoBehaviour<GPGSManager>.Instance.RevealingAchievement (achiveID, achivepercentage);
			break;
			//所持金ガチャ
		case (int)MISSIONID.POSSESSION_GACHA:
			achiveID = "ACHIEVEMENT_ID_MISSION31";
			SingletonMonoBehaviour<GPGSManager>.Instance.RevealingAchievement (achiveID, achivepercentage);
			break;
			//レアガチャ1回
		case (int)MISSIONID.ONCE_RARE_GACHA:
			achiveID = "ACHIEVEMENT_ID_MISSION32";
			break;
			//レアガチャ3回
		case (int)MISSIONID.THREE_RARE_GACHA:
			achiveID = "ACHIEVEMENT_ID_MISSION33";
			SingletonMonoBehaviour<GPGSManager>.Instance.RevealingAchievement (achiveID, achivepercentage);
			break;
			//レアガチャ5回
		case (int)MISSIONID.FIVE_RARE_GACHA:
			achiveID = "ACHIEVEMENT_ID_MISSION34";
			SingletonMonoBehaviour<GPGSManager>.Instance.RevealingAchievement (achiveID, achivepercentage);
			break;
			//レアガチャ10回
		case (int)MISSIONID.TEN_RARE_GACHA:
			achiveID = "ACHIEVEMENT_ID_MISSION35";
			SingletonMonoBehaviour<GPGSManager>.Instance.RevealingAchievement (achiveID, achivepercentage);
			break;
		}

		// Logs the mission's name, percentage, ids, counts and description as one multi-line
		// message, for every mission whether matched or not.
		Debug.Log (string.Join("\n", new string[]{
			"MissionName:" + missionData.name.Bluegreen(),
			"達成率:" + achivepercentage.ToString().Red() + "%",
			"MissionID:" + missionData.mission_id.ToString().Green(),
			"必要達成数:" + m_needNumber.ToString().Pink(),
			"現在達成数:" + m_nowNumber.ToString().Orange(),
			"GPGSMissionID:" + achiveID.Green(),
			"詳細:"+missionData.sum.Gray()
		} ));


		#endregion switch

		// Runs after the switch for every mission. It passes achiveID as set above with the
		// current count, whether or not that case revealed the achievement.
		SingletonMonoBehaviour<GPGSManager>.Instance.IncrementAchievementSet (achiveID, achivenum);

    }

    /// <summary>
    /// Get handler. Any reward handling is left to the AcceptedReward listener, which receives this
    /// panel and its data.
    /// </summary>
    public void OnClickGetButton()
    {
			// 報酬受け取り
			if( AcceptedReward != null)
				AcceptedReward.Invoke(this, m_userMissionData);

	    }

		///////////////////////////////////////
		///   ミッションのボタン関係コード
		//////////////////////////////////////

		public void OnClickInfoButton() {

			//ミッションポップアップ
			GameObject MissionPopup = ModalWindow.ModalObject (MissionCheckpopup, "Modal BG", "MissionCheckPopUpMain", "CloseButton", null);

			// The prefab must carry a MissionCheckPopup component. Its text, bar and item fields
			// are filled from the stored mission data.
			MissionCheckPopup script = MissionPopup.GetComponent<MissionCheckPopup> ();
			script.MissionInformation.text = m_userMissionData.sum; 
			// The bar uses the same uncapped ratio as the row: num divided by bias.
			script.ProgressBar.fillAmount = (float)m_nowNumber / (float)m_needNumber;

			// アイテム情報の表示
			if( m_userMissionData.reward_type == "CARD") {
				script.ItemGraphic.gameObject.SetActive(false);
				// The card name lookup uses m_RewardID, which SetMissionData sets for card
				// rewards.
				script.ItemName.text = CardStatus.CardStatusDic[m_RewardID].name;

				CardStatus CS = new CardStatus(m_RewardID, 1, 1, 0, 0, 0);
				CardImageUI CIU = Instantiate(m_cardImageUIPrefab);
				// The card image goes under the popup's first child at a fixed local position and
				// is named CardImageUI.
				CIU.transform.SetParent(script.transform.GetChild (0).transform);
				CIU.transform.localScale = new Vector3(0.12f, 0.12f, 0.12f);
				CIU.transform.localPosition = new Vector3 (-46, -79, 0);
				CIU.SetStatus(CS, CARD_IMAGE_TYPE.DEFAULT);
				CIU.gameObject.name = "CardImageUI";
			} else {
				string itemName;
				script.ItemGraphic.gameObject.SetActive(true);
				// The sprite lookup uses m_RewardID rather than reward_id. On this path,
				// SetMissionData assigns it only for ITEM rewards.
				script.ItemGraphic.sprite = SingletonMonoBehaviour<ItemDataManager>.Instance.GetImage(m_userMissionData.reward_type, m_RewardID , out itemName);
				script.ItemName.text = itemName;
			}
			// The count comes straight from the stored data, in both the card and item cases.
			script.ItemNumber.text = m_userMissionData.reward_count.ToString ();
		}

}
