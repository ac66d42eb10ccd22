/*
 * Drives one card's on-screen look. SetStatus stores a CardStatus and then sets Type, which runs
 * SetType. SetType switches between the full-card objects (the ...1 fields) and the battle objects
 * (the ...2 fields), toggles numbers, skill icons and shadows, and repoints the shared
 * cardImageObject, activeImage, atkNumber, defNumber and skillIconObjects fields at the chosen
 * layout. Later calls such as ViewBattleRefresh, ViewBattleFieldPop and the skill-icon methods act
 * through those repointed fields, and the skill-icon methods also rely on skillIconDic, which
 * SetSkillIcon rebuilds. Animations use GoTween, and most battle ones are scaled by
 * BattleWait.timeScale.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using static BattleMain;
using UnityEngine.UI;


// カードのPrefabの適用
// 他クラスからの Type変更
public class CardImageUI : MonoBehaviour
{
	/// <summary>
	/// Backing field for Type. Only SetType writes it, and only after its early-return check, so
	/// before the serialized references are bound it keeps its serialized value.
	/// </summary>
	[SerializeField]
	CARD_IMAGE_TYPE _type;


	[Header("カードイメージ GameObject")]
	[SerializeField][Tooltip("カード全体")]
	GameObject cardImageObject1	;	
	[SerializeField][Tooltip("バトル用")]
	GameObject cardImageObject2	;
	[Header("選択可能表示 Image")]
	[SerializeField][Tooltip("カード全体")]
	Image activeImage1;
	[SerializeField][Tooltip("バトル用")]
	Image activeImage2;
	[Header("操作可能表示 Image")]
	[SerializeField][Tooltip("バトル用")]
	Image activeImage3;
	[Header("数値表示 NumberUI")]
	[SerializeField][Tooltip("コスト カード全体")]
	NumberUI costNumber	;
	[SerializeField][Tooltip("攻撃 カード全体")]
	NumberUI atkNumber1	;	
	[SerializeField][Tooltip("攻撃 バトル用")]
	NumberUI atkNumber2	;	
	[SerializeField][Tooltip("HP カード全体")]
	NumberUI defNumber1	;	
	[SerializeField][Tooltip("HP バトル用")]
	NumberUI defNumber2	;
	[Header("行動値 Rect")]
	[SerializeField]
	GameObject	actSpeedObject;
	[SerializeField]
	RectTransform	actSpeedMaskRect;
	[SerializeField]
	RectTransform	actSpeedBarRect;
	[SerializeField]
	Image	actSpeedBar;
	[SerializeField]
	Material actSpeedBarMaterial;
	/// <summary>
	/// Per-card copy of actSpeedBarMaterial, created lazily in viewActSpeed, so that writing
	/// "_Energy" for one card leaves the serialized material untouched.
	/// </summary>
	Material _actSpeedBarMaterial;
	[SerializeField][Tooltip("カードステータス変動時の表示")]
	BattleCardStatusChange cardStatusChange;
	[Header("スキルアイコン Image配列")]
	[SerializeField][Tooltip("カード全体")]
	GameObject[]	skillIconObjects1;
	[SerializeField][Tooltip("バトル用")]
	GameObject[]	skillIconObjects2;
	[Header("影生成用オブジェクト GameObject")]
	[SerializeField][Tooltip("カード全体")]
	GameObject shadowObject1;
	[SerializeField][Tooltip("バトル用")]
	GameObject shadowObject2;
	[SerializeField][Tooltip("裏面")]
	GameObject shadowObject3;//裏面
	[Header("スキルアイコン Sprite")]
	[SerializeField]
	Sprite[] SkillIconSprites;
	[Header("スキルアイコン 使用エフェクト")]
	[SerializeField]
	GameObject UseSkillIconObject;

	CardStatus	_cardStatus;


	/// <summary>
	/// Setting Type reruns the whole layout switch in SetType rather than just storing the value.
	/// </summary>
	public CARD_IMAGE_TYPE	Type {
		get {
			return _type;
		}
		set {
			SetType (value);
		}
	}

	/// <summary>
	/// The setter calls SetStatus with its default image type, so assigning cardStatus also
	/// switches the layout to CARD_IMAGE_TYPE.DEFAULT.
	/// </summary>
	public CardStatus cardStatus {
		get {
			return	_cardStatus;
		}
		set {
			SetStatus (value);
		}
	}

	/// <summary>
	/// Reads whichever card image SetType last selected; cardImageObject is assigned only in
	/// SetType, so that must have run first.
	/// </summary>
	public Image	cardImage {
		get {
			return cardImageObject.GetComponent<Image>();
		}
	}

	/// <summary>
	/// Assigned only when SetStatus is called with BATTLE_HAND; any other call leaves whatever it
	/// held before.
	/// </summary>
	Material	_cardImageMaterial;
	public Material cardImageMaterial{
		get{
			return _cardImageMaterial;
		}
	}


	/// <summary>
	/// Copied from status.mainImageName; SetImage skips loading a sprite when it is null or at most
	/// one character long.
	/// </summary>
	string cardImageName;

	/// <summary>
	/// These four point at either the ...1 or the ...2 serialized objects, depending on the layout
	/// last chosen by SetType.
	/// </summary>
	GameObject	cardImageObject;
	Image		activeImage;
	NumberUI	atkNumber;
	NumberUI	defNumber;

	public void SetStatus(CardStatus	status, CARD_IMAGE_TYPE imageType = CARD_IMAGE_TYPE.DEFAULT) {
		_cardStatus = status;
		// A null status still clears _cardStatus but leaves the current view and numbers
		// unchanged.
		if (status == null) {
			return;
		}

		cardImageName = status.mainImageName;
		if (imageType == CARD_IMAGE_TYPE.BATTLE_HAND) {
			// Each BATTLE_HAND call gives the hand image a new material built from the
			// Custom/UICardShader shader, kept in _cardImageMaterial for callers to reach.
			cardImageObject1.GetComponent<Image>().material = new Material (Shader.Find ("Custom/UICardShader"));
			_cardImageMaterial = cardImageObject1.GetComponent<Image>().material;
		}
		// Must come before the number writes below: SetType repoints atkNumber and defNumber, so
		// writing first would put the values on the layout about to be hidden.
		Type = imageType;

		costNumber.Number = status.cost;
		atkNumber.Number = status.atk;
		defNumber.Number = status.def;
	}

	// カードの表示状態	
	public void	SetType(CARD_IMAGE_TYPE	type) {
		// 初期化前は何もしない
		if (atkNumber1 == null) {
			// Serialized references are not bound yet, so the switch below would hit null objects.
			return;
		}

		// 全て消す 
		bool	isTmpSelect = ViewSelect;
		// The highlight is switched off on the old activeImage, which kills its tweens and resets
		// its scale and color, and is restored on the new one at the end.
		ViewSelect = false;

		// On the first call atkNumber and defNumber are still null, so the full-card numbers serve
		// as the source of the carried-over values.
		if (atkNumber == null) {
			atkNumber = atkNumber1;
		}
		// The shown attack and HP move to the new layout's NumberUI; for example, a battle card
		// showing 3 and 5 still shows 3 and 5 after switching back to BATTLE_HAND.
		int	tmpAtkVal = atkNumber.Number;
		if (defNumber == null) {
			defNumber = defNumber1;
		}
		int	tmpDefVal = defNumber.Number;

		_type = type;

		switch(_type) {
			// 戦闘中
			case CARD_IMAGE_TYPE.BATTLE_FIELD:
				cardImageObject1.SetActive (false);
				cardImageObject2.SetActive (true);

				atkNumber1.gameObject.SetActive (false);
				atkNumber2.gameObject.SetActive (true);
				defNumber1.gameObject.SetActive (false);
				defNumber2.gameObject.SetActive (true);
				costNumber.gameObject.SetActive (false);

				actSpeedObject.SetActive (true);
				actSpeedWsize = actSpeedBarRect.sizeDelta.x;

				foreach(GameObject i in skillIconObjects1) {
					i.SetActive (false);
				}
				foreach(GameObject i in skillIconObjects2) {
					i.SetActive (true);
				}
				shadowObject1.SetActive(false);
				shadowObject2.SetActive(true);

				cardImageObject = cardImageObject2;
				activeImage = activeImage2;
				atkNumber = atkNumber2;
				defNumber = defNumber2;
				skillIconObjects = skillIconObjects2;
				break;
			// 戦闘カード
			case CARD_IMAGE_TYPE.BATTLE_HAND:
				cardImageObject1.SetActive (true);
				cardImageObject2.SetActive (false);

				atkNumber1.gameObject.SetActive (true);
				atkNumber2.gameObject.SetActive (false);
				defNumber1.gameObject.SetActive (true);
				defNumber2.gameObject.SetActive (false);
				costNumber.gameObject.SetActive (true);

				actSpeedObject.SetActive (false);


				foreach(GameObject i in skillIconObjects1) {
					i.SetActive (true);
				}
				foreach(GameObject i in skillIconObjects2) {
					i.SetActive (false);
				}
				if (shadowObject1 != null) {
					shadowObject1.SetActive(true);
				}
				if (shadowObject2 != null) {
					shadowObject2.SetActive(false);
				}

				cardImageObject = cardImageObject1;
				activeImage = activeImage1;
				atkNumber = atkNumber1;
				defNumber = defNumber1;
				skillIconObjects = skillIconObjects1;
				break;
			// デッキ詳細
			case CARD_IMAGE_TYPE.DETAIL:
				cardImageObject1.SetActive (true);
				cardImageObject2.SetActive (false);

				atkNumber1.gameObject.SetActive (false);
				atkNumber2.gameObject.SetActive (false);
				defNumber1.gameObject.SetActive (false);
				defNumber2.gameObject.SetActive (false);
				costNumber.gameObject.SetActive (false);

				actSpeedObject.SetActive (false);


				foreach(GameObject i in skillIconObjects1) {
					i.SetActive (false);
				}
				foreach(GameObject i in skillIconObjects2) {
					i.SetActive (false);
				}
				if (shadowObject1 != null) {
					shadowObject1.SetActive(false);
				}
				if (shadowObject2 != null) {
					shadowObject2.SetActive(false);
				}

				cardImageObject = cardImageObject1;
				activeImage = activeImage1;
				atkNumber = atkNumber1;
				defNumber = defNumber1;
				skillIconObjects = skillIconObjects1;
				break;
			// コレクション
			case CARD_IMAGE_TYPE.COLLECTION:
				cardImageObject1.SetActive (true);
				cardImageObject2.SetActive (false);

				atkNumber1.gameObject.SetActive (true);
				atkNumber2.gameObject.SetActive (false);
				defNumber1.gameObject.SetActive (true);
				defNumber2.gameObject.SetActive (false);
				costNumber.gameObject.SetActive (true);

				actSpeedObject.SetActive (false);


				foreach(GameObject i in skillIconObjects1) {
					i.SetActive (false);
				}
				foreach(GameObject i in skillIconObjects2) {
					i.SetActive (false);
				}
				if (shadowObject1 != null) {
					shadowObject1.SetActive(false);
				}
				if (shadowObject2 != null) {
					shadowObject2.SetActive(false);
				}

				cardImageObject = cardImageObject1;
				activeImage = activeImage1;
				atkNumber = atkNumber1;
				defNumber = defNumber1;
				skillIconObjects = skillIconObjects1;
				break;
			// デフォルト値
			default:
				cardImageObject1.SetActive (true);
				cardImageObject2.SetActive (false);

				atkNumber1.gameObject.SetActive (true);
				atkNumber2.gameObject.SetActive (false);
				defNumber1.gameObject.SetActive (true);
				defNumber2.gameObject.SetActive (false);
				costNumber.gameObject.SetActive (true);

				actSpeedObject.SetActive (false);


				foreach(GameObject i in skillIconObjects1) {
					i.SetActive (true);
				}
				foreach(GameObject i in skillIconObjects2) {
					i.SetActive (false);
				}
				if (shadowObject1 != null) {
					shadowObject1.SetActive(false);
				}
				if (shadowObject2 != null) {
					shadowObject2.SetActive(false);
				}

				cardImageObject = cardImageObject1;
				activeImage = activeImage1;
				atkNumber = atkNumber1;
				defNumber = defNumber1;
				skillIconObjects = skillIconObjects1;
				break;
		}

		// Re-applies the earlier selection state, now on the newly chosen activeImage.
		ViewSelect = isTmpSelect;

		atkNumber.Number = tmpAtkVal;
		defNumber.Number = tmpDefVal;

		// SetImage and SetSkillIcon read the fields chosen in the switch, so they must run after
		// it.
		SetImage(_type);
		SetSkillIcon ();

		// Empties the action-speed bar at once; viewActSpeed returns immediately unless
		// actSpeedObject is active, which only BATTLE_FIELD turns on.
		viewActSpeed (0, 0);
	}







	//画像顕示系------------------------------
	// 選択表示
	bool isViewSelect = false;
	/// <summary>
	/// The getter reports activeImage.enabled, and false before any layout is chosen. In the
	/// setter, isViewSelect stops repeated true values from stacking pulse tweens. The pulse,
	/// looping scale to 1.15 and fade to clear every 0.5 s, runs only in BATTLE_FIELD. A second
	/// true while already on takes the else branch, stopping the pulse but leaving the image
	/// enabled.
	/// </summary>
	public bool ViewSelect {
		get {
			if (activeImage == null) {
				return false;
			}
			return activeImage.enabled;
		}
		set {
			if (activeImage == null) {
				return;
			}
			activeImage.enabled = value;
			if (value && isViewSelect == false) {
				isViewSelect = true;
				if (_type == CARD_IMAGE_TYPE.BATTLE_FIELD) {
					Color	targetColor = new Color(1,1,1,0);
					var	tween1 = new GoTween( activeImage.transform, 0.5f, new GoTweenConfig()
						.scale(1.15f )
						.setIterations(-1));
					GoTween	tween2 = new GoTween( activeImage, 0.5f, new GoTweenConfig()
						.colorProp("color", targetColor)
						.setIterations(-1));
					Go.addTween(tween1);
					Go.addTween(tween2);
				}
			} else {
				isViewSelect = false;
				activeImage.TweensDestroy();
				activeImage.color = Color.white;
				activeImage.transform.TweensDestroy();
				activeImage.transform.localScale = Vector3.one;
			}
		}
	}

	// 操作可能表示
	bool isViewActive = false;
	/// <summary>
	/// Write-only version of the same pattern for activeImage3, in every layout: loops a vertical
	/// stretch to 1.1 and a fade to clear every second. A repeated true likewise takes the else
	/// branch, stopping the loop while the image stays enabled.
	/// </summary>
	public bool ViewActive {
		set {
			activeImage3.enabled = value;
			if (value && isViewActive == false) {
				isViewActive = true;
				Vector3	targetScale = new Vector3(1,1.1f,1);
				Color	targetColor = new Color(1,1,1,0);
				var	tween1 = new GoTween( activeImage3.transform, 1, new GoTweenConfig()
					.scale(targetScale)
					.setIterations(-1));
				GoTween	tween2 = new GoTween( activeImage3, 1, new GoTweenConfig()
					.colorProp("color", targetColor)
					.setIterations(-1));
				Go.addTween(tween1);
				Go.addTween(tween2);
			} else {
				isViewActive = false;
				activeImage3.TweensDestroy();
				activeImage3.color = Color.white;
				activeImage3.transform.TweensDestroy();
				activeImage3.transform.localScale = Vector3.one;
			}
		}
	}

	// カードイメージ変更
	void SetImage(CARD_IMAGE_TYPE t) {
		// Battle cards load the sprite named "u" plus the file name from the "card" bundle, so
		// "abc" becomes "uabc"; other layouts load the name as is.
		string	filename = cardImageName;
		if (filename == null || filename.Length <= 1) {
			return;
		}
		switch (t) {
		case CARD_IMAGE_TYPE.BATTLE_FIELD:
			cardImage.sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("card", "u"+filename);
			break;
		default:
			cardImage.sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("card", filename);
			break;
		}
		switch (t) {
		case CARD_IMAGE_TYPE.DEFAULT:
		case CARD_IMAGE_TYPE.COLLECTION:
			// In DEFAULT and COLLECTION, a card whose num is 0 is tinted gray at 0.5; any other
			// count shows white.
			if (_cardStatus.num == 0) {
				cardImage.color = new Color(0.5f, 0.5f, 0.5f);
			} else {
				cardImage.color = Color.white;
			}
			break;
		}
	}

	// Skill Icon セット
	GameObject[] skillIconObjects;
	/// <summary>
	/// Fills the slots in order for each skill whose icon is above 0, using icon minus 1 as the
	/// sprite index. It records each slot by skillId, and the leftover slots are made clear rather
	/// than disabled. Example: three slots and skills with icons 2, 0, 1 give slot 0 sprite 1, slot
	/// 1 sprite 0, slot 2 clear. Expects no more icon skills than slots; Dictionary.Add throws if
	/// two skills share a skillId.
	/// </summary>
	private void SetSkillIcon() {
		//アイコン表示 無い場合は削除する
		int setIndex = 0;
		int arrayLength = skillIconObjects.Length;
		// Rebuilt on every call, so ids from a previous status do not linger.
		skillIconDic = new Dictionary<int, GameObject>();

		if (_cardStatus != null) {
			foreach (var	skill in _cardStatus.skillList) {
				if (skill.icon > 0) {
					GameObject	tmpObj = skillIconObjects[setIndex];
					Image	tmpImage = tmpObj.GetComponent<Image>();
					int	num = skill.icon - 1;
					tmpImage.sprite = SkillIconSprites[num];
					tmpImage.color = Color.white;
					setIndex++;
					skillIconDic.Add(skill.skillId, tmpObj);
				}
			}
		}

		for (;setIndex < arrayLength; setIndex++) {
			GameObject	tmpObj = skillIconObjects[setIndex];
			Image	tmpImage = tmpObj.GetComponent<Image>();
			tmpImage.color = Color.clear;
		}
	}

	/// <summary>
	/// Skill icon effect.
	/// </summary>
	/// <param name="iconObj">Icon object.</param>
	/// <param name="type">0:戻す 1:ヒット 2:待機</param>
	private void SkillIconEffect(GameObject iconObj, int type) {
		// A single overlay, UseSkillIconObject, serves every icon, so its running tweens are
		// killed first. Type 0 hides it (alpha 0, scale 1). Otherwise it moves to the icon's local
		// position: type 1 plays one 0.5 s burst to 1.4 scale and transparent, and any other type
		// loops that burst until a type 0 call.
		Transform		effectTransform = UseSkillIconObject.transform;
		Image			effectImage = UseSkillIconObject.GetComponent<Image>();
		effectTransform.TweensDestroy();
		effectImage.TweensDestroy();

		if (type == 0) {
			effectTransform.localScale = Vector3.one;
			effectImage.color = new Color(1,1,1,0);
			Debug.Log ("0000000");
			return;
		}

		effectTransform.localPosition = iconObj.transform.localPosition;
	
		if (type == 1) {
			effectImage.color = Color.white;

			GoTween tween1 = new GoTween ( effectTransform, 0.5f, new GoTweenConfig()
				.scale( 1.4f ));
			GoTween tween2 = new GoTween ( effectImage, 0.5f, new GoTweenConfig()
				.colorProp( "color", new Color(1,1,1,0) )
			);
			// Returns the overlay to scale 1 after the one-off burst, ready for the next effect.
			tween1.setOnCompleteHandler((AbstractGoTween comp) => {
				effectTransform.localScale = Vector3.one;
				});
			Go.addTween(tween1);
			Go.addTween(tween2);
		} else { 
			effectImage.color = Color.white;
			GoTween tween1 = new GoTween ( effectTransform, 0.5f, new GoTweenConfig()
				.scale( 1.4f )
				.setIterations(-1));
			GoTween tween2 = new GoTween ( effectImage, 0.5f, new GoTweenConfig()
				.colorProp( "color", new Color(1,1,1,0) )
				.setIterations(-1)
			);
			Go.addTween(tween1);
			Go.addTween(tween2);
		}
	}

	Dictionary<int, GameObject> skillIconDic;
	/// <summary>
	/// Acts only in BATTLE_HAND, on the first PUT_SELECT skill found. True starts the looping
	/// highlight on its icon, and false hides it. The loop stops at that skill even when it has no
	/// icon.
	/// </summary>
	public void SetPutSkillIcon(bool isUse) {
		if (_cardStatus != null) {
			foreach (var	skill in _cardStatus.skillList) {
				if (_type == CARD_IMAGE_TYPE.BATTLE_HAND && skill.trigger == SKILL_TRIGGER.PUT_SELECT) {
					if (skillIconDic.ContainsKey(skill.skillId)) {
						if (isUse) {
							SkillIconEffect(skillIconDic[skill.skillId], 2);
						} else {
							SkillIconEffect(skillIconDic[skill.skillId], 0);
						}
					}
					break;
				}
			}
		}
	}
	/// <summary>
	/// Makes the icon of every PUT or PUT_SELECT skill clear, in any layout; skillIconDic must
	/// already have been built by SetSkillIcon.
	/// </summary>
	public void SetPutSkillIcon() {
		if (_cardStatus != null) {
			foreach (var	skill in _cardStatus.skillList) {
				if (skill.trigger == SKILL_TRIGGER.PUT || skill.trigger == SKILL_TRIGGER.PUT_SELECT) {
					if (skillIconDic.ContainsKey(skill.skillId)) {
						GameObject	iconObj = skillIconDic[skill.skillId];
						Image		iconImage = iconObj.GetComponent<Image>();
						iconImage.color = Color.clear;
					}
				}
			}
		}
	}
	/// <summary>
	/// Plays the hit burst over the skill's icon. For PUT and PUT_SELECT skills, it also shows the
	/// icon white, then waits 0.8 s and fades it to clear over 0.2 s, scaled by
	/// BattleWait.timeScale.
	/// </summary>
	public void UseSkillIcon(Skill skill) {
		if (skillIconDic.ContainsKey(skill.skillId)) {
			GameObject iconObj = skillIconDic[skill.skillId];
			SkillIconEffect(iconObj, 1);
			if (skill.trigger == SKILL_TRIGGER.PUT || skill.trigger == SKILL_TRIGGER.PUT_SELECT) {
				Image		iconImage = iconObj.GetComponent<Image>();
				iconImage.color = Color.white;
				
				GoTweenChain	chain = new GoTweenChain();
				GoTween			tween1 = new GoTween(iconImage, 0.2f, 
					new GoTweenConfig()
					.colorProp("color", Color.clear));
				chain.appendDelay(0.8f).append(tween1);
				chain.autoRemoveOnComplete = true;
				chain.timeScale = BattleWait.timeScale;
				chain.play();
			}
		}
	}







	//変化アニメーション系-----------------

	// カードの背景の使い分け、カードイメージの変化
	public void ViewBattleHandToField(bool isPlayer) {

		Color		fadeColor;

		// Player cards fade toward transparent blue and other cards toward transparent red; the
		// battle image later fades back from the same tint.
		if (isPlayer) {
			fadeColor = new Color(0,0,1,0);
		} else {
			fadeColor = new Color(1,0,0,0);
		}

		// Hand-only numbers and icons go immediately so they are not seen during the 0.3 s fade.
		atkNumber1.gameObject.SetActive (false);
		defNumber1.gameObject.SetActive (false);
		costNumber.gameObject.SetActive (false);

		actSpeedWsize = actSpeedBarRect.sizeDelta.x;

		foreach(GameObject i in skillIconObjects1) {
			i.SetActive (false);
		}

		ViewSelect = false;
		Image	image = cardImageObject1.GetComponent<Image>();
		GoTween tween1 = new GoTween (image, 0.3f, new GoTweenConfig()
			.colorProp("color", fadeColor));
		tween1.timeScale = BattleWait.timeScale;
		tween1.setOnCompleteHandler ((AbstractGoTween action1) => {
			// Switching layout inside the completion handler keeps the hand art visible until its
			// fade ends; cardImageObject then points at cardImageObject2.
			SetType (CARD_IMAGE_TYPE.BATTLE_FIELD);
			Image	image2 = cardImageObject.GetComponent<Image>();
			image2.color = fadeColor;
			GoTween tween2 = new GoTween (image2, 0.4f, new GoTweenConfig()
				.colorProp("color", Color.white));
			tween2.timeScale = BattleWait.timeScale;
			Go.addTween(tween2);
				}
		);
		Go.addTween(tween1);
	}

	// カード背景のリセット (バトル終了時の顕示切り替え)
	public void ViewBattleFieldToHand() {
		SetType (CARD_IMAGE_TYPE.BATTLE_HAND);
		// Kills any pending fade on both images so it cannot recolor the card after the forced
		// white below.
		cardImageObject1.GetComponent<Image>().TweensDestroy();
		cardImageObject2.GetComponent<Image>().TweensDestroy();
		cardImage.color = Color.white;
	}




	/// <summary>
	/// Stops tweens only on the numbers of the current layout.
	/// </summary>
	void OnDestroy () {
		if (atkNumber != null) {
			atkNumber.transform.TweensDestroy(true);
		}
		if (defNumber != null) {
			defNumber.transform.TweensDestroy(true);
		}
	}

	//値変動時のanimation
	public void ViewBattleFieldPop() {
		ViewBattleNumberAnimation(atkNumber.gameObject.transform);
		ViewBattleNumberAnimation(defNumber.gameObject.transform);
	}
	void ViewBattleNumberAnimation(Transform trans) {
		// Completing running tweens first stops an earlier pop from leaving a mid-animation size
		// as the base. Example: scale 1 goes to 1.4 over 0.2 s, holds 0.6 s, then returns to 1
		// over 0.2 s.
		trans.TweensComplete( true );
		Vector3	targetScale = trans.localScale * 1.4f;
		Vector3	defaultScale = trans.localScale;
		GoTween tween1 = new GoTween ( trans, 0.2f, new GoTweenConfig()
			.scale( targetScale ));
		GoTween tween2 = new GoTween ( trans, 0.2f, new GoTweenConfig()
			.scale( defaultScale ));
		GoTweenChain chain = new GoTweenChain ();
		chain.append(tween1).appendDelay(0.6f).append(tween2);
		chain.autoRemoveOnComplete = true;
		chain.timeScale = BattleWait.timeScale;
		chain.play();
	}

	//バトルに参加するカードをセット
	public void ViewBattleRefresh (BattleCard battleCard) {
		if (battleCard == null) {
			return;
		}

		// Cost uses the reverse colors: a reduced cost shows green and a raised one red, while
		// attack and HP show green on a rise.
		int addCost = battleCard.AddCost;
		if (addCost < 0) {
			costNumber.ImageType = NUMBER_IMAGE.GREEN2;
		} else if(addCost > 0 ) {
			costNumber.ImageType = NUMBER_IMAGE.RED3;
		} else {
			costNumber.ImageType = NUMBER_IMAGE.WHITE2;
			
		}
		int addAtk = battleCard.AddAtk;
		if (addAtk > 0) {
			atkNumber.ImageType = NUMBER_IMAGE.GREEN2;
		} else if (addAtk < 0) {
			atkNumber.ImageType = NUMBER_IMAGE.RED3;
		}  else {
			atkNumber.ImageType = NUMBER_IMAGE.WHITE2;		
		}
		int	addHP = battleCard.AddHP;
		if (addHP > 0) {
			defNumber.ImageType = NUMBER_IMAGE.GREEN2;
		} else if (addHP < 0) {
			defNumber.ImageType = NUMBER_IMAGE.RED3;
		}  else {
			defNumber.ImageType = NUMBER_IMAGE.WHITE2;		
		}

		// Only values that changed are written and popped, so an unchanged refresh plays no
		// animation.
		if (costNumber.Number != battleCard.Cost) {
			costNumber.Number = battleCard.Cost;
			ViewBattleNumberAnimation(costNumber.gameObject.transform);
		}
		// Attack and HP are shown no lower than 0; an HP of -2 displays as 0.
		int atkVal = System.Math.Max(battleCard.Atk, 0);
		if (atkNumber.Number != atkVal) {
			atkNumber.Number = atkVal;
			ViewBattleNumberAnimation(atkNumber.gameObject.transform);	
		}
		int hpVal = System.Math.Max(battleCard.HP, 0);
		if (defNumber.Number != hpVal) {
			defNumber.Number = hpVal;
			ViewBattleNumberAnimation(defNumber.gameObject.transform);	
		}
	}

	//forceによるステータス変動
	public void ViewStatusChange (int atkChange, int defChange) {
		// Zero changes are skipped so cardStatusChange only shows real shifts.
		if (atkChange != 0) {
			cardStatusChange.SetAtk (atkChange);
		}
		if (defChange != 0) {
			cardStatusChange.SetDef (defChange);
		}
	}


	float			actSpeedWsize;
	public void ViewActSpeed (BattleCard battleCard, bool isSkip = true) {	
		// The fill is actSpeed over actSpeedMax minus 1; with max 5 and speed 2 that is 2/4 = 0.5.
		// When actSpeedMax is 2 or less the bar shows empty. With isSkip, the default, the value
		// is set at once; otherwise a positive fill animates over 1 second.
		float	maxspd = battleCard.actSpeedMax - 1;
		float	percent;
		if (maxspd <= 1) {
			percent = 0;
		} else {
			percent = (float)battleCard.actSpeed / (float)maxspd;
		}

		float	speed;
		if (percent <= 0 || isSkip) {
			speed = 0;
		} else {
			speed = 1;
		}

		viewActSpeed (percent, speed);
	}
	private void viewActSpeed(float percent, float animationTime) {
		// Ignored while the bar is hidden, so it only draws in BATTLE_FIELD.
		if (!actSpeedObject.activeSelf) {
			return;
		}
		// Capped at full, so a speed of 5 with max 5 (5/4 = 1.25) shows 1.
		if (percent > 1) {
			percent = 1;
		}
		if (!_actSpeedBarMaterial) {
			_actSpeedBarMaterial = new Material (actSpeedBarMaterial);
			_actSpeedBarMaterial.SetFloat ("_Energy", 0);
			// Each card gets its own random _EnergyRand between 0 and 6.28.
			_actSpeedBarMaterial.SetFloat ("_EnergyRand", UnityEngine.Random.Range(0, 6.28f));
			actSpeedBar.material = _actSpeedBarMaterial;
		}
		// Kills an unfinished tween so the newest value wins.
		_actSpeedBarMaterial.TweensDestroy ();
		if (animationTime > 0) {		
			GoTween tween = new GoTween (_actSpeedBarMaterial, animationTime, new GoTweenConfig ()
				.materialFloat (percent, "_Energy", false));
			tween.timeScale = BattleWait.timeScale;		
			Go.addTween (tween);
		} else {
			_actSpeedBarMaterial.SetFloat ("_Energy", percent);
		}

	}

}
