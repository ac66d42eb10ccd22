/*
 * One entry in the special shop selection list. Init stores the shop record, wires the banner
 * button to hand that record back to the caller, and sets the remaining-time label once from the
 * current Unix time. LoadTextureCorutine fades in a banner texture fetched through
 * CachedWWWLoader.
 */
using System;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

public class MenuSpecialShopSelectScrollItemPrefab : MonoBehaviour
{
	[SerializeField]
	RawImage imgBanner;
	[SerializeField]
	Button btnBanner;
	[SerializeField]
	Text txtTimer;

	/// <summary>
	/// Starts as an empty record so the field is never null before Init replaces it.
	/// </summary>
	NodeDataSHP1120.SPShopList spShopData = new NodeDataSHP1120.SPShopList();

	/// <summary>
	/// The banner is made transparent at once, then fades to full alpha over 0.5 seconds only when
	/// the download reports no error; on error it stays invisible.
	/// </summary>
	private IEnumerator LoadTextureCorutine( string someUrl )
	{
		this.imgBanner.CrossFadeAlpha (0f, 0f, true);

		yield return CachedWWWLoader.Load (someUrl, (www) => {

			if (string.IsNullOrEmpty (www.error))
			{
				imgBanner.texture = www.textureNonReadable;
				imgBanner.texture.filterMode = FilterMode.Bilinear;
				imgBanner.texture.wrapMode = TextureWrapMode.Clamp;
				this.imgBanner.CrossFadeAlpha (1f, 0.5f, true);
			}
		});

	}


	public void Init( NodeDataSHP1120.SPShopList someSpShopData, Action<NodeDataSHP1120.SPShopList> someBannerEvent )
	{
		spShopData = someSpShopData;

		// The lambda reads the field, not the parameter, so a click passes whatever spShopData
		// holds at that moment.
		btnBanner.onClick.AddListener(() =>
		{
			someBannerEvent( spShopData );
		});

		// 現在時刻を取得し表示する残り時間を求める ( ここで取得させていただかないと1分ごとに時間を取得し続けなければいけない...... )
		long tNowTime = UnixTime.Now();
		// The thresholds below treat this difference as seconds; close_data earlier than now gives
		// a negative value.
		long remainTime = spShopData.close_data - tNowTime;

		// 残り時間
		if( remainTime < 0 ) {                      // マイナスは無期限扱い
			txtTimer.text = "無期限";
		}
		else if( remainTime >= 86400 ) {            // 1日以上
			// Rounding is up, e.g. 90000 s gives 90000/86400 ≈ 1.04, shown as 2 days.
			int remainDay = Mathf.CeilToInt( remainTime / 86400f );
			txtTimer.text = string.Format( "あと {0} 日", remainDay );
		}
		else if( remainTime >= 1 * 3600 ) {          // 1時間以上
			// Also rounded up: 3601 s gives about 1.0003, shown as 2 hours, while exactly 3600 s
			// shows 1 hour.
			int remainHour = Mathf.CeilToInt( remainTime / 3600f );
			txtTimer.text = string.Format( "あと {0} 時間", remainHour );
		}
		else {
			// Covers 0 to 3599 s: 30 s rounds up to 1 minute, but exactly 0 shows 0 minutes.
			int remainMin = Mathf.CeilToInt( remainTime / 60f );
			txtTimer.text = string.Format( "あと {0} 分", remainMin );
		}


	}
}
