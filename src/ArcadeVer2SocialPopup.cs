/*
 * Binds the four buttons of a share popup, three sharing buttons and a cancel button, to
 * caller-supplied actions. The title and body text fields have no setter in this class.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArcadeVer2SocialPopup : PopupBase
{
	public Text txtTitle;
	public Text txtMain;

	public Button btnTwitter;
    public Button btnLine;
    public Button btnFacebook;

    public Button btnCancel;

    #region ボタンイベント

    /// <summary>
    /// Twitterを押した時のイベントを設定
    /// </summary>
    public void SettingBtnTwitterEvent(System.Action someBtnEvent)
    {
        // Removing script-added listeners first keeps one action per button even when the setter
        // runs again.
        btnTwitter.onClick.RemoveAllListeners();
        btnTwitter.onClick.AddListener(() =>
            {
                someBtnEvent();
            });
    }

    /// <summary>
    /// Lineを押した時のイベントを設定
    /// </summary>
    public void SettingBtnLineEvent(System.Action someBtnEvent)
    {
        btnLine.onClick.RemoveAllListeners();
        btnLine.onClick.AddListener(() =>
            {
                someBtnEvent();
            });
    }

    /// <summary>
    /// Facebookを押した時のイベントを設定
    /// </summary>
    public void SettingBtnFacebookEvent(System.Action someBtnEvent)
    {
        btnFacebook.onClick.RemoveAllListeners();
        btnFacebook.onClick.AddListener(() =>
            {
                someBtnEvent();
            });
    }

    /// <summary>
    /// キャンセルボタンを押した時のイベントを設定
    /// </summary>
    public void SettingBtnCancelEvent(System.Action someBtnEvent)
    {
        // Cancel is wired the same way as the other buttons, and closing the popup is left to the
        // action.
        btnCancel.onClick.RemoveAllListeners();
        btnCancel.onClick.AddListener(() =>
            {
                someBtnEvent();
            });
    }

    #endregion
}
