/*
 * Shows a paged ranking for one challenge in a Unity panel. Awake creates a fixed pool of
 * CountPerPage row items. Initialize fills the player's own rank and score, then calls
 * UpdateRankingList, which stores the tab and page, sets the tab and paging buttons, and fills the
 * pooled rows. The click handlers do not change the view themselves: they only raise Updated with
 * the challenge id, tab and requested page, and the view stays as it is until UpdateRankingList is
 * called again.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections.Generic;

public class ChallengeRanking : MonoBehaviour
{
	public enum TabType : byte
	{
		TopPlayerRanking = 0,
		MyRanking = 1,
	}

	private const int CountPerPage = 30;

	[SerializeField, Tooltip("背景画像")]
	Image bg;
	[SerializeField, Tooltip("スクロール領域のオブジェクト")]
	ScrollRect scrollRect;
	[SerializeField, Tooltip("スクロールアイテムの親オブジェクト")]
	Transform scrollParent;
	[SerializeField, Tooltip("スクロールアイテムのプレハブ")]
	ChallengeRankingScrollItem scrollItemPrefab;
	[SerializeField, Tooltip("自分のランキングの表示")]
	Text rankingText;
	[SerializeField, Tooltip("自分のスコアの表示")]
	Text scoreText;
	[SerializeField, Tooltip("上位ランキングのタブ")]
	Button topPlayerRankingTabButton;
	[SerializeField, Tooltip("個別ランキングのタブ")]
	Button myRankingTabButton;
	[SerializeField, Tooltip("前のページへのボタン")]
	Button previousPageButton;
	[SerializeField, Tooltip("次のページへのボタン")]
	Button nextPageButton;
	[SerializeField, Tooltip("ページ数の表示")]
	Text pageText;

	/// <summary>
	/// Set by Initialize and sent back through Updated so the listener knows which challenge to
	/// query.
	/// </summary>
	int _challengeId;
	/// <summary>
	/// Pooled rows keyed by position 0 to CountPerPage - 1, reused for every page.
	/// </summary>
	Dictionary<int, ChallengeRankingScrollItem> scrollItems;

	public System.Action<int, TabType, int> Updated;

	public TabType CurrentTab { get; private set; }

	public int CurrentPage { get; private set; }

	public IEmblemIconAccessor EmblemIconAccessor { get; set; }

	void Awake()
	{
		scrollItems = new Dictionary<int, ChallengeRankingScrollItem>();

		for (int i = 0; i < CountPerPage; i++)
		{
			var scrollItem = Instantiate(scrollItemPrefab);
			scrollItem.gameObject.SetActive(false);
			scrollItem.transform.SetParent(scrollParent, false);
			scrollItems[i] = scrollItem;
		}
	}

	public void Initialize(int challenge_id, TabType tab, int page, int myRank, int myScore, List<ChallengeRankingCHL1130> rankings, int totalCount)
	{
		this._challengeId = challenge_id;
		bg.sprite = AssetBundleManager.Instance.GetDataFromAssetBundle<Sprite>("image", "challenge_bg_01");

		if (rankingText)
		{
			// A rank of 0 or below is shown with a dash in place of a number.
			if (myRank > 0)
			{
				rankingText.text = string.Format("ランキング : {0}位", myRank);
			}
			else
			{
				rankingText.text = string.Format("ランキング : {0}位", "― ");
			}
		}
		if (scoreText)
		{
			scoreText.text = string.Format("累計獲得数 : {0}個", myScore);
		}
		UpdateRankingList(tab, page, rankings, totalCount);
	}

	public void UpdateRankingList(TabType tab, int page, List<ChallengeRankingCHL1130> rankings, int totalCount)
	{
		this.CurrentTab = tab;
		this.CurrentPage = page;

		// This is the zero-based index of the last page. For example, totalCount 61 gives 60 / 30
		// = 2, so pages 0 to 2 are shown as "x / 3". A totalCount of 0 gives -1 / 30, which
		// truncates to 0, so one page is still shown.
		var totalPage = (totalCount - 1) / CountPerPage;

		if (topPlayerRankingTabButton)
		{
			topPlayerRankingTabButton.interactable = (tab != TabType.TopPlayerRanking);
		}

		if (myRankingTabButton)
		{
			myRankingTabButton.interactable = (tab != TabType.MyRanking);
		}

		if (previousPageButton)
		{
			previousPageButton.interactable = (page > 0);
		}

		if (nextPageButton)
		{
			nextPageButton.interactable = (page < totalPage);
		}

		UpdateScrollItems(rankings);

		if (pageText)
		{
			pageText.text = string.Format("{0} / {1}", page + 1, totalPage + 1);
		}
	}

	void UpdateScrollItems(List<ChallengeRankingCHL1130> rankings)
	{
		if (rankings == null)
		{
			rankings = new List<ChallengeRankingCHL1130>();
		}

		// Resetting the position and velocity makes each new page start at the top with no
		// leftover scrolling motion.
		scrollParent.localPosition = Vector3.zero;
		scrollRect.velocity = Vector3.zero;

		var index = 0;
		// rankings may hold at most CountPerPage entries, because index 30 has no pooled item and
		// the dictionary lookup would throw.
		foreach (var user in rankings)
		{
			var scrollItem = scrollItems[index];
			scrollItem.gameObject.SetActive(true);
			// EmblemIconAccessor must be set before any rows are filled. A row whose own_type is 1
			// gets the label that marks the player's own entry.
			scrollItem.Initialize(
				user.job_id,
				EmblemIconAccessor.GetEmblemIcon(user.ranking),
				user.ranking,
				user.name,
				user.lv,
				user.point,
				user.own_type == 1 ? "あなた" : string.Empty,
				GetAnimationDelay(index));
			index++;
		}

		// Rows not used by this page are hidden, which keeps stale entries from an earlier page
		// off screen.
		for (; index < CountPerPage; index++)
		{
			scrollItems[index].gameObject.SetActive(false);
		}
	}

	static float GetAnimationDelay(int index)
	{
		// Rows 0 to 7 are staggered in 0.1 s steps. After that the delay flattens toward 1.2 s.
		// For example, index 8 gives 0.8, and index 12 gives 0.8 + 0.4 × (1 − e^-1) ≈ 1.05.
		if (index < 8)
		{
			return 0.1f * index;
		}
		else
		{
			return 0.8f + 0.4f * (1 - Mathf.Exp((8 - index) * 0.25f));
		}
	}

	public void OnTopPlayerRankingClicked()
	{
		if (Updated != null)
		{
			Updated(_challengeId, TabType.TopPlayerRanking, 0);
		}
	}

	public void OnMyRankingClicked()
	{
		if (Updated != null)
		{
			Updated(_challengeId, TabType.MyRanking, 0);
		}
	}

	/// <summary>
	/// The page range is kept only by the interactable states set in UpdateRankingList. These
	/// handlers themselves send any page.
	/// </summary>
	public void OnPreviousPageClicked()
	{
		if (Updated != null)
		{
			Updated(_challengeId, CurrentTab, CurrentPage - 1);
		}
	}

	public void OnNextPageClicked()
	{
		if (Updated != null)
		{
			Updated(_challengeId, CurrentTab, CurrentPage + 1);
		}
	}

}
