/*
 * Base row for the challenge list. Initialize stores the data holder, sets the name and formats
 * the close time, and derived rows add their own fields on top. A button click raises Clicked with
 * the stored holder. When the row is enabled with data but no texture, a coroutine loads the
 * banner from the resources URL, and disabling stops it.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ChallengeSelectListItem : MonoBehaviour
{
	[SerializeField]
	private RawImage image;
	[SerializeField]
	private Button button;
	[SerializeField]
	private Text challengeNameText;
	[SerializeField]
	private Text remainNumber;
	[SerializeField]
	private GameObject newText;

	protected ChallengeDataHolder holder;
	public Action<ChallengeDataHolder> Clicked;

	IEnumerator bannerCoroutine;

	/// <summary>
	/// Banner paths are appended to this base, so a BannerImage of "a.png" loads WEBROOT +
	/// "resources/a.png".
	/// </summary>
	public static string UrlBase {
		get { return Config.WEBROOT + "resources/"; }
	}

	void Awake()
	{
		if (button) {
			button.onClick.AddListener(() => {
				if (Clicked != null) Clicked(holder);
			});
		}
	}

	void OnEnable()
	{
		// Only Initialize sets holder, so an enable that happens before Initialize starts no load,
		// and once a texture is set later enables do not reload it.
		if (image && !image.texture && holder != null) {
			StartCoroutine(bannerCoroutine = SetBannerImage(UrlBase + holder.BannerImage));
		}
	}

	void OnDisable()
	{
		// Stopping mid-load leaves the texture unset, so the next enable tries again.
		if (bannerCoroutine != null) {
			StopCoroutine(bannerCoroutine);
			bannerCoroutine = null;
		}
	}

	public virtual void Initialize(ChallengeDataHolder data)
	{
		if (data == null) {
			throw new ArgumentNullException();
		}

		holder = data;

		if (challengeNameText) {
			challengeNameText.text = data.Name;
		}

		if (remainNumber) {
			try {
				// DateTime.Parse uses the current culture; an unparsable or null CloseTime hides
				// the label and logs the exception. Month, day, hour and minute are shown as plain
				// unpadded numbers.
				var closeTime = DateTime.Parse(data.CloseTime);
				remainNumber.gameObject.SetActive(true);
				remainNumber.text = string.Format("{0}月{1}日{2}:{3}まで", closeTime.Month, closeTime.Day, closeTime.Hour, closeTime.Minute);
			} catch (Exception e) {
				remainNumber.gameObject.SetActive(false);
				Debug.LogError(e);
			}
		}
	}

	IEnumerator SetBannerImage(string url)
	{
		yield return CachedWWWLoader.Load(url, (www) => {
			// A failed download logs a warning with the URL and leaves the image unchanged.
			if (www.error != null) {
				Debug.LogWarning(www.error + " : " + url);
				return;
			}
				
			if (image) {
				image.gameObject.SetActive(true);
				// Any earlier texture is detached and destroyed before the new one is assigned.
				if (image.texture) {
					var texture = image.texture;
					image.texture = null;
					Destroy(texture);
				}
				image.texture = www.textureNonReadable;
				image.texture.filterMode = FilterMode.Bilinear;
				image.texture.wrapMode = TextureWrapMode.Clamp;
			}
		});
	}
}
