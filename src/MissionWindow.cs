/*
 * Mission list window with daily, achievement and event tabs. Missions are sorted into tabs by the
 * prefix of mission_group, and the same rule drives the per-tab badge counts of achieved missions.
 * UpdateItems tears down the panels and rebuilds them in a coroutine, first fetching the list from
 * the server when none is passed. Reward claims, single or all, go through a second request whose
 * response refreshes badges, the stored list and UserMissionDataChanged listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PrideTor;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class MissionWindow : MonoBehaviour
{
	public enum TabType : byte
	{
		None,

		[Tooltip("デイリータブ")]
		Daily,

		[Tooltip("アチーブメントタブ")]
		Achievement,
		[Tooltip("イベントタブ")]
		Event
	}

	[SerializeField]
	ScrollRect missionListScrollView;

	[SerializeField]
	RectTransform content;

	[SerializeField]
	MissionPanel missonPanelPrefab;

	[SerializeField]
	GameObject dailyTextObject;

	/// <summary>
	/// Starts as None in Awake, so FilteredMissions yields nothing until SetTab picks a tab.
	/// </summary>
	public TabType CurrentTab { get; private set; }

	[SerializeField, Tooltip("一括受け取りボタン")]
	Button allGetButton;

	[SerializeField, Tooltip("デイリータブボタン")]
	Button dailyButton;

	[SerializeField, Tooltip("アチーブメントタブボタン")]
	Button achievementButton;

	[SerializeField, Tooltip("イベントタブボタン")]
	Button eventButton;

	[SerializeField, Tooltip("デイリーバッジ")]
	GameObject dailyBadge;

	[SerializeField, Tooltip("デイリーバッジの数値")]
	NumberUI dailyBadgeNumber;

	[SerializeField, Tooltip("アチーブメントバッジ")]
	GameObject achievementBadge;

	[SerializeField, Tooltip("アチーブメントバッジの数値")]
	NumberUI achievementBadgeNumber;

	[SerializeField, Tooltip("イベントバッジ")]
	GameObject eventBadge;

	[SerializeField, Tooltip("イベントバッジの数値")]
	NumberUI eventBadgeNumber;

	/// <summary>
	/// Null until the first CreateItems coroutine finishes, so a tab click before that passes null
	/// and causes another fetch.
	/// </summary>
	List<UserMissionData> missions;

	/// <summary>
	/// Invoked with the fresh mission list and the clear count from each server response, after the
	/// badges are updated.
	/// </summary>
	public System.Action<List<UserMissionData>, int> UserMissionDataChanged;

	/// <summary>
	/// Lazy query over the stored list, re-run on each enumeration. "UNIQUE…" groups are
	/// achievements, "EVENT…" groups are events and all others are daily; None yields an empty
	/// sequence.
	/// </summary>
	public IEnumerable<UserMissionData> FilteredMissions
	{
		get
		{
			switch (CurrentTab)
			{
				case TabType.Daily:
					return missions.Where(x => !x.mission_group.StartsWith("UNIQUE") && !x.mission_group.StartsWith("EVENT"));
				case TabType.Achievement:
					return missions.Where(x => x.mission_group.StartsWith("UNIQUE"));
				case TabType.Event:
					return missions.Where(x => x.mission_group.StartsWith("EVENT"));
				default:
					return missions.Where(x => false);
			}
		}
	}

	void Awake()
	{
		CurrentTab = TabType.None;

	}

	/// <summary>
	/// With missions left null, badges are first hidden and are then filled when the fetched data
	/// arrives.
	/// </summary>
	public void Initialize(List<UserMissionData> missions = null, TabType tab = TabType.Daily)
	{
		SetTab(tab);
		UpdateBadge(missions);
		UpdateItems(missions);
	}

	public void UpdateItems(List<UserMissionData> missions)
	{
		// Stopping coroutines drops a build still waiting for the server, so rapid tab switches
		// leave only the latest build running.
		StopAllCoroutines();
		ClearItems();
		allGetButton.interactable = false;
		missionListScrollView.enabled = false;
		// Interaction is disabled and the list is scrolled to the top (normalized 1) until the new
		// panels exist.
		missionListScrollView.verticalNormalizedPosition = 1f;
		StartCoroutine(CreateItems(missions));
	}

	IEnumerator CreateItems(List<UserMissionData> missions)
	{
		if (missions == null)
		{
			bool done = false;
			// Waits frame by frame for the network callback; the callback also refreshes user
			// items and badges before the list is used.
			ConnectHOM1210(success =>
			{
				// ユーザーアイテム情報を更新
				SingletonMonoBehaviour<UserData>.Instance.UpdateUserItems(success.user_item_data);
				OnUserMissionDataChanged(success.user_mission_data, success.user_mission_clear_num);
				missions = success.user_mission_data;
				done = true;
			});
			while (!done)
				yield return null;
		}
		// A null response becomes an empty list, so FilteredMissions never queries null.
		this.missions = missions ?? new List<UserMissionData>();
		CreateItems();
	}

	void CreateItems()
	{
		// The query is enumerated three times here: once to build panels and twice to set the
		// scroll and claim-all states.
		var filteredMission = FilteredMissions;
		foreach (UserMissionData data in filteredMission)
		{
			MissionPanel panel = Instantiate(missonPanelPrefab);
			// Passing false keeps the prefab's local layout instead of preserving its world
			// position under the content transform.
			panel.transform.SetParent(content, false);
			panel.transform.localScale = Vector3.one;
			panel.Initalize(this, data);
			panel.AcceptedReward = this.OnClickGetButton;
		}
		// Scrolling is enabled only when the tab has panels; claim-all is enabled only when at
		// least one of them is achieved but unclaimed.
		missionListScrollView.enabled = filteredMission.Any();
		allGetButton.interactable = filteredMission.Any(x => x.achieved == 1);
	}

	void ClearItems()
	{
		// Destroy takes effect at the end of the frame, so removing children while iterating over
		// them is fine, but the old panels still exist while new ones are added in the same frame.
		foreach (RectTransform transform in content)
		{
			Destroy(transform.gameObject);
		}
	}

	/// <summary>
	/// The selected tab's button is made non-interactable so it cannot be pressed again; the daily
	/// text is shown only on the daily tab.
	/// </summary>
	void SetTab(TabType tab)
	{
		switch (tab)
		{
			case TabType.Daily:
				dailyButton.interactable = false;
				achievementButton.interactable = true;
				eventButton.interactable = true;
				dailyTextObject.SetActive(true);
				break;
			case TabType.Achievement:
				dailyButton.interactable = true;
				achievementButton.interactable = false;
				eventButton.interactable = true;
				dailyTextObject.SetActive(false);
				break;
			case TabType.Event:
				dailyButton.interactable = true;
				achievementButton.interactable = true;
				eventButton.interactable = false;
				dailyTextObject.SetActive(false);
				break;
		}
		CurrentTab = tab;
	}

	/// <summary>
	/// Counts achieved missions per tab using the same prefixes as FilteredMissions; a badge is
	/// hidden at zero and capped at 99, so 120 achieved shows 99.
	/// </summary>
	void UpdateBadge(List<UserMissionData> user_mission_data)
	{
		int num1 = 0;
		int num2 = 0;
		int num3 = 0;

		if (user_mission_data != null)
		{
			foreach (var data in user_mission_data.Where(x => x.achieved == 1))
			{
				if (data.mission_group.StartsWith("UNIQUE"))
				{
					num2++;
				}
				else if (data.mission_group.StartsWith("EVENT"))
				{
					num3++;
				}
				else
				{
					num1++;
				}
			}
		}
		if (0 < num1)
		{
			dailyBadge.SetActive(true);
			dailyBadgeNumber.Number = Math.Min(num1, 99);
		}
		else
		{
			dailyBadge.SetActive(false);
		}
		if (0 < num2)
		{
			achievementBadge.SetActive(true);
			achievementBadgeNumber.Number = Math.Min(num2, 99);
		}
		else
		{
			achievementBadge.SetActive(false);
		}
		if (0 < num3)
		{
			eventBadge.SetActive(true);
			eventBadgeNumber.Number = Math.Min(num3, 99);
		}
		else
		{
			eventBadge.SetActive(false);
		}
	}


	void OnUserMissionDataChanged(List<UserMissionData> user_mission_data, int user_mission_clear_num)
	{
		UpdateBadge(user_mission_data);
		if (UserMissionDataChanged != null)
		{
			UserMissionDataChanged(user_mission_data, user_mission_clear_num);
		}
	}

	public void OnClickDailyButton()
	{
		SetTab(TabType.Daily);
		UpdateItems(missions);
	}

	public void OnClickAchievementButton()
	{
		SetTab(TabType.Achievement);
		UpdateItems(missions);
	}

	public void OnClickEventButton()
	{
		SetTab(TabType.Event);
		UpdateItems(missions);
	}

	public void OnClickGetButton(MissionPanel panel, UserMissionData data)
	{

		// The id is captured before the request so the callback can find the refreshed entry for
		// this panel.
		int itemId = data.mission_id;
		// 受取処理
		ConnectMSN1210(new List<int>() {
			data.mission_id,
		}, success =>
		{
			// ミッション情報更新
			OnUserMissionDataChanged(success.user_mission_data, success.user_mission_clear_num);
			missions = success.user_mission_data;
			// Only this panel is refreshed instead of rebuilding the list, so the claim-all state
			// is recomputed here.
			allGetButton.interactable = FilteredMissions.Any(x => x.achieved == 1);
			// 受取ダイアログ表示
			var itemName = panel.ItemName;
			var itemCount = panel.ItemCount;
			panel.SetMissionData(
				success.user_mission_data.Find((UserMissionData item) => item.mission_id == itemId));
			ModalWindow.ModalOk("ミッション達成", string.Format(
				"{0}×{1}を受け取りました\n報酬はプレゼントBOXへ送られます", itemName, itemCount), () => { });
		});
	}

	public void OnClickAllGetButton()
	{
		// 受取処理
		ConnectMSN1210(FilteredMissions.Select(x => x.mission_id).ToList(), success =>
		{
			// ミッション情報更新
			OnUserMissionDataChanged(success.user_mission_data, success.user_mission_clear_num);
			UpdateItems(success.user_mission_data);

			// 受取ダイアログ表示
			string message = "達成済みの報酬を全て受け取りました\n報酬はプレゼントBOXへ送られます";
			ModalWindow.ModalOk("ミッション達成", message, () => { });
		});

	}


	#region network

	/// <summary>
	/// Requests the mission list; the request nests code and scene_id under node_param.
	/// </summary>
	static void ConnectHOM1210(Action<NodeDataHOM1210> done)
	{
		var init_param = new Dictionary<string, object>()
		{
			{ "code", "hom1210" },
			{ "scene_id", "MAINPAGE" },
		};
		Dictionary<string, object> request = new Dictionary<string, object>()
		{
			{ "node_param", init_param },
		};

		NetworkManager.Instance.Connect(
			ConnectionCode.hom1210,
			request,
			done);
	}

	/// <summary>
	/// Claims rewards for the listed mission ids in one request, with the same node_param nesting.
	/// </summary>
	static void ConnectMSN1210(List<int> missionIds, Action<NodeDataMSN1210> done)
	{
		var init_param = new Dictionary<string, object>()
		{
			{ "code", "msn1210" },
			{ "mission_id", missionIds },
		};
		Dictionary<string, object> request = new Dictionary<string, object>()
		{
			{ "node_param", init_param },
		};

		NetworkManager.Instance.Connect(
			ConnectionCode.msn1210,
			request,
			done);
	}
	#endregion
}
