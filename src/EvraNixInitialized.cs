/*
 * Initializes the EvraNix SDK when the SDK reports that it is not yet initialized, using
 * configuration loaded from a file. If the initialization callback gets an error, it logs the
 * code, shows an OK dialog whose handler quits the app, and also starts a coroutine that quits
 * after 1.5 seconds. The static tracking helpers pass fixed event ids to EvraNixTracking.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EvraNixInitialized : MonoBehaviour {

	private static Action acceptResult = null;
	private static Action rejectResult = null;


	private void Awake()
	{
	}

	void Start()
    {
    }

	public void EvraNixInitialization()
	{
		// アプリ全体で1度だけ初期化処理
		if (!EvraNix.SDK.IsInitialized)
		{
			EvraNix.ConfigBuilder configBuilder = EvraNix.ConfigBuilder.Instance();
			configBuilder.LoadFromFile();

			EvraNix.SDK.Initialize(configBuilder, delegate (EvraNix.Error error, EvraNix.LaunchOptions launchOption)
			{
				if (error != null)
				{
					// The error code is logged before any dialog is shown, so it is recorded
					// whichever branch follows.
					Debug.Log(StringExtensions.Red("AndAppエラー：") + error.Code);

					if (error.Code == -21005)
					{
						ModalWindow.ModalOk("多重起動エラー", "すでにApplicationは起動しています", () =>
						{
							Application.Quit();
						});
						// This quits after 1.5 seconds even if the dialog is never confirmed. The
						// coroutine runs on this MonoBehaviour, so it stops if the object is
						// destroyed or disabled first.
						StartCoroutine(TimeDelayQuit(1.5f));
					}
					else
					{
						ModalWindow.ModalOk("AndAppエラー", "エラーコード" + error.Code, () =>
						{
							Application.Quit();  // ゲームの終了
						});
						StartCoroutine(TimeDelayQuit(1.5f));
					}

				}
				else
				{
					Debug.Log(EvraNix.SDK.IsInitialized);
				}
			});
			// This keeps the object across scene loads, so it can still host the quit coroutines
			// when the SDK callback arrives later.
			DontDestroyOnLoad(this);
		}
	}

	IEnumerator TimeDelayQuit(float delayTime)
	{
		yield return new WaitForSeconds(delayTime);     //引数分遅らせる
		Application.Quit();
	}

	//イベント登録時に使用
	#region EvraNixTracking

	public static void EvraNixDatalinkTracking()
    {
        EvraNixTracking("aaevt_datalink");
    }

    public static void EvraNixNewdataTracking()
    {
        EvraNixTracking("aaevt_newdata");
    }

    public static void EvraNixTracking(string event_id)
    {
    }

	#endregion
}
