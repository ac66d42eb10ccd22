/*
 * Shows one pickup card. SetCardImage looks the card up in CardStatus.CardStatusDic and downloads
 * its pickup image. SetButtonCallback sets the single click action, and Release destroys the
 * loaded texture.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System;

public class PickupCardNode : MonoBehaviour {
	
	[SerializeField]
	private RawImage image;

	[SerializeField]
	private Button button;

	public int CardId
	{
		get;
		private set;
	}
	
	public void SetCardImage(int cardID)
    {
        CardData cardData;
        if (CardStatus.CardStatusDic.TryGetValue(cardID, out cardData) && cardData != null)
        {
            // The image stays hidden until the download succeeds. An unknown card instead disables
            // the RawImage component, and CardId is recorded in both cases.
            image.gameObject.SetActive(false);
            StartCoroutine(SetImage(GachaManagerVer4.UrlBase + "pickup" + cardData.image + ".png"));
        }
        else
        {
            image.enabled = false;
        }

        CardId = cardID;
    }

    private IEnumerator SetImage(string url)
    {
        yield return CachedWWWLoader.Load(url, (www) => {
			if(www.error != null)
			{
				Debug.LogWarning(www.error + " : " + url);
				return;
			}

			// image may already be destroyed when the load finishes, so it is checked before use.
			if(image)
			{
				image.gameObject.SetActive(true);
				image.texture = www.textureNonReadable;
				image.texture.filterMode = FilterMode.Bilinear;
				image.texture.wrapMode = TextureWrapMode.Clamp;
			}
		});
    }

	public void SetButtonCallback(Action action)
	{
		// Earlier callbacks are removed, so passing null leaves the button with no action.
		button.onClick.RemoveAllListeners();

		if(action != null)
		{
			button.onClick.AddListener(() => {
				action();
			});
		}
	}

	public void Release()
	{
		if(image.texture)
		{
			var t = image.texture;
			image.texture = null;
			GameObject.Destroy(t);
		}
	}
}
