/*
 * Loads a banner picture from a URL and passes the banner's pointer down, up and drag events to
 * callbacks supplied by the caller. Init starts the load coroutine and wraps each callback in a
 * UnityEvent listener, and the EventSystem handlers below invoke those UnityEvents. The banner
 * stays transparent until the download succeeds, then fades in.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections;

public class GachaBannerObject : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
	//ガシャバナー画像
	[SerializeField]
	private RawImage imgBanner;

	//ガシャバナーで使用するイベント
	private UnityEvent eventDown = new UnityEvent();

	private UnityEvent eventUp = new UnityEvent();

	private UnityEvent eventDrag = new UnityEvent();

	private IEnumerator LoadTextureCorutine(string someUrl)
	{
		// Alpha 0 with a duration of 0 hides the banner at once, so nothing is visible while the
		// download runs.
		imgBanner.CrossFadeAlpha(0, 0, true);

		//URLへ接続する
		yield return CachedWWWLoader.Load(
			someUrl,
			(WWW www) =>
			{
				// On a download error the texture is never assigned, so the banner remains fully
				// transparent.
				if (string.IsNullOrEmpty(www.error)) { 
					imgBanner.texture = www.textureNonReadable;
					imgBanner.texture.filterMode = FilterMode.Bilinear;
					imgBanner.texture.wrapMode = TextureWrapMode.Clamp;
					imgBanner.CrossFadeAlpha(1, 0.5f, true);
				}
			},
			null
		);
	}

	//初期化
	public void Init(string someURL,System.Action someDownEvent,System.Action someUpEvent,System.Action someDragEvent)
	{
		//bannerの画像取得
		StartCoroutine(LoadTextureCorutine(someURL));

		//ドラッグイベントに登録する処理を記入
		eventDown.AddListener(()=>
		{
			// A null callback throws when the pointer event fires, not at Init; calling Init again
			// adds more listeners, so each event would then call every registered callback.
			someDownEvent();
		});

		eventUp.AddListener(() =>
		{
			someUpEvent();
		});

		eventDrag.AddListener(() =>
		{
			someDragEvent();
		});

	}
	//イベントが発火した場合、EventSystemから呼び出される

	//マウスダウン時
	void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
	{
		//各イベント検知
		if (eventDown != null)
		{
			eventDown.Invoke();
		}
	}

	//マウスアップ時
	void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
	{
		//各イベント検知
		if (eventUp != null)
		{
			eventUp.Invoke();
		}
	}
	//ドラッグ処理
	void IDragHandler.OnDrag(PointerEventData eventData)
	{
		//各イベント検知
		if (eventDrag != null)
		{
			eventDrag.Invoke();
		}
	}
}
