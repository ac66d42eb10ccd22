/*
 * Runs a gacha screen's summary banner and its pickup card carousel. Setup hides the banner and
 * loads it in the background, then turns the gacha's pickup card IDs into CardData through
 * CardStatus.CardStatusDic and hands the rotated list to the infinite scroll. As the scroll index
 * changes, the name, job icon, rarity stars and an "n/total" indicator are updated. Auto-scroll,
 * card selection and arrow clicks go out through the public delegate fields. The one
 * autoScrollCoroutine field lets a rebuild stop the running auto-scroll first.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class GachaMainDisplay : MonoBehaviour {

	public Text pickupCardName;
	public Image pickupCardJobImage;
	public Text pickupCardRarityText;
	public Button pickupDetailButton;
	public Button btnGachaPickupRight;
	public Button btnGachaPickupLeft;
	public Text pickupIndicatorText;

	[SerializeField] RawImage summaryImage;
	[SerializeField] FixedScrollRect2  pickupScrollRect;
	[SerializeField] InfiniteScroll pickupInfiniteScroll;
	[HeaderAttribute("画像参照")]
	[SerializeField] Sprite[] jobImages = new Sprite[5];

	/// <summary>
	/// The enumerator started on the scroll rect, kept so the same instance can be stopped. It is
	/// null when no auto-scroll is running.
	/// </summary>
	IEnumerator autoScrollCoroutine;

	/// <summary>
	/// StartAutoScroll calls this without a null check, so it must be assigned before Setup
	/// whenever two or more pickup cards can appear.
	/// </summary>
	public Func<FixedScrollRect2, IEnumerator> AutoScrollPickupCard;
	public Action<int> SelectedPickupCard;
	public Action<GachaMainDisplay> PickupLeftButtonClicked;
	public Action<GachaMainDisplay> PickupRightButtonClicked;

	void Awake () {
		// The buttons only raise the click events. Nothing scrolls unless a subscriber calls
		// PickupLeftScroll or PickupRightScroll.
		btnGachaPickupLeft.onClick.AddListener(OnPickupLeftButton);
		btnGachaPickupRight.onClick.AddListener(OnPickupRightButton);
	}

	public void Setup (GachaListGAC1111 gachaData) {
		// The banner stays hidden until a download succeeds, and stays hidden if it fails.
		summaryImage.gameObject.SetActive (false);
		StartCoroutine (SetSummaryImage (GachaManagerVer4.UrlBase + gachaData.left_banner_image));

		CreatePickupCards (gachaData.pick_up_list, 0);
	}

	// サマリー画像設定
	IEnumerator SetSummaryImage (string url) {
		yield return CachedWWWLoader.Load (url, (www) => {
			if (www.error != null) {
				Debug.LogWarning (www.error + " : " + url);
				return;
			}

			// The Unity null check skips the update if the image was destroyed while the download
			// ran.
			if (summaryImage) {
				summaryImage.gameObject.SetActive (true);
				// The earlier texture is destroyed so repeated Setup calls do not keep old
				// downloads alive.
				if (summaryImage.texture) {
					Texture tex = summaryImage.texture;
					summaryImage.texture = null;
					UnityEngine.Object.Destroy (tex);
				}
				summaryImage.texture = www.textureNonReadable;
				summaryImage.texture.filterMode = FilterMode.Bilinear;
				summaryImage.texture.wrapMode = TextureWrapMode.Clamp;
			}
		}, null);
	}

	public void PickupLeftScroll () {
		pickupScrollRect.IncreasePosition ();
	}

	public void PickupRightScroll () {
		pickupScrollRect.DecreasePosition ();
	}

	// ピックアップカード生成
	void CreatePickupCards (int[] pick_up_list, int startPosition) {
		// Stops the previous auto-scroll so it cannot keep moving the rebuilt list.
		StopAutoScroll (pickupScrollRect);

		CardData[] pickupCards = null;
		List<CardData> pickupList = new List<CardData>();
		// Unknown IDs and null entries are dropped, so pickupCount can be smaller than the list. A
		// null list gives zero cards.
		if (pick_up_list != null) {
			foreach (int card_id in pick_up_list) {
				CardData cardData;
				if (CardStatus.CardStatusDic.TryGetValue (card_id, out cardData) && cardData != null) {
					pickupList.Add (cardData);
				}
			}
		}
		int pickupCount = pickupList.Count;
		if (pickupCount > 0) {
			// Wraps any start into 0..count-1. For example, -1 with 3 cards gives -1 % 3 = -1,
			// then +3 = 2.
			startPosition = startPosition % pickupCount;
			if (startPosition < 0) {
				startPosition += pickupCount;
			}
			if (startPosition > 0) {
				// Rotates the list so the start card comes first: [A,B,C] with start 1 becomes
				// [B,C,A].
				pickupCards = pickupList.GetRange (startPosition, pickupCount - startPosition).Concat (pickupList.GetRange (0, startPosition)).ToArray ();
			} else {
				pickupCards = pickupList.ToArray ();
			}
		}

		// ピックアップセットアップ
		var pickupInfiniteScrollSetup = pickupInfiniteScroll.GetComponent<GachaPickupInfiniteScrollSetup>();
		// If the setup component is missing, the cards are not passed, but Init still runs with
		// the count.
		if (pickupInfiniteScrollSetup) {
			(pickupInfiniteScrollSetup as GachaPickupInfiniteScrollSetup).SetPickupCards (pickupCards);
			(pickupInfiniteScrollSetup as GachaPickupInfiniteScrollSetup).Updated = UpdatePickupScrollItem;
		}
		// Releases the existing nodes before Init rebuilds the scroll.
		foreach (RectTransform item in pickupInfiniteScroll.itemList) {
			item.GetComponent<PickupCardNode>().Release();
		}
		pickupInfiniteScroll.Init (pickupCount);
		// Two or more cards get arrows, unrestricted movement for wraparound and auto-scroll. One
		// card is clamped with no arrows. Zero cards clear the labels and return before
		// pickupCards[0] is read, because pickupCards is still null then.
		if (pickupCount > 1) {
			btnGachaPickupLeft.gameObject.SetActive (true);
			btnGachaPickupRight.gameObject.SetActive (true);
			pickupIndicatorText.gameObject.SetActive (true);
			pickupIndicatorText.text = string.Format ("{0}/{1}", startPosition + 1, pickupCount);
			pickupScrollRect.movementType = ScrollRect.MovementType.Unrestricted;
			StartAutoScroll (pickupScrollRect);
		} else if (pickupCount == 1) {
			btnGachaPickupLeft.gameObject.SetActive (false);
			btnGachaPickupRight.gameObject.SetActive (false);
			pickupIndicatorText.gameObject.SetActive (true);
			pickupIndicatorText.text = string.Format ("{0}/{1}", startPosition + 1, pickupCount);
			pickupScrollRect.movementType = ScrollRect.MovementType.Clamped;
		} else {
			btnGachaPickupLeft.gameObject.SetActive (false);
			btnGachaPickupRight.gameObject.SetActive (false);
			pickupIndicatorText.gameObject.SetActive (false);
			UpdatePickupCard (null);
			pickupScrollRect.UpdateIndexAction = null;
			return;
		}
		UpdatePickupCard (pickupCards [0]);
		pickupScrollRect.UpdateIndexAction = () => {
			// IndexingPosition can be negative or past the count, so it is wrapped the same way as
			// startPosition.
			int pos = pickupScrollRect.IndexingPosition % pickupCount;
			if (pos < 0) {
				pos += pickupCount;
			}
			// Maps the rotated slot back to the original order. With 3 cards and start 1, pos 2 is
			// card A, and (2+1) % 3 + 1 = 1 gives "1/3".
			int index = (pos + startPosition) % pickupCount + 1;
			UpdatePickupCard (pickupCards [pos]);
			pickupIndicatorText.text = string.Format ("{0}/{1}", index, pickupCount);
		};
	}

	// ピックアップスクロールビュー更新
	void UpdatePickupScrollItem (GameObject obj, CardData cardData) {
		// Null data hides the pooled node.
		if (cardData != null) {
			obj.SetActive(true);
			var id = cardData.card_id;
			var d = obj.GetComponent<PickupCardNode> ();
			// Skips rebinding when the node already shows this card, so scrolling does not reload
			// its image.
			if (d.CardId != id) {
				d.SetCardImage (cardData.card_id);
				d.SetButtonCallback (() => {
					OnPickup(id);
				});
			}
		} else {
			obj.SetActive(false);
		}
	}

	// ピックアップカード更新
	void UpdatePickupCard (CardData cardData) {
		if (cardData != null) {
			pickupCardName.gameObject.SetActive (true);
			pickupCardName.text = cardData.name;

			var sprite = GetJobImage (cardData.job);
			// Uses Unity's bool conversion, so the icon is hidden when no sprite matches.
			pickupCardJobImage.gameObject.SetActive (sprite);
			pickupCardJobImage.sprite = sprite;

			pickupCardRarityText.gameObject.SetActive (true);
			// Rare values 1 to 4 give two to five stars. Any other value gives empty text.
			switch (cardData.rare) {
				case 1:
				pickupCardRarityText.text = "<color=#fff352>★★</color>";
				break;
				case 2:
				pickupCardRarityText.text = "<color=#fff352>★★★</color>";
				break;
				case 3:
				pickupCardRarityText.text = "<color=#fff352>★★★★</color>";
				break;
				case 4:
				pickupCardRarityText.text = "<color=#fff352>★★★★★</color>";
				break;
				default:
				pickupCardRarityText.text = string.Empty;
				break;
			}

			var id = cardData.card_id;
			// Clears earlier listeners so only the current card's handler stays.
			pickupDetailButton.onClick.RemoveAllListeners ();
			pickupDetailButton.onClick.AddListener (() => {
				OnPickup(id);
			});
		} else {
			pickupCardName.gameObject.SetActive (false);
			pickupCardJobImage.gameObject.SetActive (false);
			pickupCardRarityText.gameObject.SetActive (false);
		}
	}

	void StartAutoScroll (FixedScrollRect2 fixedScrollRect) {
		autoScrollCoroutine = AutoScrollPickupCard (fixedScrollRect);
		// The coroutine runs on the scroll rect, so StopAutoScroll must stop it on that same rect.
		fixedScrollRect.StartCoroutine (autoScrollCoroutine);
	}

	void StopAutoScroll (FixedScrollRect2 fixedScrollRect) {
		if (autoScrollCoroutine != null) {
			fixedScrollRect.StopCoroutine (autoScrollCoroutine);
			autoScrollCoroutine = null;
		}
	}

	private Sprite GetJobImage (string job) {
		// Enum.Parse throws if the string names no JOB_TYPE member. A member not listed below
		// returns null.
		JOB_TYPE jobType = (JOB_TYPE)Enum.Parse(typeof(JOB_TYPE), job);
		switch (jobType) {
			case JOB_TYPE.COMMON: return jobImages [0];
			case JOB_TYPE.FIGHTER: return jobImages [1];
			case JOB_TYPE.NINJA: return jobImages [2];
			case JOB_TYPE.ELF: return jobImages [3];
			case JOB_TYPE.PRIEST: return jobImages [4];
		}
		return null;
	}

	// ピックアップ選択
	void OnPickup (int cardID) {
		// All three events are optional. Clicks with no subscriber are ignored.
		if (SelectedPickupCard != null) {
			SelectedPickupCard (cardID);
		}
	}

	void OnPickupLeftButton () {
		if (PickupLeftButtonClicked != null) {
			PickupLeftButtonClicked (this);
		}
	}

	void OnPickupRightButton () {
		if (PickupRightButtonClicked != null) {
			PickupRightButtonClicked (this);
		}
	}
}
