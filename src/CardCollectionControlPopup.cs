/*
 * Fills a confirmation popup for either levelling up a card or crafting one, and wires its three
 * footer buttons to a single callback that receives an action code. Setting is the only entry
 * point. It stores the card and mode, works out the card, gold and crafting-point shortages
 * against the user's data, and then fills the stat comparison, the cost line and the message text.
 * It then clears old listeners and picks which buttons are visible, their captions, and the codes
 * they send. The helpers read the stored cardStatus and flagReinforceOrCraft, so Setting assigns
 * both before calling them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CardCollectionControlPopup : PopupBase
{
	public CardCollectionControlPopup()
	{
	}

	/// <summary>
	/// When someReinforceOrCraft is true the popup is in level-up mode and charges gold; when false
	/// it is in craft mode and charges crafting points. Codes sent to someBtnActionCallBack: 0 for
	/// close, No or OK, 3 to confirm a level-up, 2 for Craft offered from level-up mode, and 4 to
	/// confirm a craft.
	/// </summary>
	public void Setting(CardStatus someCardStatus, bool someReinforceOrCraft, int someNowCount, int someNextCount, int someGoldPrice, int someSoulPrice, Action<int> someBtnActionCallBack)
	{
		this.cardStatus = someCardStatus;
		this.flagReinforceOrCraft = someReinforceOrCraft;
		// For example, owning 2 copies when 3 are needed means the card count is short.
		bool someCardShortage = someNowCount < someNextCount;
		bool flag = SingletonMonoBehaviour<UserData>.Instance.Nodehead.gold < someGoldPrice;
		bool flag2 = SingletonMonoBehaviour<UserData>.Instance.Nodehead.craft_point < someSoulPrice;
		// Only the cost of the active mode is shown. The gold and crafting-point flags are still
		// both kept, because the level-up branches check the crafting-point flag as well.
		int somePrice = this.flagReinforceOrCraft ? someGoldPrice : someSoulPrice;
		bool someShortage = this.flagReinforceOrCraft ? flag : flag2;
		this.ParameterSetting(someNowCount, someNextCount);
		this.GuideSetting(somePrice, someShortage);
		this.AnnounceSetting(someCardShortage, flag, flag2);
		// The popup object is reused, and without this reset earlier delegates would fire together
		// with the new ones.
		this.ResetButtonEvent();
		this.btnClose.onClick.AddListener(delegate()
		{
			someBtnActionCallBack(0);
		});
		// Level-up mode has three layouts: enough cards and gold gives No/Yes, enough cards but
		// short of gold gives a lone centre OK, and short of cards gives OK plus an optional Craft
		// button.
		if (this.flagReinforceOrCraft)
		{
			if (!someCardShortage && !flag)
			{
				this.ButtonActiveSetting(true, false, true);
				this.ButtonTitleSetting(1, "No", false);
				this.ButtonTitleSetting(3, "Yes", false);
				this.btn1.onClick.AddListener(delegate()
				{
					someBtnActionCallBack(0);
				});
				this.btn3.onClick.AddListener(delegate()
				{
					someBtnActionCallBack(3);
				});
			}
			else if (!someCardShortage && flag)
			{
				// The centre button replaces both side buttons, so the user can only dismiss the
				// popup.
				this.ButtonActiveSetting(false, true, false);
				this.ButtonTitleSetting(2, "OK", false);
				this.btn2.onClick.AddListener(delegate()
				{
					someBtnActionCallBack(0);
				});
			}
			else
			{
				// This branch is reached whenever cards are short, whatever the gold is. Craft is
				// offered only when crafting points are not short.
				if (flag2)
				{
					this.ButtonActiveSetting(true, false, false);
					this.ButtonTitleSetting(1, "OK", false);
					this.btn1.onClick.AddListener(delegate()
					{
						someBtnActionCallBack(0);
					});
				}
				else
				{
					this.ButtonActiveSetting(true, false, true);
					this.ButtonTitleSetting(1, "OK", false);
					this.ButtonTitleSetting(3, "Craft", false);
					this.btn1.onClick.AddListener(delegate()
					{
						someBtnActionCallBack(0);
					});
					this.btn3.onClick.AddListener(delegate()
					{
						someBtnActionCallBack(2);
					});
				}
				// The Craft button stays hidden when the card's craft value is 0 or its lv is 3,
				// even if crafting points are enough.
				if (this.cardStatus.craft == 0 || this.cardStatus.lv == 3)
				{
					this.ButtonActiveSetting(CardCollectionControlPopup.ButtonType.BtnRight, false);
				}
			}
		}
		else if (!flag2)
		{
			// Craft mode with enough crafting points uses the same No/Yes layout but sends 4. The
			// same craft/lv rule then hides Yes.
			this.ButtonActiveSetting(true, false, true);
			this.ButtonTitleSetting(1, "No", false);
			this.ButtonTitleSetting(3, "Yes", false);
			this.btn1.onClick.AddListener(delegate()
			{
				someBtnActionCallBack(0);
			});
			this.btn3.onClick.AddListener(delegate()
			{
				someBtnActionCallBack(4);
			});
			if (this.cardStatus.craft == 0 || this.cardStatus.lv == 3)
			{
				this.ButtonActiveSetting(CardCollectionControlPopup.ButtonType.BtnRight, false);
			}
		}
		else
		{
			// Craft mode without enough crafting points leaves only a centre OK that sends 0.
			this.ButtonActiveSetting(false, true, false);
			this.ButtonTitleSetting(2, "OK", false);
			this.btn2.onClick.AddListener(delegate()
			{
				someBtnActionCallBack(0);
			});
		}
	}

	/// <summary>
	/// Clears all four buttons, including the close button, which Setting rewires every time.
	/// </summary>
	private void ResetButtonEvent()
	{
		this.btnClose.onClick.RemoveAllListeners();
		this.btn1.onClick.RemoveAllListeners();
		this.btn2.onClick.RemoveAllListeners();
		this.btn3.onClick.RemoveAllListeners();
	}

	private void ButtonActiveSetting(bool someLeftActiveFlag, bool someCenterActiveFlag, bool someRightActiveFlag)
	{
		this.ButtonActiveSetting(CardCollectionControlPopup.ButtonType.BtnLeft, someLeftActiveFlag);
		this.ButtonActiveSetting(CardCollectionControlPopup.ButtonType.BtnCenter, someCenterActiveFlag);
		this.ButtonActiveSetting(CardCollectionControlPopup.ButtonType.BtnRight, someRightActiveFlag);
	}

	/// <summary>
	/// Each type toggles exactly one of btn1, btn2 or btn3. None matches no branch and changes
	/// nothing.
	/// </summary>
	private void ButtonActiveSetting(CardCollectionControlPopup.ButtonType someButtonType, bool someActiveFlag)
	{
		if (someButtonType == CardCollectionControlPopup.ButtonType.BtnLeft)
		{
			this.btn1.gameObject.SetActive(someActiveFlag);
		}
		if (someButtonType == CardCollectionControlPopup.ButtonType.BtnCenter)
		{
			this.btn2.gameObject.SetActive(someActiveFlag);
		}
		if (someButtonType == CardCollectionControlPopup.ButtonType.BtnRight)
		{
			this.btn3.gameObject.SetActive(someActiveFlag);
		}
	}

	/// <summary>
	/// Numbers outside 1 to 3 are ignored. Every call in this class passes false for someTextRed,
	/// so the Red variant is not used here.
	/// </summary>
	private void ButtonTitleSetting(int someNumber, string someBtnTitle, bool someTextRed)
	{
		if (someNumber == 1)
		{
			this.txt1.SetText((!someTextRed) ? someBtnTitle : someBtnTitle.Red());
		}
		else if (someNumber == 2)
		{
			this.txt2.SetText((!someTextRed) ? someBtnTitle : someBtnTitle.Red());
		}
		else if (someNumber == 3)
		{
			this.txt3.SetText((!someTextRed) ? someBtnTitle : someBtnTitle.Red());
		}
	}

	private void ParameterSetting(int someNowCount, int someNextCount)
	{
		// Builds a status one level higher so its lv, atk and def can be compared with the current
		// values.
		CardStatus cardStatus = new CardStatus(this.cardStatus.cardId, this.cardStatus.lv + 1, 0, this.cardStatus.premium, 0, 0);
		// The grey overlay appears only in craft mode when no copies are owned (someNowCount 0).
		this.imgGrayout.gameObject.SetActive(someNowCount == 0 && !this.flagReinforceOrCraft);
		this.txtPopupTitle.SetText((!this.flagReinforceOrCraft) ? "カード生成確認" : "レベルアップ確認");
		this.txtBeforeLevel.SetText(this.cardStatus.lv);
		this.txtBeforeAtk.SetText(this.cardStatus.atk);
		this.txtBeforeDef.SetText(this.cardStatus.def);
		if (this.flagReinforceOrCraft)
		{
			// Each arrow and its "after" value appear only where the next-level value is strictly
			// greater. For example, atk 100 becoming 120 shows a green ">" and "120", while an
			// unchanged def leaves both labels empty.
			this.txtLevelArrow.SetText((cardStatus.lv <= this.cardStatus.lv) ? string.Empty : string.Format("<color=#0ed49d>{0}</color>", ">"));
			this.txtAtkArrow.SetText((cardStatus.atk <= this.cardStatus.atk) ? string.Empty : string.Format("<color=#0ed49d>{0}</color>", ">"));
			this.txtDefArrow.SetText((cardStatus.def <= this.cardStatus.def) ? string.Empty : string.Format("<color=#0ed49d>{0}</color>", ">"));
			this.txtAfterLevel.SetText((cardStatus.lv <= this.cardStatus.lv) ? string.Empty : string.Format("<color=#0ed49d>{0}</color>", cardStatus.lv));
			this.txtAfterAtk.SetText((cardStatus.atk <= this.cardStatus.atk) ? string.Empty : string.Format("<color=#0ed49d>{0}</color>", cardStatus.atk));
			this.txtAfterDef.SetText((cardStatus.def <= this.cardStatus.def) ? string.Empty : string.Format("<color=#0ed49d>{0}</color>", cardStatus.def));
		}
		else
		{
			this.txtLevelArrow.SetText(string.Empty);
			this.txtAtkArrow.SetText(string.Empty);
			this.txtDefArrow.SetText(string.Empty);
			this.txtAfterLevel.SetText(string.Empty);
			this.txtAfterAtk.SetText(string.Empty);
			this.txtAfterDef.SetText(string.Empty);
		}
		// Shows owned copies against copies required, for example "2 / 3".
		this.txtGauge.SetText("{0} / {1}", new object[]
		{
			someNowCount,
			someNextCount
		});
	}

	private void GuideSetting(int somePrice, bool someShortage)
	{
		this.txtResourceTitle.SetText((!this.flagReinforceOrCraft) ? string.Format("<color=#41c7f8>{0}</color>", "消費ブルーエーテル") : string.Format("<color=#d1b42f>{0}</color>", "消費ゴールド"));
		// The price is shown through Red only when the active currency is short.
		string value = string.Format((!someShortage) ? somePrice.ToString() : somePrice.ToString().Red(), new object[0]);
		this.txtResourceValue.SetText(value);
	}

	private void AnnounceSetting(bool someCardShortage, bool someGoldShortage, bool someSoulShortage)
	{
		// Builds a shortage message line by line, with each line ending in a newline. In level-up
		// mode both the card and gold lines can appear, while craft mode checks only crafting
		// points.
		string text = string.Empty;
		if (this.flagReinforceOrCraft)
		{
			if (someCardShortage)
			{
				text += "カードが不足しています\n";
			}
			if (someGoldShortage)
			{
				text += "ゴールドが不足しています\n";
			}
		}
		else if (someSoulShortage)
		{
			text += "エーテルが不足しています\n";
		}
		// The confirmation question is used only when no shortage line was added.
		if (text == string.Empty)
		{
			text += ((!this.flagReinforceOrCraft) ? "エーテルを消費してカードを生成します\nよろしいですか？\n" : "レベルアップを実行します\nよろしいですか？");
		}
		this.txtAnnounce.SetText(text.RemoveAtLast("\n"));
	}

	[SerializeField]
	public Button btnClose;

	[SerializeField]
	public GameObject cardObjectParent;

	[SerializeField]
	public Image imgGrayout;

	[SerializeField]
	public Text txtPopupTitle;

	[SerializeField]
	public Text txtBeforeLevel;

	[SerializeField]
	public Text txtLevelArrow;

	[SerializeField]
	public Text txtAfterLevel;

	[SerializeField]
	public Text txtBeforeAtk;

	[SerializeField]
	public Text txtAtkArrow;

	[SerializeField]
	public Text txtAfterAtk;

	[SerializeField]
	public Text txtBeforeDef;

	[SerializeField]
	public Text txtDefArrow;

	[SerializeField]
	public Text txtAfterDef;

	[SerializeField]
	public Text txtGauge;

	[SerializeField]
	public Text txtResourceTitle;

	[SerializeField]
	public Text txtResourceValue;

	[SerializeField]
	public Text txtAnnounce;

	[SerializeField]
	public Button btn1;

	[SerializeField]
	public Button btn2;

	[SerializeField]
	public Button btn3;

	[SerializeField]
	public Text txt1;

	[SerializeField]
	public Text txt2;

	[SerializeField]
	public Text txt3;

	/// <summary>
	/// Holds the card passed to Setting; ParameterSetting and the craft/lv checks read it.
	/// </summary>
	public CardStatus cardStatus = new CardStatus();

	/// <summary>
	/// True selects level-up mode with gold costs; false selects craft mode with crafting-point
	/// costs.
	/// </summary>
	public bool flagReinforceOrCraft;

	public bool flagInit;

	/// <summary>
	/// Names the left, centre and right footer buttons, which map to btn1, btn2 and btn3.
	/// </summary>
	private enum ButtonType
	{
		None = -1,
		BtnLeft,
		BtnCenter,
		BtnRight
	}
}
