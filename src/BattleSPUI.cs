/*
 * Drives the special-attack button in battle: the current SP as a number and two filling gauges, a
 * cooldown sprite animation, and press-and-drag targeting. Initialize must run first, then
 * SetSPAttack, which sets the player that every other handler reads. Holding the pointer for 0.2 s
 * sends a hold notification. A drag draws an arrow from the button, reports target changes to the
 * battle while moving, and on release either attacks the card under the pointer or cancels. Losing
 * app focus mid-drag ends the drag the same way as a cancel.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;

public class BattleSPUI : MonoBehaviour
		, UnityEngine.EventSystems.IPointerDownHandler
		, UnityEngine.EventSystems.IPointerUpHandler
		, UnityEngine.EventSystems.IBeginDragHandler
		, UnityEngine.EventSystems.IDragHandler
		, UnityEngine.EventSystems.IEndDragHandler 
	{

	[SerializeField, Tooltip("矢印prefab GameObject")]
	private GameObject BattleArrowPrefab;

	[SerializeField, Tooltip("ブロック GameObject")]
	private GameObject blockObject;

	[SerializeField, Tooltip("SP値 Number")]
	private NumberUI valueNumber;
	[SerializeField, Tooltip("SP値 マスク1")]
	private RectTransform value1Mask;
	[SerializeField, Tooltip("SP値 イメージ1")]
	private RectTransform value1;
	[SerializeField, Tooltip("SP値 マスク2")]
	private RectTransform value2Mask;
	[SerializeField, Tooltip("SP値 イメージ2")]
	private RectTransform value2;

	[SerializeField, Tooltip("クールダウン")]
	private Image coolDownImage;
	[SerializeField, Tooltip("クールダウン Sprite")]
	private Sprite[] coolDownSprites;

	private int coolDownSpritesMax;
	/// <summary>
	/// Index of the sprite currently shown; -1 makes the first real index always get applied.
	/// </summary>
	private int coolDownSpritesIndex;

	/// <summary>
	/// Remaining cooldown seconds; Update only runs the cooldown display while this is above zero.
	/// </summary>
	private float coolDownTime;
	private float coolDownMaxTime;

	private bool isPointerDown;
	private bool isHold;
	private float holdTime;

	private bool isDragging;

	private bool isAreaSelect;
	/// <summary>
	/// Rectangles used for hit-testing when the SP attack selects an area instead of a single card;
	/// filled by isAreaSelectSP.
	/// </summary>
	private List<RectTransform> areaRects;

	private IBattleSPUI iBattle;
	private BattleMain battleMain;
	private GameObject arrowMain;
	private GoTween arrowTween;
	private RectTransform panelRectTransform;
	private RectTransform dragTargetRectTransform;
	/// <summary>
	/// Button position when the drag began; the arrow's length and angle are measured from it.
	/// </summary>
	private Vector2 localPosition;

	private BattleMain.BattlePlayer player;
	private BattleMain.BattleCard DragSelectCard;

	/// <summary>
	/// Supplied by IActionSPStart; called on each hit test to get the current candidate cards.
	/// </summary>
	private Func<List<BattleMain.BattleCard>> GetTargets;

	private EffectController.PlayEffectObject activeEffect;


	/// <summary>
	/// Setting a new value starts or ends the looping glow effect; setting the same value again
	/// does nothing, so the effect is not restarted.
	/// </summary>
	public bool ViewActive {
		get {
			return _viewActive;
		}
		set {
			if (_viewActive != value) {
				_viewActive = value;

				if (value) {
					//発光エフェクト
					activeEffect.SetPosition (this.transform.position);
					activeEffect.StartAnimation ();

				} else {
					activeEffect.EndAnimation ();
				}
			}
		}
	}

	private bool _viewActive = false;

	/// <summary>
	/// Loads the glow effect and caches the cooldown sprite count, and keeps the button blocked
	/// until SetSPAttack finds an SP attack.
	/// </summary>
	public void Initialize(BattleMain script, RectTransform trans) {
		battleMain = script;
		iBattle = script;
		coolDownSpritesIndex = -1;
		coolDownSpritesMax = coolDownSprites.Length;
		activeEffect = EffectController.Instance.LoopEffect ("effect802");
		dragTargetRectTransform = trans;
		// The parent panel's local position is used elsewhere as an offset between the button's
		// coordinates and the battle field's coordinates.
		panelRectTransform = transform.parent.GetComponent<RectTransform>();
		blockObject.SetActive(true);
	}

	public void SetSPAttack(BattleMain.BattlePlayer player) {
		this.player = player;
		if(this.player.jobCard.spAttack1 == null) {
			blockObject.SetActive(true);
		} else {
			blockObject.SetActive(false);
			// isAreaSelect decides which of the two hit tests isSelectCard uses.
			isAreaSelect = player.isAreaSelectSP(this.player.jobCard.spAttack1, out areaRects);
		}
		// Passing true snaps the gauges into place without the scale pop.
		ViewSP(true);
	}

	void OnApplicationFocus (bool hasFocus) {
		bool isPause = !hasFocus;

		// ドラッグ中に画面外にタッチを移動させると、ドラッグ終了せずドラッグ中のまま固まるので、
		// 画面からフォーカスが移動したタイミングでドラッグを終了させる
		if(isDragging && isPause) {
			isDragging = false;
			arrowTween.destroy();
			Destroy(arrowMain);
			iBattle.IActionSPCancel();
			isPointerDown = false;
			// The hold notification is closed only if it was opened, as in OnEndDrag.
			if (isHold) {
				iBattle.IActionEndHoldSP(player.jobCard.spAttack1);
			}

		}
	}

	void Update() {
		if (isPointerDown) {
			holdTime += Time.deltaTime;
			// Fires once per press: isHold blocks repeats until the next pointer down resets it.
			if (holdTime >= 0.2f && !isHold && player.jobCard.spAttack1 != null) {
				isHold = true;
				iBattle.IActionBeginHoldSP(player.jobCard.spAttack1);
			}
		}

		if (coolDownTime > 0) {
			if(BattleWait.isPause == false) {
				// The cooldown stops while BattleWait is paused and runs at its time scale.
				coolDownTime -= Time.deltaTime * BattleWait.timeScale;
			}
			// Maps remaining time to a sprite index that rises as time runs out. Example with 10
			// sprites and 6 s: at 6 s left, 10 - 10 - 1 = -1 and the image is hidden; at 3 s left,
			// 10 - 5 - 1 = 4; just before 0 s, index 9.
			int coolDownIndex = coolDownSpritesMax - (int)(coolDownSpritesMax * coolDownTime / coolDownMaxTime);
			coolDownIndex--;
			if (coolDownIndex < 0 || coolDownTime <= 0) {
				coolDownImage.enabled = false;
			} else {
				coolDownImage.enabled = true;
				// The sprite is reassigned only when the index changes.
				if (coolDownSpritesIndex != coolDownIndex) {
					coolDownSpritesIndex = coolDownIndex;
					var coolDownSprite = coolDownSprites[coolDownIndex];
					coolDownImage.sprite = coolDownSprite;
				}
			}
		}
	}

	/// <summary>
	/// Starts a full cooldown from the job card's recast time; the maximum is kept so Update can
	/// turn remaining time into a fraction.
	/// </summary>
	public void SetCoolDown() {
		this.coolDownTime = player.jobCard.spRecastTime;
		coolDownMaxTime = player.jobCard.spRecastTime;
	}

	private void ViewNumberAnimation(Transform trans) {
		GoKitEx.TweensComplete(trans, true);
		// The chain grows the scale to 120% over 0.2 s, holds for 0.6 s, then returns to the scale
		// read here over 0.2 s.
		var toScale = trans.localScale * 1.2f;
		var fromScale = trans.localScale;
		var tween1 = new GoTween(trans, 0.2f, new GoTweenConfig()
			.scale(toScale)
		);
		var tween2 = new GoTween(trans, 0.2f, new GoTweenConfig()
			.scale(fromScale)
		);
		var chain = new GoTweenChain();
		chain.append(tween1).appendDelay(0.6f).append(tween2);
		chain.autoRemoveOnComplete = true;
		chain.timeScale = BattleWait.timeScale;
		chain.play();
	}

	public void ViewSP(bool initialize = false) {
		if(player.jobCard.spAttack1 == null) {
			return;
		}

		int sp = player.jobCard.sp;
		// Refreshes only when SP changed, unless initializing.
		if (valueNumber.Number != sp || initialize) {
			int spCost = player.jobCard.spAttack1.spCost;
			// The sound plays only when SP crosses up to the cost: the shown value was below the
			// cost and the new value reaches it.
			if (valueNumber.Number < spCost && spCost <= sp) {
				SoundManager.Instance.PlaySE("se237");
			}
			valueNumber.Number = sp;

			if (!initialize) {
				ViewNumberAnimation(transform);
			}

			// Each gauge holds one cost's worth of SP. A zero offset means full. Each mask moves
			// down by the unfilled part while its image moves up by the same amount, so the image
			// stays put and the mask reveals it. Example with height 100, cost 50 and SP 20:
			// moveY1 = 100 * 20 / 50 - 100 = -60, and gauge 2 sits fully down at -100. SP at twice
			// the cost or more leaves both gauges full.
			float y = value1.sizeDelta.y;
			Vector3 pos1Mask = Vector3.zero;
			Vector3 pos1 = Vector3.zero;
			Vector3 pos2Mask = Vector3.zero;
			Vector3 pos2 = Vector3.zero;
			if (sp < spCost) {
				float t = sp;
				float moveY1 = y * t / spCost - y;
				pos1Mask.y = moveY1;
				pos1.y = -moveY1;
				float moveY2 = -y;
				pos2Mask.y = moveY2;
				pos2.y = -moveY2;
			} else if (sp < spCost * 2) {
				float t = sp - spCost;
				float moveY2 = y * t / spCost - y;
				pos2Mask.y = moveY2;
				pos2.y = -moveY2;
			}

			// Initialization snaps positions; later updates animate over 0.2 s at the battle time
			// scale.
			if (initialize) {
				value1Mask.localPosition = pos1Mask;
				value1.localPosition = pos1;
				value2Mask.localPosition = pos2Mask;
				value2.localPosition = pos2;
			} else {
				var Ratio = BattleWait.timeScale;
				value1Mask.localPositionTo(0.2f, pos1Mask).timeScale = Ratio;
				value1.localPositionTo(0.2f, pos1).timeScale = Ratio;
				value2Mask.localPositionTo(0.2f, pos2Mask).timeScale = Ratio;
				value2.localPositionTo(0.2f, pos2).timeScale = Ratio;
			}
		}
	}

	#region イベント
	public void OnPointerDown(PointerEventData eventData) {
		isPointerDown = true;
		isHold = false;
		// Each press restarts the hold timer.
		holdTime = 0;
	}

	public void OnPointerUp(PointerEventData eventData) {
		isPointerDown = false;
		if (isHold && player.jobCard.spAttack1 != null) {
			iBattle.IActionEndHoldSP(player.jobCard.spAttack1);
		}
	}

	public void OnBeginDrag(PointerEventData data) {
		if(player.jobCard.spAttack1 == null) {
			return;
		}
		// Dragging does nothing unless the battle allows the SP attack now.
		if (!iBattle.IActionSPEnabled(player, player.jobCard.spAttack1)) {
			return;
		}

		isDragging = true;
		DragSelectCard = null;
		// Tells the battle the attack has begun and receives the target query used by
		// isSelectCard.
		iBattle.IActionSPStart(player, player.jobCard.spAttack1, out GetTargets);

		localPosition = new Vector2(transform.localPosition.x, transform.localPosition.y);
		arrowMain = Instantiate (BattleArrowPrefab);
		arrowMain.transform.position = new Vector3 (0, 0);
		// The arrow keeps its local position when parented, then is placed at the button's
		// position shifted by the panel offset into the drag target's space.
		arrowMain.transform.SetParent (dragTargetRectTransform,false);
		Vector3 arrowPosition = new Vector3(localPosition.x + panelRectTransform.localPosition.x, localPosition.y + panelRectTransform.localPosition.y);
		arrowMain.GetComponent<RectTransform> ().localPosition = arrowPosition;
		// Fixed child path to the arrow's moving part in the prefab. It is tweened to half the
		// arrow image's height over 4 s, repeating endlessly (-1 iterations).
		GameObject arrowTarget = arrowMain.transform.GetChild (0).GetChild (0).GetChild (0).gameObject;

		GoTweenConfig config = new GoTweenConfig ()
			.localPosition (new Vector3 (0f, arrowTarget.GetComponent<RectTransform> ().sizeDelta.y / 2f, 0f))
			.setIterations (-1);

		arrowTween = new GoTween (arrowTarget.transform, 4f, config);
		Go.addTween(arrowTween);
	}

	/// <summary>
	/// In area mode, the pointer (shifted by the panel offset) is tested against each area
	/// rectangle, extended by 0.6 of its size on each side of its local position; any hit selects
	/// the first target. In card mode, the first card whose slot lies closer than half its diagonal
	/// is chosen. Example: a 100 by 100 slot has a diagonal of about 141, so the pointer must be
	/// within about 70.7 units.
	/// </summary>
	bool isSelectCard(Vector2 screenPosition, out BattleMain.BattleCard selectCard) {
		bool returnBool = false;
		selectCard = null;

		var target = GetTargets();

		if(isAreaSelect) {
			// An empty target list selects nothing, even over an area.
			if (target.Count > 0) {
				var targetCard = target[0];
				Vector2 localPosition2 = new Vector2(screenPosition.x + panelRectTransform.localPosition.x, screenPosition.y + panelRectTransform.localPosition.y);
				foreach(var areaRect in areaRects) {
					var cardPosition = areaRect.localPosition;
					if(cardPosition.x - areaRect.sizeDelta.x * 0.6 < localPosition2.x && localPosition2.x < cardPosition.x + areaRect.sizeDelta.x * 0.6
					   && cardPosition.y - areaRect.sizeDelta.y * 0.6 < localPosition2.y && localPosition2.y < cardPosition.y + areaRect.sizeDelta.y * 0.6) {
						selectCard = targetCard;
						return true;
					}
				}
			}
			return false;
		}


		foreach(var card in target) {
			RectTransform battleFieldPosition = battleMain.BattleFieldCanvas.GetBattlePositionTransform(card.isThisSide, card.battlePosition);
			// The slot position is brought into the panel's space by subtracting the panel offset,
			// matching the pointer coordinates.
			Vector2 basePosition = battleFieldPosition.localPosition - panelRectTransform.localPosition;
			var distance = Vector2.Distance(screenPosition, basePosition);
			var targetArea = Vector2.Distance(Vector2.zero, battleFieldPosition.sizeDelta);
			if((targetArea * 0.5f) > distance) {
				returnBool = true;
				selectCard = card;
				break;
			}
		}

		return returnBool;
	}

	public void OnDrag(PointerEventData data) {
		if(isDragging == false) {
			return;
		}
		Vector2 localPosition2;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(panelRectTransform, data.position, data.pressEventCamera, out localPosition2);

		BattleMain.BattleCard selectCard;
		bool selectBool = isSelectCard (localPosition2, out selectCard);
		// The battle is notified only when the selection changes, including a change back to null.
		if (DragSelectCard != selectCard) {
			DragSelectCard = selectCard;
			iBattle.IActionSPSelect (player, player.jobCard.spAttack1, selectBool, DragSelectCard);
		}

		float distance = Vector2.Distance (localPosition, localPosition2);
		((RectTransform)arrowMain.transform).sizeDelta = new Vector2 (((RectTransform)arrowMain.transform).sizeDelta.x, distance);

		//矢印の角切れを回避するため、角度を修正する
		float angle = Mathf.Atan2 (localPosition2.y - localPosition.y, localPosition2.x - localPosition.x);
		((RectTransform)arrowMain.transform).localEulerAngles = new Vector3 (0f, 0f, angle*180/3.1415f - 90f);
	}

	public void OnEndDrag(PointerEventData data) {
		if(isDragging == false) {
			return;
		}
		// Drag state and the arrow are cleared before the result is sent, so a later focus loss
		// finds no drag to end.
		isDragging = false;
		arrowTween.destroy();
		Destroy (arrowMain);
		Vector2 localPosition2;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(panelRectTransform, data.position, data.pressEventCamera, out localPosition2);
		BattleMain.BattleCard selectCard;
		bool selectBool = isSelectCard(localPosition2, out selectCard);
		// Releasing over a valid target attacks it; anywhere else cancels.
		if(selectBool) {
			iBattle.IActionSPAttack(player, player.jobCard.spAttack1, selectCard);
		} else {
			iBattle.IActionSPCancel();
		}
		isPointerDown = false;
		if (isHold) {
			iBattle.IActionEndHoldSP(player.jobCard.spAttack1);
		}
	}
	#endregion
	public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) {
		return !isDragging;
	}
}
