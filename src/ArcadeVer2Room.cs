using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ArcadeVer2Room : MonoBehaviour {
	/// <summary>
	/// ルームID
	/// </summary>
	public Text txtRoomID;

	/// <summary>
	/// ラインリンクボタン
	/// </summary>
	public Button btnLineLink;
	/// <summary>
	/// ツイッターリンクボタン
	/// </summary>
	public Button btnTwitterLink;

	/// <summary>
	/// 対戦者不在時の注意文親オブジェクト
	/// </summary>
	public GameObject objOpponentAbsenceParent;

	/// <summary>
	/// 対戦者がいたときにのプレイヤーデータ親オブジェクト
	/// </summary>
	public GameObject objOpponentDataParent;

	/// <summary>
	/// 相手の部屋内ポジション
	/// </summary>
	public Text txtOpponentPosition;
	/// <summary>
	/// 相手の名前
	/// </summary>
	public Text txtOpponentName;
	/// <summary>
	/// 相手のキャラアイコン
	/// </summary>
	public Image imgOpponentCharaIcon;
	/// <summary>
	/// 相手の現在の準備状態
	/// </summary>
	public Text txtOpponentPreparatoryState;
	/// <summary>
	/// 相手の選択しているプレイヤーメッセージ
	/// </summary>
	public Text txtOpponentMessage;
	/// <summary>
	/// 追い出すボタン
	/// </summary>
	public Button btnExpel;

	/// <summary>
	/// 変更準備ボタンのテキスト
	/// </summary>
	public Text txtChangePreparation;
	/// <summary>
	/// 変更準備ボタン
	/// </summary>
	public Button btnChangePreparation;
	/// <summary>
	/// 自分の選択しているプレイヤーメッセージ
	/// </summary>
	public Text txtMyselfMessage;
	/// <summary>
	/// プレイヤーメッセージ変更ボタン
	/// </summary>
	public Button btnMessageSelect;
	/// <summary>
	/// 自分の部屋内ポジション
	/// </summary>
	public Text txtMyselfPosition;

	/// <summary>
	/// 相手の準備が出来た時の画面用タッチ禁止グレーアウト
	/// </summary>
	public Image imgMatchingGrayout;

	/// <summary>
	/// デッキ選択モジュールプレハブ
	/// </summary>
	public GameObject deckSelectModule;

	/// <summary>
	/// デッキ選択モジュールのタッチ禁止マスク
	/// </summary>
	public GameObject deckSelectModuleMask;

	/// <summary>
	/// 初期化完了フラグ
	/// </summary>
	public bool flagInit = false;

	/// <summary>
	/// ラインのリンクボタンに登録する処理を行う
	/// </summary>
	/// <param name="someBtnEvent">登録処理</param>
	public void SettingBtnLineLinkEvent(System.Action someBtnEvent) {
		// Each setter clears runtime listeners first, so calling it again replaces the action.
		btnLineLink.onClick.RemoveAllListeners();
		btnLineLink.onClick.AddListener(() => {
			someBtnEvent();
		});

	}
	/// <summary>
	/// ツイッターのリンクボタンに登録する処理を行う
	/// </summary>
	/// <param name="someBtnEvent">登録処理</param>
	public void SettingBtnTwitterLinkEvent(System.Action someBtnEvent) {
		btnTwitterLink.onClick.RemoveAllListeners();
		btnTwitterLink.onClick.AddListener(() => {
			someBtnEvent();
		});

	}
	/// <summary>
	/// 追い出すボタンに登録する処理を行う
	/// </summary>
	/// <param name="someBtnEvent">登録処理</param>
	public void SettingBtnExpelEvent(System.Action someBtnEvent) {
		btnExpel.onClick.RemoveAllListeners();
		btnExpel.onClick.AddListener(() => {
			someBtnEvent();
		});

	}
	/// <summary>
	/// 変更準備ボタンに登録する処理を行う
	/// </summary>
	/// <param name="someBtnEvent">登録処理</param>
	public void SettingBtnChangePreparationEvent(System.Action someBtnEvent) {
		btnChangePreparation.onClick.RemoveAllListeners();
		btnChangePreparation.onClick.AddListener(() => {
			someBtnEvent();
		});

	}
	/// <summary>
	/// メッセージ選択ボタンに登録する処理を行う
	/// </summary>
	/// <param name="someBtnEvent">登録処理</param>
	public void SettingBtnMessageSelectEvent(System.Action someBtnEvent) {
		btnMessageSelect.onClick.RemoveAllListeners();
		btnMessageSelect.onClick.AddListener(() => {
			someBtnEvent();
		});
	}

	/// <summary>
	/// ビュー側の設定を行う
	/// </summary>
	public void ViewSetting(NodeDataPRM1280 someRoomData, List<string> someMessageList) {
		//ルームデータから、プレイヤー以外のデータを取り出す
		PRMLobby playerData = someRoomData.lobby.Find((data) => data.guid == UserData.Instance.UserID);
		// The player's own entry must be in the lobby, since it is read below without a null
		// check. Any other entry counts as the opponent; none means the room has no opponent yet.
		PRMLobby opponentData = someRoomData.lobby.Find((data) => data.guid != UserData.Instance.UserID);

		//ルームID設定
		txtRoomID.SetText("ID : {0}", someRoomData.room_num);

		//ルームオーナー、ゲストの振り分け設定
		if (playerData.is_host == 1) {
			// Only the host is shown the expel button.
			txtMyselfPosition.SetText("OWNER");
			txtOpponentPosition.SetText("GUEST");
			btnExpel.gameObject.SetActive(true);

		} else {
			txtMyselfPosition.SetText("GUEST");
			txtOpponentPosition.SetText("OWNER");
			btnExpel.gameObject.SetActive(false);
		}

		// The share buttons show only while the room has no opponent.
		if (opponentData == null) {
			//対戦者不在時の設定

			objOpponentAbsenceParent.SetActive(true);
			objOpponentDataParent.SetActive(false);

			btnLineLink.gameObject.SetActive(true);
			btnTwitterLink.gameObject.SetActive(true);

		} else {
			//対戦者がいる時の設定

			objOpponentAbsenceParent.SetActive(false);
			objOpponentDataParent.SetActive(true);

			btnLineLink.gameObject.SetActive(false);
			btnTwitterLink.gameObject.SetActive(false);

			//相手のキャラアイコンは一旦、未設定
			txtOpponentName.SetText(opponentData.name);
			// Status 0 is preparing, 1 is ready and any other value reads as deck selection.
			txtOpponentPreparatoryState.SetText(opponentData.status == 0 ? "準備中" : opponentData.status == 1 ? "準備完了" : "デッキ選択中");
			// message_id indexes the list directly, so the list must cover every id either player
			// can pick.
			txtOpponentMessage.SetText(someMessageList[opponentData.message_id]);
		}


		//プレイヤーの準備状態によるボタンの設定
		ChangePreparationButtonSetting(playerData.status == 1 ? true : false);
		//プレイヤーの準備状態によるデッキ選択制御
		DeckSelectBtnActive(playerData.status == 1 ? false : true);

		//自分の選択メッセージの表示
		txtMyselfMessage.SetText(someMessageList[playerData.message_id]);


		//対戦が始まったらタッチ禁止グレーアウトを点灯
		imgMatchingGrayout.gameObject.SetActive(someRoomData.is_start == 1 ? true : false);
	}

	/// <summary>
	/// 準備状態ボタンの表示セットアップを行う
	/// </summary>
	/// <param name="somePreparation"></param>
	void ChangePreparationButtonSetting(bool somePreparation) {
		// Ready (status 1) turns the button into a cancel and masks the deck selector so the deck
		// cannot change while ready.
		txtChangePreparation.SetText(somePreparation ? "準備解除" : "準備完了");
		deckSelectModuleMask.SetActive(somePreparation);
	}

	/// <summary>
	/// 準備完了か否かで、デッキ選択画面を使用可能にするかを操作する
	/// </summary>
	/// <param name="someActive">使用可能か不可能かを判断するフラグ</param>
	void DeckSelectBtnActive(bool someActive) {
		// The component is looked up on each call; the object must carry a DeckSelectModule or
		// this throws.
		deckSelectModule.GetComponent<DeckSelectModule>().flagBtnEventRun = !someActive;
	}

	/// <summary>
	/// プライベートルームのボタン使用可能フラグ。指定したフラグを元に、ルームボタンを操作する。
	/// </summary>
	/// <param name="someIntractable">使用可能か否か判断するフラグ</param>
	public void PrivateRoomButtonsIntractable(bool someIntractable) {
		// Only these three buttons are toggled; the share buttons keep their state.
		btnExpel.interactable = someIntractable;
		btnMessageSelect.interactable = someIntractable;
		btnChangePreparation.interactable = someIntractable;
	}
}
