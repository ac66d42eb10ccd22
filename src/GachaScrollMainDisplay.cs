/*
 * Drives the main gacha panel from one GachaListGAC1111 passed to SetCurrentGacha. It fills the
 * gacha buttons, the probability and description buttons, the time limit, the title image, the
 * step or remaining-count label and the currency slots, or hides them all when given null. Clicks
 * are not acted on here; they are forwarded through the public Action fields, which are
 * null-checked at click time. The title image loads in a coroutine whose handle is kept in
 * setTitleImageCoroutine, so a later SetCurrentGacha can stop it before starting another.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Linq;

public class GachaScrollMainDisplay : MonoBehaviour
{
    [SerializeField]
    private Button BtnMainRight;
    [SerializeField]
    private Button BtnMainLeft;
    public FixedScrollRect2 ScrollViewRectObj;
    public InfiniteScroll ScrollContent;

    public GachaIndicatorControll GachaIndicator;

    [SerializeField, Tooltip("ガチャ実行ボタン")]
    private GachaButtons gachaButtons;
    [SerializeField, Tooltip("提供割合のボタン")]
    private Button probabillityButton;

    [SerializeField, Tooltip("ガチャの開催期間")]
    private GameObject limitTime;

    [SerializeField, Tooltip("ガチャの開催期間のテキスト")]
    private Text limitTimeText;

    [SerializeField, Tooltip("ガチャのタイトル画像")]
    private RawImage titleImage;

    [SerializeField, Tooltip("ガチャの説明ボタン")]
    private Button descButton;

    [SerializeField, Tooltip("ガチャの説明のポップアップ")]
    private GachaDescPopup descPopup;

    [SerializeField, Tooltip("ステップアップガチャのステップ数の表示")]
    private GameObject stepup;

    [SerializeField, Tooltip("ステップアップガチャのステップ数のテキスト")]
    private Text stepCountText;

    public Action<GachaListGAC1111, ButtonListGAC1111> GachaButtonClicked;
    public Action GachaPageLeftButtonClicked;
    public Action GachaPageRightButtonClicked;
    public Action<GachaListGAC1111> ProbabillityButtonClicked;

    [SerializeField, Tooltip("ガチャに必要なアイテムの所持数表示")]
    private GachaCurrencyItem[] currencyItems = new GachaCurrencyItem[4];

    [SerializeField, Tooltip("ガチャ確率表示ポップアップ")]
    private GameObject gachaProbabilityModal;

    /// <summary>
    /// Same check as GetDescPopupActive: true while the description popup object is active.
    /// </summary>
    public bool ShownDescPopup
    {
        get { return descPopup.gameObject.activeSelf; }
    }

    private void Awake()
    {
		setTitleImageCoroutine = null;

        // The handler reads GachaButtonClicked when a click happens, not when it is attached, so
        // callers may assign it after Awake.
        gachaButtons.Clicked += (gachaData, buttonData) =>
        {
            if (GachaButtonClicked != null)
            {
                GachaButtonClicked(gachaData, buttonData);
            }
        };
        BtnMainRight.onClick.AddListener(OnGachaPageRightButton);
        BtnMainLeft.onClick.AddListener(OnGachaPageLeftButton);
    }

    //表示するガチャを設定する
    public void SetCurrentGacha(GachaListGAC1111 gachaData)
    {
        // Any popup from the previously shown gacha is closed first. For a step-up gacha with a
        // step banner, the popup is then opened at once with that banner.
        descPopup.gameObject.SetActive(false);

        if (gachaData != null && gachaData.is_step_up != 0 && gachaData.step_banner_image != string.Empty)
        {
            string descUrl = gachaData.step_banner_image;
            OnDescButton(GachaManagerVer4.UrlBase + descUrl);
        }

        if (gachaData != null)
        {
            gachaButtons.Setting(gachaData);
            if (gachaData.product_list != null)
            {
                probabillityButton.gameObject.SetActive(true);
                // Listeners are replaced rather than added because this method runs for each gacha
                // shown and the lambda captures that gacha.
                probabillityButton.onClick.RemoveAllListeners();
                probabillityButton.onClick.AddListener(() =>
                {
                    OnProbabillityButton(gachaData);
                });
            }
            else
            {
                probabillityButton.gameObject.SetActive(false);
            }

            // 期間
            if (gachaData.is_time_limit != 0)
            {
                limitTime.SetActive(true);
                GradationText color = limitTimeText.GetComponent<GradationText>();
                // time_limit is in seconds, as ToTimeLimitString treats it. Limits under 21600 (6
                // hours) and under 86400 (1 day) each get their own gradient colours, and longer
                // limits get plain white.
                if (gachaData.time_limit < 21600)
                {
                    color.colorTop = new Color32((byte)255, (byte)99, (byte)71, (byte)255);
                    color.colorBottom = new Color32((byte)255, (byte)228, (byte)196, (byte)255);
                }
                else if (gachaData.time_limit < 86400)
                {
                    color.colorTop = new Color32((byte)255, (byte)215, (byte)0, (byte)255);
                    color.colorBottom = new Color32((byte)255, (byte)255, (byte)224, (byte)255);
                }
                else
                {
                    color.colorTop = Color.white;
                    color.colorBottom = Color.white;
                }
                limitTimeText.text = GachaUtility.ToTimeLimitString(gachaData.time_limit);
            }
            else
            {
                limitTime.SetActive(false);
            }

            // タイトル画像
            if (setTitleImageCoroutine != null)
            {
                // Stops the load started for a previously shown gacha before starting this one.
                // The new handle is kept for the next call.
                StopCoroutine(setTitleImageCoroutine);
            }
            StartCoroutine(setTitleImageCoroutine = SetTitleImage(GachaManagerVer4.UrlBase + gachaData.title_banner_image));

            // 説明
            string descUrl = gachaData.step_banner_image;
            if (!string.IsNullOrEmpty(descUrl))
            {
                descButton.gameObject.SetActive(true);
                descButton.onClick.RemoveAllListeners();
                descButton.onClick.AddListener(() =>
                {
                    OnDescButton(GachaManagerVer4.UrlBase + descUrl);
                });
            }
            else
            {
                descButton.gameObject.SetActive(false);
            }

            // ステップアップの場合は回数を表示
            if (gachaData.is_step_up != 0)
            {
                stepup.SetActive(true);
                if (gachaData.play_count_max > 0)
                {
                    // Remaining laps are play_count_max minus play_count. For example, step 2 with
                    // max 3 and 1 played shows STEP 2 and あと 2 周.
                    stepCountText.text = string.Format("<color=#00bfff>STEP {0}</color>  あと {1} 周", gachaData.step, (gachaData.play_count_max - gachaData.play_count));
                }
                else
                {
                    stepCountText.text = string.Format("<color=#00bfff>STEP {0}</color>", gachaData.step);
                }
            }
            else
            {
                // Non-step-up gachas reuse the same label for a remaining play count, shown only
                // when a maximum is set.
                if (gachaData.play_count_max > 0)
                {
                    stepup.SetActive(true);
                    stepCountText.text = string.Format("あと {0} 回", (gachaData.play_count_max - gachaData.play_count));
                }
                else
                {
                    stepup.SetActive(false);
                }
            }

            // Only crystal and item currencies reach the slots, with duplicates removed by
            // ButtonListEqualityComparer. For example, CRYSTAL_YURYO, ITEM 5, ITEM 5, ITEM 7
            // yields three entries.
            SetCurrencyItems(
                gachaData.button_list != null
                ? gachaData.button_list.Where(x => x.currency == "CRYSTAL_YURYO" || x.currency == "ITEM").Distinct(new ButtonListEqualityComparer())
                : null
                );
        }
        else
        {
            gachaButtons.Setting(null);
            probabillityButton.gameObject.SetActive(false);
            limitTime.SetActive(false);
            descButton.gameObject.SetActive(false);
            stepup.SetActive(false);
            SetCurrencyItems(null);
        }
    }

    private void SetCurrencyItems(IEnumerable<ButtonListGAC1111> buttons)
    {
        if (currencyItems == null || currencyItems.Length == 0)
        {
            foreach (var curentncyItem in currencyItems)
            {
                curentncyItem.gameObject.SetActive(false);
            }
            return;
        }

        // count is the next slot to fill while looping, and afterwards the first slot to hide.
        int count = 0;

        if (buttons != null)
        {
            foreach (ButtonListGAC1111 button in buttons)
            {
                // Stops once every slot is filled, so extra buttons are dropped.
                if (count >= currencyItems.Length) { break; }
                if (button == null) { continue; }
                // Buttons carrying a product_id take no slot.
                if (!string.IsNullOrEmpty(button.product_id)) { continue; }

                if (button.currency == "CRYSTAL_YURYO")
                {
                    currencyItems[count].gameObject.SetActive(true);
                    // The crystal slot shows the user's crystal total from UserData. An item slot
                    // instead shows the item id and quantity carried by the button itself.
                    currencyItems[count].Set(button.currency, 0, UserData.Instance.Nodehead.crystal);
                    ++count;
                }
                else if (button.currency == "ITEM")
                {
                    currencyItems[count].gameObject.SetActive(true);
                    currencyItems[count].Set(button.currency, button.currency_item_id, button.currency_item_num);
                    ++count;
                }
                else
                {
                    continue;
                }
            }
        }

        // Hides every slot left unfilled, which is all of them when buttons is null.
        for (; count < currencyItems.Length; ++count)
        {
            currencyItems[count].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Treats two buttons as the same currency for Distinct. Equal currency strings match, and for
    /// ITEM the currency_item_id must match as well.
    /// </summary>
    private class ButtonListEqualityComparer : IEqualityComparer<ButtonListGAC1111>
    {
        bool IEqualityComparer<ButtonListGAC1111>.Equals(ButtonListGAC1111 x, ButtonListGAC1111 y)
        {
            if (x == null) { return y == null; }
            if (y == null) { return false; }

            if (x.currency == y.currency)
            {
                if (x.currency == "ITEM")
                {
                    return x.currency_item_id == y.currency_item_id;
                }
                return true;
            }
            return false;
        }

        int IEqualityComparer<ButtonListGAC1111>.GetHashCode(ButtonListGAC1111 obj)
        {
            if (obj == null) { return 0; }

            return obj.currency.GetHashCode() ^ obj.currency_item_id.GetHashCode();
        }
    }

    private IEnumerator SetTitleImage(string url)
    {
        yield return CachedWWWLoader.Load(url, (www) => {
			// On a failed download the warning is logged and the current title image is left as it
			// is.
			if(www.error != null)
			{
				Debug.LogWarning(www.error + " : " + url);
				return;
			}

            if (titleImage)
            {
				titleImage.gameObject.SetActive(true);
				
				// The old texture is destroyed before the new one is assigned, so switching gachas
				// does not leave earlier title textures alive.
				if(titleImage.texture)
				{
					var t = titleImage.texture;
					titleImage.texture = null;
					GameObject.Destroy(t);
				}

				titleImage.texture = www.textureNonReadable;
				titleImage.texture.filterMode = FilterMode.Bilinear;
				titleImage.texture.wrapMode = TextureWrapMode.Clamp;
			}
		});
    }

    //現在のインデックスを反映させる
    public void SetCurrentPage(int page)
    {
        // Only updates the indicator; it does not move the scroll view.
        GachaIndicator.SetPosition(page);
    }

    public void SetPageScrollButton(bool visible)
    {
        BtnMainRight.gameObject.SetActive(visible);
        BtnMainLeft.gameObject.SetActive(visible);
    }
    #region -- イベントコールバック --

    private void OnGachaPageLeftButton()
    {
        if (GachaPageLeftButtonClicked != null)
        {
            GachaPageLeftButtonClicked();
        }
    }
    private void OnGachaPageRightButton()
    {
        if (GachaPageRightButtonClicked != null)
        {
            GachaPageRightButtonClicked();
        }
    }

    private void OnProbabillityButton(GachaListGAC1111 gachaData)
    {
        if (ProbabillityButtonClicked != null)
        {
            ProbabillityButtonClicked(gachaData);
        }
    }

    private void OnDescButton(string url)
    {
        descPopup.Show(url);
    }
    #endregion

    private IEnumerator setTitleImageCoroutine;
    public bool GetDescPopupActive()
    {
        return descPopup.gameObject.activeSelf;
    }
}
