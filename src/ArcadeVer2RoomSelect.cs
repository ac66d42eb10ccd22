/*
 * Exposes a room-entry button and a room-creation button whose click actions come from the caller.
 * Each setter replaces any action set by an earlier call to it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArcadeVer2RoomSelect : MonoBehaviour
{
	public Button btnRoomEntry;
	public Button btnRoomCreate;

	#region ボタンイベント

	/// <summary>
	/// 部屋入室ボタンを押した時のイベントを設定
	/// </summary>
	public void SettingBtnRoomEntryEvent(System.Action someBtnEvent)
	{
		// Listeners added in the inspector are not cleared by RemoveAllListeners.
		btnRoomEntry.onClick.RemoveAllListeners();
		btnRoomEntry.onClick.AddListener(() =>
            {
                someBtnEvent();
            });
	}

	/// <summary>
	/// 部屋作成ボタンを押した時のイベントを設定
	/// </summary>
	public void SettingBtnRoomCreateEvent(System.Action someBtnEvent)
	{
		btnRoomCreate.onClick.RemoveAllListeners();
		btnRoomCreate.onClick.AddListener(() =>
            {
                someBtnEvent();
            });
	}

	#endregion
}
