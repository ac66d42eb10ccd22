/*
 * Shows one, two, three or four gacha purchase buttons for a gacha entry and passes taps on to
 * listeners. Setting hides every layout group, turns on the group that matches the button count,
 * and fills each slot through SetButton. SetButton writes the label, icon, price, colors and click
 * handler from one ButtonListGAC1111. A tap on an active slot reaches OnButton, which raises
 * Clicked with the data captured when the slot was filled.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GachaButtons : MonoBehaviour
{
	/// <summary>
	/// タッチしたときの挙動
	/// </summary>
	public System.Action<GachaListGAC1111, ButtonListGAC1111> Clicked;

	[Header("ボタンの親 GameObject")]
	[Tooltip("ボタン1個のゲームオブジェクト")]
	[SerializeField]
	GameObject singleButton;
	[Tooltip("ボタン2個のゲームオブジェクト")]
	[SerializeField]
	GameObject twoButtons;
	[Tooltip("ボタン3個のゲームオブジェクト")]
	[SerializeField]
	GameObject threeButtons;
	[Tooltip("ボタン4個のゲームオブジェクト")]
	[SerializeField]
	GameObject fourButtons;

	[Header("個別のボタン")]
	[Tooltip("ボタン1個の要素")]
	[SerializeField]
	GachaButton singleButtonItem;
	/// <summary>
	/// Slots are filled in ascending button_number order, so element 0 gets the lowest number, and
	/// each array needs at least as many elements as its group has buttons.
	/// </summary>
	[Tooltip("ボタン2個の要素")]
	[SerializeField]
	GachaButton[] twoButtonItems = new GachaButton[2];
	[Tooltip("ボタン3個の要素")]
	[SerializeField]
	GachaButton[] threeButtonItems = new GachaButton[3];
	[Tooltip("ボタン4個の要素")]
	[SerializeField]
	GachaButton[] fourButtonItems = new GachaButton[4];

	[Header("画像参照")]
	[SerializeField]
	Sprite[] iconSprites = new Sprite[]{};

	/// <summary>
	/// 設置
	/// </summary>
	public void Setting(GachaListGAC1111 gachaData)
	{
		// Every group is hidden first, so a layout from an earlier call never stays visible, even
		// when the data is null or has no buttons.
		singleButton.SetActive(false);
		twoButtons.SetActive(false);
		threeButtons.SetActive(false);
		fourButtons.SetActive(false);

		if(gachaData == null || gachaData.button_list == null) return;

		// ボタンの情報は 4つまでで、5つ以上ある場合、5つ目以降は表示しない
		var buttons = gachaData.button_list;
		// Cutting the list down happens before sorting, so the first four in list order are kept;
		// e.g. button_number 5,4,3,2,1 keeps 5,4,3,2 and shows them as 2,3,4,5.
		if(buttons.Count > 4) buttons = buttons.GetRange(0, 4);

		// A count of zero matches no case, so every group stays hidden.
		switch(buttons.Count)
		{
		case 1:
			singleButton.SetActive(true);
			foreach (var buttonData in buttons)
			{
				SetButton(singleButtonItem, gachaData, buttonData);
			}
			break;
		case 2:
			twoButtons.SetActive(true);
			int count = 0;
			// The counter maps the n-th sorted entry to array slot n.
			foreach (var buttonData in buttons.OrderBy(x => x.button_number))
			{
				SetButton(twoButtonItems[count], gachaData, buttonData);
				count ++;
			}
			break;
		case 3:
			threeButtons.SetActive(true);
			var count2 = 0;
			foreach (var buttonData in buttons.OrderBy(x => x.button_number))
			{
				SetButton(threeButtonItems[count2], gachaData, buttonData);
				count2 ++;
			}
			break;
		case 4:
			fourButtons.SetActive(true);
			int count3 = 0;
			foreach (var buttonData in buttons.OrderBy(x => x.button_number))
			{
				SetButton(fourButtonItems[count3], gachaData, buttonData);
				count3 ++;
			}
			break;
		}
	}

	/// <summary>
	/// ボタンにデータをセットする
	/// </summary>
	public void SetButton(GachaButton button, GachaListGAC1111 gachaData, ButtonListGAC1111 buttonData)
	{
		var isActive = (buttonData.active != 0);

		// テキスト
		if (buttonData.is_daily_reset != 0)
		{
			if(buttonData.lottery_count == 1)
			{
				button.Text.text = string.Format("1日{0}回ガチャ", buttonData.play_count_max);
				button.Text.color = Color.yellow;
			}
			else
			{
				button.Text.text = string.Format("1日{0}回 {1}連ガチャ", buttonData.play_count_max, buttonData.lottery_count);
				button.Text.color = Color.yellow;
			}
		}
		else
		{
			if(buttonData.lottery_count == 1)
			{
				button.Text.text = "1回ガチャ";
				button.Text.color = Color.white;
			}
			else
			{
				button.Text.text = string.Format("{0}連ガチャ", buttonData.lottery_count);
				button.Text.color = Color.white;
			}
		}

		// NotFree
		button.NotFree.SetActive(false);


		// アイコン
		if (string.IsNullOrEmpty(buttonData.product_id))
		{
			switch(buttonData.currency)
			{
			case "CRYSTAL_YURYO":
			case "CRYSTAL":
				// Both crystal currencies use the CRYSTAL sprite, but only CRYSTAL_YURYO turns the
				// NotFree marker back on. The gold tag wraps the amount only when the button is
				// active, and a zero price shows the free label instead.
				if (buttonData.currency == "CRYSTAL_YURYO") button.NotFree.SetActive(true);
				button.Icon.gameObject.SetActive(true);	// icon
				button.Icon.sprite = ItemDataManager.Instance.GetImage("CRYSTAL", 0);
				button.Icon.color = Color.white;
				// 価格
				if(buttonData.price > 0)
				{
					button.PriceText.text = string.Format("消費 {1}{0}個{2}", buttonData.price, isActive ? "<color=#ffd700>" : string.Empty, isActive ? "</color>" : string.Empty);
				}
				else
				{
					button.PriceText.text = "<color=#ffd700>無料</color>";
				}
				button.PriceText.color = Color.white;
				break;
			case "GOLD":
				button.Icon.gameObject.SetActive(true); // icon
				button.Icon.sprite = ItemDataManager.Instance.GetImage("GOLD", 0);
				button.Icon.color = Color.white;
				// 価格
				if(buttonData.price > 0)
				{
					button.PriceText.text = string.Format("消費 {1}{0}個{2}", buttonData.price, isActive ? "<color=#ffd700>" : string.Empty, isActive ? "</color>" : string.Empty);
				}
				else
				{
					button.PriceText.text = "<color=#ffd700>無料</color>";
				}
				button.PriceText.color = Color.white;
				break;
			case "ITEM":
				button.Icon.gameObject.SetActive(true); // icon
				button.Icon.sprite = ItemDataManager.Instance.GetImage("ITEM", buttonData.currency_item_id);
				button.Icon.color = Color.white;
				// 価格
				button.PriceText.text = string.Format("消費 {1}{0}個{2}", buttonData.price, isActive ? "<color=#ffd700>" : string.Empty, isActive ? "</color>" : string.Empty);
				button.PriceText.color = Color.white;
				break;
			default:
				// Unknown currencies hide the icon and blank the price, leaving the PriceText
				// color unchanged.
				button.Icon.gameObject.SetActive(false); // icon
				button.PriceText.text = string.Empty;
				break;
			}
		}
		else
		{
			button.Icon.gameObject.SetActive(false); // icon
			if(buttonData.price > 0)
			{
				// The amount is written with group separators, e.g. 12000 becomes 12,000 under a
				// comma-grouping culture.
				button.PriceText.text = string.Format("{1}￥ {0:#,0}{2}", buttonData.price, isActive ? "<color=#ffd700>" : string.Empty, isActive ? "</color>" : string.Empty);
			}
			else
			{
				button.PriceText.text = "<color=#ffd700>無料</color>";
			}
			button.PriceText.color = Color.white;
		}

		// ボタン
		button.Button.onClick.RemoveAllListeners();
		if(isActive)
		{
			button.Button.onClick.AddListener(() => OnButton(gachaData, buttonData));
		}
		// (非) アクティブ
		button.Button.interactable = isActive;

		// This runs last, so gray overrides the yellow or white set above.
		if(!isActive)
		{
			button.Text.color = Color.gray;
			button.Icon.color = Color.gray;
			button.PriceText.color = Color.gray;
		}
	}

	/// <summary>
	/// タッチした
	/// </summary>
	void OnButton(GachaListGAC1111 gachaData, ButtonListGAC1111 buttonData)
	{
		if(Clicked != null) Clicked(gachaData, buttonData);
	}
}
