/*
 * Drives the challenge selection screen. Initialize clears the content, adds a main-quest row
 * first, and then adds one row per challenge using the prefab for its type; Normal and unmatched
 * types share the normal prefab. Row clicks surface as MainQuestSelected or ChallengeSelected.
 * Each enable slides and fades in the listed panels, and each disable finishes and destroys the
 * running flows, so the panels rest at their end positions when the next enable reads them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ChallengeSelect2 : MonoBehaviour
{
	[SerializeField]
	private RectTransform content;
	[SerializeField, Tooltip("メインクエストのリストアイテムオブジェクト")]
	private MainQuestListItem mainQuestItem;
	[SerializeField, Tooltip("収集チャレンジのリストアイテムオブジェクト")]
	private CollectionChallengeSelectListItem collectionChallengeListItem;
	[SerializeField, Tooltip("ランキングチャレンジのリストアイテムオブジェクト")]
	private RankingChallengeSelectListItem rankingChallengeListItem;
	[SerializeField, Tooltip("バトルレコードチャレンジのリストアイテムオブジェクト")]
	private BattleRecordChallengeSelectListItem battleRecordChallengeListItem;
	[SerializeField, Tooltip("時間制限チャレンジのリストアイテムオブジェクト")]
	private TimeLimitChallengeSelectListItem timeLimitChallengeListItem;
	[SerializeField, Tooltip("通常チャレンジのリストアイテムオブジェクト")]
	private NormalChallengeSelectListItem normalChallengeListItem;
	[SerializeField, Tooltip("スライドインする CanvasGroup")]
	private CanvasGroup[] slideInPanels;

	/// <summary>
	/// Invoked with no arguments when the main-quest row is clicked; a null action ignores the
	/// click.
	/// </summary>
	public Action MainQuestSelected;
	public Action<ChallengeDataHolder> ChallengeSelected;

	/// <summary>
	/// Holds the flows started in OnEnable so that OnDisable can finish and destroy them.
	/// </summary>
	List<GoTweenFlow> flows = new List<GoTweenFlow>();

	void OnEnable()
	{
		// A null array or null entries are skipped.
		if (slideInPanels != null) {
			foreach (var panel in slideInPanels) {
				if (!panel) {
					continue;
				}
				var rectTransform = panel.GetComponent<RectTransform>();
				// The current position is the target; the panel starts 50 units to the left of it
				// and fully transparent.
				var endPosition = rectTransform.anchoredPosition;
				rectTransform.anchoredPosition = new Vector2(endPosition.x + -50, endPosition.y);
				panel.alpha = 0.0f;

				var slideInTween = new GoTween(rectTransform, 0.25f, new GoTweenConfig()
					.anchoredPosition(endPosition, false)
					.setEaseType(GoEaseType.QuartOut));

				var fadeInTween = new GoTween(panel, 0.25f, new GoTweenConfig()
					.floatProp("alpha", 1.0f)
					.setEaseType(GoEaseType.Linear));

				// Both tweens start 0.15 seconds into the flow and last 0.25 seconds, so each
				// panel settles at 0.4 seconds, when onComplete snaps position and alpha to their
				// end values.
				var flow = new GoTweenFlow(new GoTweenCollectionConfig()
					.onComplete((tween) => {
						rectTransform.anchoredPosition = endPosition;
						panel.alpha = 1.0f;
					}))
					.insert(0.15f, slideInTween)
					.insert(0.15f, fadeInTween);
				
				flows.Add(flow);
				flow.play();
			}
		}
	}

	void OnDisable()
	{
		foreach (var flow in flows) {
			flow.complete();
			flow.destroy();
		}
		flows.Clear();
	}

	/// <summary>
	/// クエストリスト アイテムの初期化
	/// </summary>
	/// <param name="challenges">Challenges.</param>
	public void Initialize(IEnumerable<ChallengeDataHolder> challenges)
	{
		// A null sequence leaves the existing rows untouched, while an empty one still clears them
		// and adds the main-quest row.
		if (challenges == null) {
			return;
		}

		// リストのリセット
		foreach (RectTransform child in content.transform) {
			Destroy(child.gameObject);
		}

		// メインクエストのリストアイテムを生成
		CreateMainQuestListItem();
		
		// クエストのリストアイテムを生成
		foreach (var challenge in challenges) {
			CreateListItem(challenge);
		}
	}

	/// <summary>
	/// メインクエストのリストアイテムを生成
	/// </summary>
	MainQuestListItem CreateMainQuestListItem()
	{
		// Without a main-quest prefab no row is added and null is returned.
		if (mainQuestItem) {
			var instance = Instantiate(mainQuestItem);
			instance.gameObject.SetActive(true);
			instance.transform.SetParent(content.transform, false);
			instance.Clicked += OnMainQuestListItemClicked;

			return instance;
		}

		return null;
	}

	/// <summary>
	/// クエストのリストアイテムを生成
	/// </summary>
	/// <returns>The list item.</returns>
	/// <param name="data">Data.</param>
	ChallengeSelectListItem CreateListItem(ChallengeDataHolder data)
	{
		// ChallengeType.Normal and any unmatched type fall through to the normal prefab; if the
		// chosen prefab field is unset, nothing is created and null is returned.
		ChallengeSelectListItem listItem = null;

		switch (data.Type) {
		case ChallengeType.Collection:
			listItem = collectionChallengeListItem;
			break;
		case ChallengeType.Ranking:
			listItem = rankingChallengeListItem;
			break;
		case ChallengeType.BattleRecord:
			listItem = battleRecordChallengeListItem;
			break;
		case ChallengeType.TimeLimit:
			listItem = timeLimitChallengeListItem;
			break;
		case ChallengeType.Normal:
		default:
			listItem = normalChallengeListItem;
			break;
		}

		if (listItem) {
			var instance = Instantiate(listItem);
			// The copy is activated explicitly, so an inactive template still gives a visible row.
			instance.gameObject.SetActive(true);
			instance.transform.SetParent(content.transform, false);
			// Initialize fills the row from data, and the base version throws
			// ArgumentNullException on null.
			instance.Initialize(data);
			instance.Clicked += OnChallengeListItemClicked;

			return instance;
		}

		return null;
	}

	void OnMainQuestListItemClicked()
	{
		if (MainQuestSelected != null) MainQuestSelected();
	}

	void OnChallengeListItemClicked(ChallengeDataHolder data)
	{
		if (ChallengeSelected != null) ChallengeSelected(data);
	}
}
