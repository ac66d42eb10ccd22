/*
 * Fills a row of AR card slots from the user's selected deck and plays an entrance animation on
 * the card areas. Start shrinks the scaled panel, fills the slots from the saved deck, then starts
 * the coroutine that animates each area in turn.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class ARDeckCard : MonoBehaviour {

	[SerializeField, Header("カード情報")]
	CardImageUI cardImageUI;

	[SerializeField, Header("カードを設置する枠")]
	ARDeckSetCard[] decksetCard;

	[SerializeField, Header("カードの場所")]
	Transform[] deckarea;

	[SerializeField, Header("拡大縮小したい部分")]
	RectTransform arcardscale;
	float scale = 0;
	float backDist = 0;
	float defaultScale;


	void Start () {
		arcardscale.transform.localScale = new Vector2(0.0005f, 0.0005f);
		CreateARDeckList (SingletonMonoBehaviour<UserData>.Instance.SelectedDeckID);
		StartCoroutine(SetAnim(0, 0.1f));
		RectTransform rect = arcardscale.GetComponent(typeof(RectTransform)) as RectTransform;
		defaultScale = rect.sizeDelta.x;
	}


	public void CreateARDeckList(int userdeckid){

		UserDeckData currentDeck = SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.Find(x => x.deck_id == userdeckid);
		// Each index in the deck's card_map is looked up among the owned cards. Indices with no
		// matching card are dropped, so ownedCard can be shorter than card_map.
		List<CardStatus> ownedCard = currentDeck.card_map.Select(index => SingletonMonoBehaviour<UserData>.Instance.Usercarddata.Find(userdata => userdata.index == index))

			.Where(card => card != null)
			.ToList();


		// Slots take cards in order, and any slot past the card count is hidden; for example, 5
		// slots and 3 cards leave slots 3 and 4 inactive.
		for (int i = 0; i < decksetCard.Length; i++) {
			if (i < ownedCard.Count) {
				decksetCard[i].gameObject.SetActive(true);
				decksetCard[i].ArInit(cardImageUI, ownedCard[i]);
			} else {
				decksetCard[i].gameObject.SetActive(false);
			}
		}
	}


	IEnumerator SetAnim(float setTime,float delayTime){
		
		yield return new WaitForSeconds (setTime);

		for (int i = 0; i < deckarea.Length; i++) {
			// Each area shrinks to zero while moving 0.5 along x, then after delayTime grows back
			// while moving -0.5, so it ends where it started.
			Go.to (deckarea [i], 0.1f, new GoTweenConfig ()
				.scale (new Vector3 (0, 0), false)
				.position (new Vector3 (0.5f, 0, 0), true)
			);
			yield return new WaitForSeconds(delayTime);
			
			Go.to (deckarea [i], 0.1f, new GoTweenConfig ()
				.scale (new Vector3 (1.0f, 1.0f), false)
				.position (new Vector3 (-0.5f, 0, 0), true)
			);
			while (deckarea[i].localScale == new Vector3(1.0f, 1.0f)) {
				yield return null;
			}
		}
	}
}
