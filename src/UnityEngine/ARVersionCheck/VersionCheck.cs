/*
 * Decides whether the app may enter its ARCore scene on Android. GoARmode reads the OS SDK level
 * through a Java call and stops with a one-button modal when it is too low. Otherwise it starts a
 * coroutine that asks ARCore whether its APK is available, then either loads the AR scene or shows
 * a modal whose OK callback opens a web page, requests installation or quits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GoogleARCore;

namespace UnityEngine.ARVersionCheck
{
	
	public class VersionCheck : MonoBehaviour
	{
		static System.Action aug;
		
		public void GoARmode()
		{
			// An SDK_INT below 24 ends here with a modal, and the ARCore coroutine never starts.
			if(GetVersion() < 24)
			{
				ModalWindow.ModalOk("ARモード確認", "お使いの端末のOSバージョンには対応していません。\nARモードの使用にはAndroid7.0以上のARCore対応端末が必要です。", () =>
					{
						Application.OpenURL("https://developers.google.com/ar/discover/");
					});
			}
			else
			{
				StartCoroutine(CheckARCoreAvailability());
			}
		}
		
		public int GetVersion() {
			// SDK_INT is read from android.os.Build.VERSION through Java interop, so this works
			// only on Android.
			AndroidJavaClass c = new AndroidJavaClass("android.os.Build$VERSION");
			int sdkInt = c.GetStatic<int>("SDK_INT");
			return sdkInt;
		}
		
		//ARCore対応チェック
		public IEnumerator CheckARCoreAvailability()
		{
			AsyncTask<ApkAvailabilityStatus> checkTask = Session.CheckApkAvailability();

			// The coroutine waits until the availability query finishes, so Result is read only
			// after it has been set.
			yield return checkTask.WaitForCompletion();
			switch (checkTask.Result)
			{
				case ApkAvailabilityStatus.SupportedApkTooOld:
					ModalWindow.ModalOk("ARモード確認", "サポートされているapkが古いです", null);
					break;
				case ApkAvailabilityStatus.SupportedInstalled:
					// The ARCore APK is already installed.
					SceneController.Instance.GotoNextScene(SceneName.ARCORE, true);
					break;
				case ApkAvailabilityStatus.SupportedNotInstalled:
					ModalWindow.ModalOk("ARモード確認", "ARCoreがインストールされていません",
						()=>
						{
							// Installation is requested only after the user taps OK.
							Session.RequestApkInstallation(false);
						});
					break;
				case ApkAvailabilityStatus.UnknownError:
					ModalWindow.ModalOk("ARモード確認", "予期せぬエラーが発生しました。\nアプリケーションを終了します。", 
						() =>
						{
							Application.Quit();
						});
					break;
				case ApkAvailabilityStatus.UnsupportedDeviceNotCapable:
					ModalWindow.ModalOk("ARモード確認", "サポートされていない端末です。\nARモードの使用にはARCore対応端末が必要です。", () =>
					{
						Application.OpenURL("https://developers.google.com/ar/discover/");
					});
					yield break;
			}

		}
		
		//IOS対応チェック
		static public bool IsSupportedArKit()
		{
			
			return true;
		}
		
		
	}

}
