/*
 * Displays one quest of a challenge. Init stores the holder, fills the name and LP cost, sets the
 * clear markers from CompleteFlag and, for time-limit challenges, shows the time and count limits.
 * Clicking the node passes the holder to Clicked, and the detail button opens a modal with the
 * quest data and battle records.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using System;


// クエスト毎
public class ChallengeQuestNode : EpisodeNode
{
		private ChallengeQuestDataHolder holder;

		[SerializeField] private GameObject timeLimitChallengeInfo = null;
		[SerializeField] private Text timeLimitText = null;
		[SerializeField] private Text countLimitText = null;

		public Action<ChallengeQuestDataHolder> Clicked;

		public void Init(ChallengeQuestDataHolder data)
		{
				// A null holder throws, because the click, the detail modal and the labels all
				// read from it.
				if (data == null)
				{
						throw new ArgumentNullException();
				}

				this.holder = data;
				this.Challengequestdata = data.ChallengeQuestData;

				if (this.Story)
				{
						this.Story.gameObject.SetActive(false);
				}
				if (this.EpisodeText)
				{
						this.EpisodeText.text = data.Name;
				}
				if (this.LPText)
				{
						this.LPText.text = string.Format("消費LP：{0}", data.Cost);
				}

				this.flagComplete = data.CompleteFlag;
				// -1 hides both markers, 0 shows only ClearStory, and 1 shows only ClearQuest; any
				// other value leaves the markers as they were.
				switch (this.flagComplete)
				{
				case -1:
						this.ClearQuest.SetActive(false);
						this.ClearStory.SetActive(false);
						break;
				case 0:
						this.ClearQuest.SetActive(false);
						this.ClearStory.SetActive(true);
						break;
				case 1:
						this.ClearQuest.SetActive(true);
						this.ClearStory.SetActive(false);
						break;
				}

				if( data.ChallengeType == ChallengeType.TimeLimit )
				{
						// Runs after the switch and hides both clear markers, so time-limit quests
						// never show a clear state.
						this.SetTimeLimitChallengeInfo( data.TimeLimit, data.CountLimit );
				}
		}

		public void SetTimeLimitChallengeInfo(int timeLimit,int countLimit)
		{
				this.timeLimitChallengeInfo.SetActive(true);

				// timeLimit is in seconds. For example, 3725 gives th 1, tm 62 % 60 = 2 and ts 5,
				// shown as 01:02:05.
				int th = timeLimit / 3600;

				int tm;
				int ts;

				// At 360000 seconds or more the hours would need three digits, so the display is
				// capped at 99:59:59.
				if( th >= 100 )
				{
						th = 99;
						tm = 59;
						ts = 59;
				}
				else
				{
						tm = (timeLimit / 60) % 60;
						ts = timeLimit % 60;
				}

				this.timeLimitText.text = string.Format("{0:00}:{1:00}:{2:00}",th,tm,ts);

				this.ClearQuest.SetActive(false);
				this.ClearStory.SetActive(false);

				this.countLimitText.gameObject.SetActive( true );

				// A count of zero or less is shown as unlimited.
				if( countLimit > 0 )
				{
						this.countLimitText.text = string.Format("{0}戦まで",countLimit);
				}
				else
				{
						this.countLimitText.text = "制限なし";
				}
		}

		/// <summary>
		/// 挑戦状のあらましを表示するボタン
		/// </summary>
		public override void OnClickDetailButton()
		{
				var obj = ModalWindow.ModalObject(this.DetailModal, "Modal BG", "QuestBattleDetailMain", "CloseButton", null);
				var q = obj.GetComponentInChildren<QuestBatlleDetail>();
				q.Init(Challengequestdata,holder.BattleRecordList);
		}

		/// <summary>
		/// クエスト選択時の処理
		/// </summary>
		public override void OnPointerClick (PointerEventData data)
		{
				if (this.Clicked != null)
						this.Clicked(this.holder);
		}
}
