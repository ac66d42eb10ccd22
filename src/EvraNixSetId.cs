/*
 * Registers and reads the in-app user id on the current EvraNix user session and reports each
 * outcome with a modal dialog. SetInAppDataId registers a fixed id and then requests the logo
 * scene. GetInAppDataId reads the id back and shows it, and if the read fails, the dialog's OK
 * runs SetInAppDataId again. DisplaySystemErrorMessage shows an authentication failure dialog
 * whose OK quits the app.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class EvraNixSetId : MonoBehaviour
{
	private static UnityEngine.Events.UnityAction<EvraNix.Error> idSetResult;
	private static UnityEngine.Events.UnityAction<EvraNix.Error, string> getIdResult;


	private static Action acceptResult = null;
	private static Action rejectResult = null;
	private static Action responseError = null;
	private static Action postError = null;
	private static Action repeateError = null;
	private static Action contyuneIdSetting = null;
    
	// Use this for initialization
	void Start()
    {
	}

	//InAdIDの登録
	public void SetInAppDataId()
    {
        // The id is a fixed string, so every call registers the same value.
        string inAppUserId = "evranix_test";
        EvraNix.UserSession session = EvraNix.UserSession.GetCurrent();
		// The id is registered with no extra data.
		IDictionary<string, object> extras = null;
        session.SetInAppUserId(inAppUserId, extras, delegate (EvraNix.Error error)
        {
			if (error != null)
			{
				// Error -21061 only shows a dialog, while -21063 and unlisted codes show nothing.
				// Every case then reaches the scene request below.
				if (error.Code == -21061)
				{
					ModalWindow.ModalOk("認証エラー", "エラーコード-21061", () =>
					{
					});
				}
				else if (error.Code == -21063)
				{

				}
				else if (error.Code == -21000)
				{
					ModalWindow.ModalOk("サーバーエラー", "ネットワーク接続を確認してください-21000", () =>
					{
						// For -21000, the logo scene is requested again when OK is pressed, in
						// addition to the request below.
						SceneController.Instance.GotoNextScene(SceneName.LOGO, true);
					});
				}
				else
				{

				}
			}
			else // 正常時
			{
			}
			// This runs after success and after every error code.
			SceneController.Instance.GotoNextScene(SceneName.LOGO, true);
		});
	}

	//inAdIDの取得
	public void GetInAppDataId()
    {
		EvraNix.UserSession session = EvraNix.UserSession.GetCurrent();
		session.GetInAppUserId(delegate (EvraNix.Error error, string inAppUserId, IDictionary<string, object> extras)
		{
			if (error != null)
			{
				//21062再認証→再認証処理を行って下さい
				if (error.Code == -21062)
				{
					ModalWindow.ModalOk("AndApp認証", "認証エラー21062", delegate ()
					{
						//EvraNixId済み　再認証
						SetInAppDataId();
					});
					// Returning skips the dialog that shows the id, so it appears only when the
					// read succeeds.
					return;
				}
				ModalWindow.ModalOk("AndApp認証", "認証エラー21062", delegate ()
				{
					//EvraNixId済み　再認証
					SetInAppDataId();
				});
				return;
			}
			ModalWindow.ModalOk("EvraNix", "inAppUserId:" + inAppUserId, delegate ()
			{
			});
		});
	}

	//IDの取得デバッグ
	public void GetIDToken()
    {
        EvraNix.UserSession session = EvraNix.UserSession.GetCurrent();
		EvraNix.UserSession.GetCurrent().GetIDToken(delegate (EvraNix.Error error, string idToken)
		{
			if (error != null && error.Code == -21000)
			{
			}
		});
	}

	public void DisplaySystemErrorMessage()
    {
		ModalWindow.ModalOk("認証エラー", "認証に失敗しました", () =>
		{
			UnityEngine.Application.Quit();  // ゲームの終了
		});
    }
}
