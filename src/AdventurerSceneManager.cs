/*
 * Drives one scene through five screens (top, opponent list, deck choice, battle result and final
 * result), showing one at a time through SetView and recording it in currentView so that OnBack,
 * the header back button's handler, knows where to go. SceneStart builds the deck-choice and
 * battle-result screens from prefabs. It then either shows a stored leg1230 result, or first
 * reports a just-finished battle through leg1220 and continues into Setup. Setup fetches the
 * league state with leg1110 and opens either the final result (fetched with leg1230) or the
 * opponent list. Picking an opponent fades to deck choice, and BattleStart sends leg1210 and loads
 * the battle scene. All four server calls go through NetworkManager.Connect with a node_param
 * body, and the coroutines wait on a local done flag set by the callback.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

using UnityEngine;
using UnityEngine.UI;

using PrideTor;

public class AdventurerSceneManager : SceneRoot
{
		[SerializeField,Tooltip("トップ画面")] private AdventurerChallengeTop top = null;
		[SerializeField,Tooltip("対戦相手選択画面")] private AdventurerChallenge battleSelect = null;
		[SerializeField,Tooltip("リザルト画面")] private AdventurerResult result = null;

		[SerializeField,Tooltip("デッキ選択画面の親オブジェクト")] private RectTransform playStyleSelectBase = null;
		[SerializeField,Tooltip("デッキ選択画面のプレハブ")] private PlayStyleSelect playStyleSelectPrefab = null;
		[SerializeField,Tooltip("バトルリザルト画面の親オブジェクト")] private RectTransform battleResultBase = null;
		[SerializeField,Tooltip("バトルリザルト画面のプレハブ")] private BattleResult battleResultPrefab = null;
		/// <summary>
		/// SceneStart instantiates this prefab, not battleResultPrefab, into battleResultBase.
		/// </summary>
		[SerializeField,Tooltip("バトルリザルト画面のプレハブ")] private BattleResult2 battleResultPrefab2 = null;
		/// <summary>
		/// Handed to the battle-result instance in SceneStart so that it can detect taps on the
		/// screen.
		/// </summary>
		[SerializeField,Tooltip("バトルリザルト画面のタップ検出用のボタン")] private Button screenButtonForBattleResult = null;

		[SerializeField,Tooltip("勝利時演出の表示箇所")] private Transform winningEffect = null;

		[SerializeField] private GameObject detailModal = null;
		[SerializeField] private GameObject startModal = null;

		[SerializeField] private Transition transition = null;

		/// <summary>
		/// Runtime copies created in SceneStart and null until then; SetView dereferences both, so
		/// no view may be shown before SceneStart has run.
		/// </summary>
		private PlayStyleSelect playStyleSelect = null;
		private BattleResult2 battleResult = null;

		public enum ViewType : byte
		{
				Unknown,
				Top,
				BattleSelect,
				PlayStyleSelect,
				BattleResult,
				Result,
		}

		/// <summary>
		/// Read by OnBack to choose its action; while it is Unknown, OnBack falls to its default
		/// case and leaves the scene.
		/// </summary>
		private ViewType currentView = ViewType.Unknown;

		/// <summary>
		/// Last league state given to ShowBattleSelect, kept so the parameterless overload can
		/// rebuild the opponent list when backing out of deck choice.
		/// </summary>
		private NodeDataLEG1110 currentData = null;

		private Action onBackBattleResult = null;

		private const int QuestID = 2;

		private static int lastRivalID = 0;

		private void Awake()
		{
				// Wires the top screen's matching button and the opponent list's detail and rival
				// events to this manager's handlers.
				this.top.MatchingStart += OnMatchingStart;
				this.battleSelect.DetailSelected += OnDetailSelected;
				this.battleSelect.RivalSelected += OnRivalSelected;

				this.currentView = ViewType.Unknown;
		}

		public override IEnumerator SceneStart()
		{
				{
						// Parented with worldPositionStays false so the instance keeps its prefab
						// layout under the base, then hidden until SetView shows it.
						this.playStyleSelect = Instantiate<PlayStyleSelect>(this.playStyleSelectPrefab);
						this.playStyleSelect.transform.SetParent(this.playStyleSelectBase, false);
						this.playStyleSelect.gameObject.SetActive(false);
				}

				{
						this.battleResult = Instantiate<BattleResult2>(this.battleResultPrefab2);
						this.battleResult.transform.SetParent(this.battleResultBase, false);

						// The battle-result screen gets this manager as its controller before it
						// is hidden.
						this.battleResult.SetController	(this);
						this.battleResult.SetScreenButton(screenButtonForBattleResult);
						this.battleResult.gameObject.SetActive(false);
				}


				// From here on the shared header's back button calls OnBack for this scene.
				SingletonMonoBehaviour<Header>.Instance.SetBackButtonAction(this.OnBack);

				// A stored final result takes priority: it is shown directly, and neither the
				// battle report nor Setup runs.
				if (UserData.Instance.DoneNodeDataLEG1230)
				{
						this.ShowResult(UserData.Instance.NodeDataLEG1230);
						yield break;
				}
				// IsClear values 0, 1 and 2 mean a battle has just ended, so its outcome is
				// reported with leg1220 and the coroutine waits for the reply before Setup; any
				// other value skips the report.
				if ((UserData.Instance.IsClear == 0)||(UserData.Instance.IsClear == 1) || (UserData.Instance.IsClear == 2))
				{
						bool done = false;
						this.ConnectLeg1220(UserData.Instance.IsClear,(nodeData) =>
						{
								done = true;
						});
						while (done == false)
						{
								yield return null;
						}
				}
				// Runs Setup as a nested coroutine so SceneStart finishes only after Setup does.
				yield return StartCoroutine(Setup());
				yield break;
		}

		private IEnumerator Setup( )
		{
				// Read after the leg1220 report; 1 means the last battle was won and triggers the
				// win effect on the opponent list.
				bool win = UserData.Instance.IsClear == 1;
				// Reset to -1 so that a later SceneStart skips both the report and the win effect
				// unless IsClear is set again.
				UserData.Instance.IsClear = -1;
				NodeDataLEG1110 nodeData = null;
				bool done = false;
				this.ConnectLeg1110((nodeDataLEG1110) =>
				{
						nodeData = nodeDataLEG1110;
						done = true;
				});
				// ConnectLeg1110 passes null when result is not 1, and setup stops here in that
				// case.
				while (done == false)
				{
						yield return null;
				}
				if (nodeData == null)
				{
						yield break;
				}

				// With the reward not yet received and no opponent whose battle_status is 1, the
				// final result is fetched and shown. An empty matching_list counts as having no
				// such opponent, since Any returns false. Otherwise the opponent list opens.
				if (nodeData.league_reward_info.received == 0 && nodeData.matching_list.Any(x => x.battle_status == 1) == false)
				{
						// 探索者の聖域　リザルト画面
						NodeDataLEG1230 nodeData2 = null;
						done = false;
						this.ConnectLeg1230((nodeDataLEG1230) =>
						{
								nodeData2 = nodeDataLEG1230;
								done = true;
						});
						while (done == false)
						{
								yield return null;
						}

						this.ShowResult(nodeData2);
				}
				else
				{
						// 探索者の聖域　選択画面
						if (nodeData.is_matching == 1)
						{
								GameObject obj = null;
								// The closure captures the local obj, so the OK button closes this
								// modal; the opponent list is shown underneath without waiting for
								// it.
								obj = ModalWindow.ModalObject(this.startModal, "Modal BG", "Modal Main", "OKButton",() => 
								{
										ModalWindow.SetClose(obj);
								});
						}
						this.ShowBattleSelect(nodeData, win);
				}
				yield break;
		}

		public override IEnumerator SceneEnd()
		{
				yield break;
		}

		private void ShowTop()
		{
				this.SetView(ViewType.Top);
				this.top.Initialize( "opening_bg_01" );
		}

		private void ShowBattleSelect()
		{
				// Reuses the stored league state and never plays the win effect.
				this.ShowBattleSelect(this.currentData, false);
		}

		private void ShowBattleSelect(NodeDataLEG1110 nodeData , bool win)
		{
				this.SetView(ViewType.BattleSelect);
				this.battleSelect.Initialize(nodeData);
				if (win)
				{
						// Plays the win effect at the winningEffect marker and then shrinks it
						// with the local scale set on the next line.
						var obj = EffectController.Instance.PlayEffect("effect340",1f,0.36f,this.winningEffect.position);
						obj.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
				}
				// Stored after the list is set up, so a later return from deck choice shows this
				// same data.
				this.currentData = nodeData;
		}

		private void ShowPlayStyleSelect(MatchingListLEG1110 info)
		{
				this.SetView(ViewType.PlayStyleSelect);
				this.playStyleSelect.Init(this, info);
		}

		private void ShowBattleResult(NodeDataQST1220 nodeData)
		{
				this.SetView(ViewType.BattleResult);
				this.battleResult.Init2(nodeData, 0);
		}

		private void ShowResult(NodeDataLEG1230 info)
		{
				this.SetView(ViewType.Result);
				this.result.Initialize(info);
		}

		private void SetView(ViewType view)
		{
				// Each case sets the active state of all five screens plus the shared header,
				// footer and back button. currentView is updated only after the switch, so an
				// unlisted value changes nothing but still records the view.
				switch (view)
				{
				case ViewType.Top:
						this.top.gameObject.SetActive(true);
						this.battleSelect.gameObject.SetActive(false);
						this.playStyleSelect.gameObject.SetActive(false);
						this.battleResult.gameObject.SetActive(false);
						this.result.gameObject.SetActive(false);

						SingletonMonoBehaviour<SceneController>.Instance.Header.SetActive(false);
						SingletonMonoBehaviour<SceneController>.Instance.Footer.SetActive(false);
						SingletonMonoBehaviour<Header>.Instance.BackButton.gameObject.SetActive(false);
						break;

				case ViewType.BattleSelect:
						this.top.gameObject.SetActive(false);
						this.battleSelect.gameObject.SetActive(true);
						this.playStyleSelect.gameObject.SetActive(false);
						this.battleResult.gameObject.SetActive(false);
						this.result.gameObject.SetActive(false);

						SingletonMonoBehaviour<SceneController>.Instance.Header.SetActive(true);
						SingletonMonoBehaviour<SceneController>.Instance.Footer.SetActive(true);
						SingletonMonoBehaviour<Header>.Instance.SettingTitleView("探索者の聖域");
						SingletonMonoBehaviour<Header>.Instance.BackButton.gameObject.SetActive(true);
						break;

				// Unlike the other cases, this one leaves the scene header and footer as the
				// previous view set them.
				case ViewType.PlayStyleSelect:
						this.top.gameObject.SetActive(false);
						this.battleSelect.gameObject.SetActive(false);
						this.playStyleSelect.gameObject.SetActive(true);
						this.battleResult.gameObject.SetActive(false);
						this.result.gameObject.SetActive(false);

						SingletonMonoBehaviour<Header>.Instance.SettingTitleView("デッキ選択");
						SingletonMonoBehaviour<Header>.Instance.BackButton.gameObject.SetActive(true);
						break;

				case ViewType.BattleResult:
						this.top.gameObject.SetActive(false);
						this.battleSelect.gameObject.SetActive(false);
						this.playStyleSelect.gameObject.SetActive(false);
						this.battleResult.gameObject.SetActive(true);
						this.result.gameObject.SetActive(true);

						SingletonMonoBehaviour<SceneController>.Instance.Header.SetActive(true);
						SingletonMonoBehaviour<SceneController>.Instance.Footer.SetActive(false);
						SingletonMonoBehaviour<Header>.Instance.SettingTitleView("リザルト");
						SingletonMonoBehaviour<Header>.Instance.BackButton.gameObject.SetActive(false);
						break;

				case ViewType.Result:
						this.top.gameObject.SetActive(false);
						this.battleSelect.gameObject.SetActive(false);
						this.playStyleSelect.gameObject.SetActive(false);
						this.battleResult.gameObject.SetActive(false);
						this.result.gameObject.SetActive(true);

						SingletonMonoBehaviour<SceneController>.Instance.Header.SetActive(true);
						SingletonMonoBehaviour<SceneController>.Instance.Footer.SetActive(false);
						SingletonMonoBehaviour<Header>.Instance.SettingTitleView("リザルト");
						SingletonMonoBehaviour<Header>.Instance.BackButton.gameObject.SetActive(false);
						break;
				}
				this.currentView = view;
		}

		/// <summary>
		/// ヘッダーの戻るボタン押下時
		/// </summary>
		public void OnBack()
		{
				// Top, opponent list, final result and unknown views leave the scene; deck choice
				// fades back to the opponent list, and battle result defers to onBackBattleResult,
				// doing nothing when that is null.
				switch (this.currentView)
				{
				case ViewType.Top:
						SingletonMonoBehaviour<SceneController>.Instance.BackScene();
						break;
				case ViewType.BattleSelect:
						SingletonMonoBehaviour<SceneController>.Instance.BackScene();
						break;
				case ViewType.PlayStyleSelect:
						this.Transition(() => { this.ShowBattleSelect(); } );
						break;
				case ViewType.BattleResult:
						if (this.onBackBattleResult != null)
						{
								this.onBackBattleResult();
						}
						break;
				case ViewType.Result:
						SingletonMonoBehaviour<SceneController>.Instance.BackScene();
						break;
				default:
						SingletonMonoBehaviour<SceneController>.Instance.BackScene();
						break;
				}
		}

		public void OnMatchingStart()
		{
				StartCoroutine(this.Matching());
		}

		public void OnDetailSelected()
		{
				// The close button needs no extra action, so an empty callback is passed.
				var obj = ModalWindow.ModalObject(this.detailModal, "Modal BG", "Modal Main", "Btn Close", () =>
						{
						});

				// Fills the modal with the rule-explanation title and body text shown to the
				// player.
				obj.GetComponent<RuleMenuModal>().Init("ルール解説","全ての探索者を倒すことで、\n様々な報酬と交換が出来る専用アイテム\n「霊鉱石」を手に入れることができます。\n\n階層毎に規定数の勝利を収めることで\n次の階層へ進むことが出来、\n難易度は上がりますが、より多くの報酬を\n得ることが出来るようになります。\n\n探索者は1度戦って勝敗を決すると\n再度戦うことは出来ません。\n探索者のリストや勝敗情報は\n1日経つとリセットされ再度挑戦する\nことが出来るようになります。");
		}

		public void OnRivalSelected(MatchingListLEG1110 info)
		{
				// The selected opponent is captured and shown on the deck-choice screen once the
				// fade runs the action.
				this.Transition(() => { this.ShowPlayStyleSelect(info); } );
		}

		private IEnumerator Matching()
		{
				NodeDataLEG1110 nodeData = null;
						// Same wait as in Setup: a non-success result passes null.
						bool done = false;
						// Re-fetches the league state each time matching starts, so the list is
						// current rather than the copy from Setup.
						this.ConnectLeg1110((nodeDataLEG1110) =>
						{
								nodeData = nodeDataLEG1110;
								done = true;
						});
						while (done == false)
						{
								yield return null;
						}

						if (nodeData == null)
						{
								yield break;
						}

						// The top screen's effect is stopped before fading away from it.
						this.top.StopEffect();
						this.Transition(() =>
						{
								this.ShowBattleSelect(nodeData, false);
						}
						);
				yield break;
		}

		private IEnumerator SendBattleResult(int cleardata)
		{
				yield break;
		}

		/// <summary>
		/// バトルスタートの通信
		/// </summary>
		public void BattleStart(int deck_id, int matching_number)
		{
				// Sends the chosen deck and opponent number; the reply string is stored for the
				// battle scene, the mode is set to battle against AI, and the battle scene is
				// loaded.
				ConnectLeg1210(deck_id, matching_number, (l_Data) =>
						{
								SingletonMonoBehaviour<UserData>.Instance.DataFromQst1210 = l_Data;
								SingletonMonoBehaviour<UserData>.Instance.Battletype = BattleMode.AIPLAYER;
								SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(SceneName.BATTLE, true, false);
						});
		}

		private void Transition(System.Action action)
		{
				// The back button is disabled during the fade and enabled again in the completion
				// callback, so OnBack cannot switch views mid-fade.
				SingletonMonoBehaviour<Header>.Instance.BackButton.enabled = false;
				this.transition.Fade(action, () =>
				{
						SingletonMonoBehaviour<Header>.Instance.BackButton.enabled = true;
				});
		}

		private void Transition(IEnumerator action)
		{
				// Same guard as the Action overload, for a fade that runs a coroutine.
				SingletonMonoBehaviour<Header>.Instance.BackButton.enabled = false;
				this.transition.Fade(action, () =>
				{
						SingletonMonoBehaviour<Header>.Instance.BackButton.enabled = true;
				});
		}

		private void ConnectLeg1110(Action<NodeDataLEG1110> onSucceeded)
		{
				var node_param = new Dictionary<string, object>()
				{
						{ "code","leg1110" },
				};
				var data = new Dictionary<string, object>()
				{
						{ "node_param", node_param },
				};

				// Decodes the reply as NodeDataLEG1110; only result 1 counts as success.
				SingletonMonoBehaviour<NetworkManager>.Instance.Connect<NodeDataLEG1110>(ConnectionCode.leg1110, data, success =>
						{
								// When result is not 1 the callback receives null, so callers that
								// are waiting on it resume and can stop.
								if (success.result != 1)
								{
										Debug.LogWarning("Leg1110 Error!");
										if (onSucceeded != null)
										{
												onSucceeded(null);
										}
										return;
								}
								if (onSucceeded != null)
								{
										onSucceeded(success);
								}
						}, true);
		}

		private void ConnectLeg1210(int deckID, int matching_number, Action<string> onSucceeded)
		{
				var node_param = new Dictionary<string, object>()
				{
						{ "code","leg1210" },
						{ "deck_id",deckID},
						{ "matching_number",matching_number},
				};
				var data = new Dictionary<string, object>()
				{
						{ "node_param", node_param },
				};

				// No result check here: the reply is passed on as a raw string to BattleStart's
				// handler.
				SingletonMonoBehaviour<NetworkManager>.Instance.Connect(ConnectionCode.leg1210, data, success =>
						{
								if (onSucceeded != null)
								{
										onSucceeded(success);
								}
						}, true);
		}

		private void ConnectLeg1220(int cleardata, Action<NodeDataLEG1220> onSucceeded)
		{
				// Besides the win flag, the report carries the stored session value read through
				// EncryptedPlayerPrefs, the user, login and quest ids, and the battle log and
				// input and action arrays saved in UserData.
				var node_param = new Dictionary<string, object>()
				{
						{ "code","leg1220" },
						{ "sid",EncryptedPlayerPrefs.GetString(UserData.Instance.PlayerPrefsKey)},
						{ "guid",UserData.Instance.UserID},
						{ "lid",UserData.Instance.LoginID},
						{ "qid" , UserData.Instance.QID_OR },
						{ "win" , cleardata },
						{ "battle_log",UserData.Instance.BattleLog },
						{ "inputarray",UserData.Instance.BattleInputarray },
						{ "actarray",UserData.Instance.BattleActarray},
				};
				var data = new Dictionary<string, object>()
				{
						{ "node_param", node_param },
				};

				SingletonMonoBehaviour<NetworkManager>.Instance.Connect<NodeDataLEG1220>(ConnectionCode.leg1220, data, success =>
						{
								if (onSucceeded != null)
								{
										onSucceeded(success);
								}
						}, true);
		}

		private void ConnectLeg1230(Action<NodeDataLEG1230> onSucceeded)
		{
				var node_param = new Dictionary<string, object>()
				{
						{ "code","leg1230" },
				};
				var data = new Dictionary<string, object>()
				{
						{ "node_param", node_param },
				};

				SingletonMonoBehaviour<NetworkManager>.Instance.Connect<NodeDataLEG1230>(ConnectionCode.leg1230, data, success =>
						{
								// The user's items are updated from the reply before the callback
								// runs, so the result screen opened afterwards sees the new items.
								UserData.Instance.UpdateUserItems( success.user_item_data );
								if (onSucceeded != null)
								{
										onSucceeded(success);
								}
						}, true);
		}
}
