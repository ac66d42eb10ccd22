/*
 * Acts as one of two panels, chosen by isBattleSkills. As a card panel, SetSkillCard rebuilds a
 * list of skill entries and Show and Hide slide and fade it. As the battle log, AddSkill queues
 * coloured skill names, and each frame turns queued names into stacked labels and removes the
 * oldest label every four seconds.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class BattleSkillTextUI : MonoBehaviour {
	[SerializeField]
	private Image baseImage;
	[SerializeField]
	private Text skillText;
	[SerializeField]
	private Text cardName;

	[SerializeField]
	private Transform window;
	[SerializeField]
	private BattleSkillTextSummary skillSummaryPrefab;

	/// <summary>
	/// Names queued by AddSkill and not yet shown; created only in battle-log mode once Start has
	/// run, so AddSkill depends on both.
	/// </summary>
	private List<string> battleSkillStringList;
	private List<GameObject> skillTextObjectList;
	private int battleSkillNum = -1;
	/// <summary>
	/// Seconds left before the oldest label is removed.
	/// </summary>
	private float battleSkillTime;
	private const float BATTLE_SKILL_TIME = 4f;

	[SerializeField, Tooltip("右側の使用されたスキル表示")]
	private bool isBattleSkills;

	/// <summary>
	/// Captured in Awake so Show and Hide move relative to the resting place, not a point
	/// mid-animation.
	/// </summary>
	private Vector2 initialAnchoredPosition;

	public void SetSkillCard(BattleMain.BattleCard card) {

		if(cardName) {
			cardName.text = card.name;
		}


		// Old entries are destroyed before the new ones are added.
		var list = window.GetComponentsInChildren<BattleSkillTextSummary>();
		foreach(var item in list) {
			Destroy(item.gameObject);
		}

		foreach(var skill in card.skillList) {
			var item = Instantiate(skillSummaryPrefab);
			item.transform.SetParent(window, false);
			item.SetSkill(skill);
		}

		foreach (var skill in card.effectSkillList) {
			var item = Instantiate(skillSummaryPrefab);
			item.transform.SetParent(window, false);
			item.SetEffectSkill(skill);
		}
	}

	public void AddSkill(Skill skill) {
		string text = string.Format("<color=#{0}>{1}</color>", Skill.GetColorCode(skill.effect), skill.name);
		battleSkillStringList.Add(text);
	}


	private void BattleSkillTextStart() {
		// The base image is only a template for cloning, so it stays hidden.
		baseImage.gameObject.SetActive(false);
		skillTextObjectList = new List<GameObject>();
		battleSkillStringList = new List<string>();
	}

	private void BattleSkillTextUpdate() {
		bool destroyFirstSkillText = false;

		battleSkillNum = skillTextObjectList.Count;

		//表示数オーバーしてたら、表示時間0にすることで問答無用で削る
		if (skillTextObjectList.Count + battleSkillStringList.Count > 5) {
			battleSkillTime = 0;
		}

		// Example: with 4 labels shown and 2 names queued, the total of 6 is over 5. The timer is
		// zeroed, the oldest label goes this frame and the queued names are added, leaving 5
		// labels.
		battleSkillTime -= Time.deltaTime;
		if (battleSkillTime <= 0f) {
			if (battleSkillNum > 0) {
				battleSkillNum--;
				destroyFirstSkillText = true;

				//表示するスキル名リストに残りがある場合のみ、表示時間を延長する
				if (battleSkillStringList.Count + battleSkillNum > 0) {
					battleSkillTime += BATTLE_SKILL_TIME;
				} else {
					battleSkillTime = 0;
				}
			} else {
				// With nothing shown, the timer starts afresh only when names are waiting.
				if (battleSkillStringList.Count > 0) {
					battleSkillTime = BATTLE_SKILL_TIME;
				} else {
					battleSkillTime = 0;
				}
			}
		}

		// これが無くても、1つ表示を送る必要がある場合は実行する
		if(!destroyFirstSkillText && battleSkillStringList.Count == 0) {
			return;
		}

		// Labels stack downward from y 0, each taking its own height plus a 12 px gap.
		float position = 0f;
		float blankPx = 12;

		if (destroyFirstSkillText) {
			GameObject removeTarget = skillTextObjectList[0];
			skillTextObjectList.RemoveAt(0);
			Destroy(removeTarget);
		}
			
		//配列をずらす
		foreach(GameObject i in skillTextObjectList) {
			var rt = i.GetComponent<RectTransform>();
			GoKitEx.TweensDestroy(rt);

			// After a removal the remaining labels slide up over 0.2 s; otherwise they are snapped
			// into place.
			if (destroyFirstSkillText) {
				rt.localPositionTo(0.2f, new Vector3(rt.localPosition.x, position)).timeScale = BattleWait.timeScale;
			} else {
				rt.localPosition = new Vector3(rt.localPosition.x, position);
			}

			position -= rt.sizeDelta.y;
			position -= blankPx;
		}

		//新規スキルテキストオブジェクトを設置する
		foreach(var strings in battleSkillStringList) {
			GameObject go = Instantiate(baseImage.gameObject);
			go.SetActive(true);
			RectTransform rt = go.GetComponent<RectTransform>();
			rt.SetParent(transform, false);

			skillTextObjectList.Add(go);
			Text skillName = null;
			Image skillImage = go.GetComponent<Image>();

			// Each child overwrites skillName, so the last child's Text is used; if that child has
			// no Text, the sizing below is skipped.
			foreach(Transform child in go.transform) {
				skillName = child.GetComponent<Text>();
			}

			if (skillName) {
				// Padding is half the font size. Example: font size 24 with text 200 by 30 gives a
				// background of 212 by 42.
				float blankWidth = skillName.fontSize * 0.5f;

				skillName.text = strings;
				float skillTextHeight = skillName.preferredHeight;
				float skillTextWidth = skillName.preferredWidth;

				skillName.rectTransform.sizeDelta = new Vector2(skillTextWidth, skillTextHeight);
				skillImage.rectTransform.sizeDelta = new Vector2(skillTextWidth + blankWidth, skillTextHeight + blankWidth);
			}

			rt.localPosition = new Vector3(rt.localPosition.x, position);

			position -= rt.sizeDelta.y;
			position -= blankPx;
		}

		// The queue is replaced only after every name is laid out, so each name is shown once.
		battleSkillStringList = new List<string>();
	}

	public void Show() {
		gameObject.SetActive(true);
		var rt = GetComponent<RectTransform>();
		var cg = GetComponent<CanvasGroup>();
		// Tweens already running are destroyed so Show and Hide do not fight over position and
		// alpha.
		GoKitEx.TweensDestroy(rt);
		GoKitEx.TweensDestroy(cg);
		// Show starts 10 units below the resting place and fully transparent, then eases up and in
		// over 0.2 s.
		var to = initialAnchoredPosition + new Vector2(0f, -10f);
		var from = initialAnchoredPosition;
		
		rt.anchoredPosition = to;
		cg.alpha = 0f;
		Go.addTween(new GoTween(rt, 0.2f, new GoTweenConfig()
		                        .anchoredPosition(from)
		                        .setEaseType(GoEaseType.QuartOut)
			));
		
		Go.addTween(new GoTween(cg, 0.2f, new GoTweenConfig()
		                        .floatProp("alpha", 1f)
		                        .setEaseType(GoEaseType.QuartOut)
			));
	}
	
	public void Hide() {
		// Hiding an inactive panel is skipped. Otherwise it moves down 10 units and fades out over
		// 0.2 s, and is deactivated only when the fade ends.
		if (!gameObject.activeSelf)
			return;
		var rt = GetComponent<RectTransform>();
		var cg = GetComponent<CanvasGroup>();
		GoKitEx.TweensDestroy(rt);
		GoKitEx.TweensDestroy(cg);
		var to = initialAnchoredPosition + new Vector2(0f, -10f);
		
		Go.addTween(new GoTween(rt, 0.2f, new GoTweenConfig()
		                        .anchoredPosition(to)
		                        .setEaseType(GoEaseType.Linear)
			));
		
		Go.addTween(new GoTween(cg, 0.2f, new GoTweenConfig()
		                        .floatProp("alpha", 0f)
		                        .setEaseType(GoEaseType.Linear)
		                        .onComplete(tween => gameObject.SetActive(false))
			));
	}
	
	void Start() {
		
		if (isBattleSkills) {
			BattleSkillTextStart();
		}
	}
	
	void Awake() {
		initialAnchoredPosition = GetComponent<RectTransform>().anchoredPosition;
	}

	void Update() {

		if (isBattleSkills) {
			BattleSkillTextUpdate();
		}
	}
}
