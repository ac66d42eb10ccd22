/*
 * Drives a card sort and filter dialog whose choices live in the shared SortManager.sortDetail
 * object. Init wires every button, then paints each group's selection markers from sortDetail's
 * stored lists and copies its keyword into the input field. Each cost, rarity, sort-key or order
 * button sends its choice to sortDetail, and that group is repainted only when the setter reports
 * a change. Decision stores the keyword, sorts the cards given to Init, raises the sort flag and
 * then fires the close button. The close handler calls sortDetail.DataUpdate(true) and the
 * caller's close callback, which can then read the result and the flag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class SortModal : MonoBehaviour
{
    [SerializeField, Header("レアフィルター")]
    private Button btnFilterRareAll;
    [SerializeField]
    private Image imgFilterRareAll;
    [SerializeField]
    private Button btnFilterRareN;
    [SerializeField]
    private Image imgFilterRareN;
    [SerializeField]
    private Button btnFilterRareR;
    [SerializeField]
    private Image imgFilterRareR;
    [SerializeField]
    private Button btnFilterRareSR;
    [SerializeField]
    private Image imgFilterRareSR;
    [SerializeField]
    private Button btnFilterRareUR;
    [SerializeField]
    private Image imgFilterRareUR;

    [SerializeField, Header("コストフィルター")]
    private Button btnFilterAll; 
    [SerializeField]
    private Image imgFilterAll;
    [SerializeField]
    private Button btnFilter2Below;
    [SerializeField]
    private Image imgFilter2Below;
    [SerializeField]
    private Button btnFilter3;
    [SerializeField]
    private Image imgFilter3;
    [SerializeField]
    private Button btnFilter4;
    [SerializeField]
    private Image imgFilter4;
    [SerializeField]
    private Button btnFilter5;
    [SerializeField]
    private Image imgFilter5;
    [SerializeField]
    private Button btnFilter6Over;
    [SerializeField]
    private Image imgFilter6Over;

    [SerializeField, Header("並び順")]
    private Button btnStateRare;
    [SerializeField]
    private Image imgStateRare;
    [SerializeField]
    private Button btnStateTime;
    [SerializeField]
    private Image imgStateTime;
    [SerializeField]
    private Button btnStateLevel;
    [SerializeField]
    private Image imgStateLevel;
    [SerializeField]
    private Button btnStateAtk;
    [SerializeField]
    private Image imgStateAtk;
    [SerializeField]
    private Button btnStateHp;
    [SerializeField]
    private Image imgStateHp;
    [SerializeField]
    private Button btnStateCost;
    [SerializeField]
    private Image imgStateCost;

    [SerializeField, Header("キーワード検索")]
    private InputField inputFieldForKeyword;

    [SerializeField, Header("表示順")]
    private Button btnOrderAscend;
    [SerializeField] 
    private Image imgOrderAscend;
    [SerializeField]
    private Button btnOrderDescend;
    [SerializeField]
    private Image imgOrderDescend;

    [SerializeField, Header("その他")]
    private Button btnClose;
    [SerializeField]
    private Button btnReset;
    [SerializeField]
    private Button btnDecision;


    /// <summary>
    /// Set only by the decision button, and set before close is fired, so the close callback can
    /// tell a confirmed sort from a plain close.
    /// </summary>
    private bool flagSortRun = false;

    /// <summary>
    /// Starts empty and is replaced only by a decision, so after a plain close the getter returns
    /// this empty list.
    /// </summary>
    private List<CardStatus> sortAfterCardDataList = new List<CardStatus>();


    /// <summary>
    /// Listeners are added, not replaced, so each further call makes every button run its handler
    /// one more time per click.
    /// </summary>
    public void Init(List<CardStatus> someRequestCardData, Action someCloseEvent)
    {
        btnDecision.onClick.AddListener(() =>
        {
            // The keyword reaches sortDetail only here; typing in the field alone changes nothing
            // until a decision.
            SortManager.sortDetail.SetKeyword(inputFieldForKeyword.text);
            // someRequestCardData is captured when Init runs, so every decision sorts that same
            // input list.
            sortAfterCardDataList = SortManager.Sort(someRequestCardData);

            flagSortRun = true;

            // Firing the close button's event reuses its handler, so confirming also runs
            // DataUpdate(true) and the caller's close callback, with the flag already true.
            btnClose.onClick.Invoke();
        });

        btnClose.onClick.AddListener(() =>
        {
            // Runs on every close, whether or not a decision was made.
            SortManager.sortDetail.DataUpdate(true);

            someCloseEvent.Invoke();
        });


        ButtonEventSetting();


        // Markers are painted from sortDetail's stored state, so reopening the modal shows the
        // choices made earlier.
        ColorSettingFilterButton(SortManager.sortDetail.GetFilter());
        ColorSettingFilterRareButton(SortManager.sortDetail.GetFilterRare());
        ColorSettingStateButton(SortManager.sortDetail.GetState());
        ColorSettingOrderButton(SortManager.sortDetail.GetOrder());
        inputFieldForKeyword.text = SortManager.sortDetail.GetKeyword();


    }

    private void ButtonEventSetting()
    {
        // Reset clears the keyword field as well, unlike the per-group buttons.
        btnReset.onClick.AddListener(() =>
        {
            Reset();
        });

        // The N, R, SR and UR buttons map to FilterRare2 through FilterRare5, and the all button
        // maps to AllRare.
        btnFilterRareAll.onClick.AddListener(() =>
        {
            SetRareFilter(SortManager.FilterRare.AllRare);
        });

        btnFilterRareN.onClick.AddListener(() =>
        {
            SetRareFilter(SortManager.FilterRare.FilterRare2);
        });

        btnFilterRareR.onClick.AddListener(() =>
        {
            SetRareFilter(SortManager.FilterRare.FilterRare3);

        });

        btnFilterRareSR.onClick.AddListener(() =>
        {
            SetRareFilter(SortManager.FilterRare.FilterRare4);

        });

        btnFilterRareUR.onClick.AddListener(() =>
        {
            SetRareFilter(SortManager.FilterRare.FilterRare5);

        });


        btnFilterAll.onClick.AddListener(() =>
        {
            SetFilter(SortManager.Filter.All);
        });

        btnFilter2Below.onClick.AddListener(() =>
        {
            SetFilter(SortManager.Filter.Filter2Below);

        });

        btnFilter3.onClick.AddListener(() =>
        {
            SetFilter(SortManager.Filter.Filter3);

        });

        btnFilter4.onClick.AddListener(() =>
        {
            SetFilter(SortManager.Filter.Filter4);

        });

        btnFilter5.onClick.AddListener(() =>
        {
            SetFilter(SortManager.Filter.Filter5);

        });

        btnFilter6Over.onClick.AddListener(() =>
        {
            SetFilter(SortManager.Filter.Filter6Over);

        });


        btnStateRare.onClick.AddListener(() =>
        {
            SetState(SortManager.State.Rare);
        });

        btnStateTime.onClick.AddListener(() =>
        {
            SetState(SortManager.State.Time);

        });

        btnStateLevel.onClick.AddListener(() =>
        {
            SetState(SortManager.State.Level);

        });

        btnStateAtk.onClick.AddListener(() =>
        {
            SetState(SortManager.State.Atk);

        });

        btnStateHp.onClick.AddListener(() =>
        {
            // The HP button selects State.Def.
            SetState(SortManager.State.Def);

        });

        btnStateCost.onClick.AddListener(() =>
        {
            SetState(SortManager.State.Cost);
        });


        btnOrderAscend.onClick.AddListener(() =>
        {
            SetOrder(SortManager.Order.Ascend);
        });

        btnOrderDescend.onClick.AddListener(() =>
        {
            SetOrder(SortManager.Order.Descend);
        });
    }



    /// <summary>
    /// Shows or hides every cost marker and every rarity marker together with the same value.
    /// </summary>
    private void ColorSettingFilterButton(bool someOnOrOff)
    {
        imgFilterAll.gameObject.SetActive(someOnOrOff ? true : false);
        imgFilter2Below.gameObject.SetActive(someOnOrOff ? true : false);
        imgFilter3.gameObject.SetActive(someOnOrOff ? true : false);
        imgFilter4.gameObject.SetActive(someOnOrOff ? true : false);
        imgFilter5.gameObject.SetActive(someOnOrOff ? true : false);
        imgFilter6Over.gameObject.SetActive(someOnOrOff ? true : false);
        imgFilterRareAll.gameObject.SetActive(someOnOrOff ? true : false);
        imgFilterRareN.gameObject.SetActive(someOnOrOff ? true : false);
        imgFilterRareR.gameObject.SetActive(someOnOrOff ? true : false);
        imgFilterRareSR.gameObject.SetActive(someOnOrOff ? true : false);
        imgFilterRareUR.gameObject.SetActive(someOnOrOff ? true : false);
       
    }
    /// <summary>
    /// Indexes by each enum's int value, so the list needs an entry at every index used here, up to
    /// Filter6Over. A true entry shows that button's marker, and a false entry hides it.
    /// </summary>
    private void ColorSettingFilterButton(List<bool> someActiveList)
    {
        imgFilterAll.gameObject.SetActive(someActiveList[(int)SortManager.Filter.All] ? true : false);
        imgFilter2Below.gameObject.SetActive(someActiveList[(int)SortManager.Filter.Filter2Below] ? true : false);
        imgFilter3.gameObject.SetActive(someActiveList[(int)SortManager.Filter.Filter3] ? true : false);
        imgFilter4.gameObject.SetActive(someActiveList[(int)SortManager.Filter.Filter4] ? true : false);
        imgFilter5.gameObject.SetActive(someActiveList[(int)SortManager.Filter.Filter5] ? true : false);
        imgFilter6Over.gameObject.SetActive(someActiveList[(int)SortManager.Filter.Filter6Over] ? true : false);
    }

    /// <summary>
    /// Same pattern for the rarity group; the list must reach the index of FilterRare5.
    /// </summary>
    private void ColorSettingFilterRareButton(List<bool> someActiveList)
    {
        imgFilterRareAll.gameObject.SetActive(someActiveList[(int)SortManager.FilterRare.AllRare] ? true : false);
        imgFilterRareN.gameObject.SetActive(someActiveList[(int)SortManager.FilterRare.FilterRare2] ? true : false);
        imgFilterRareR.gameObject.SetActive(someActiveList[(int)SortManager.FilterRare.FilterRare3] ? true : false);
        imgFilterRareSR.gameObject.SetActive(someActiveList[(int)SortManager.FilterRare.FilterRare4] ? true : false);
        imgFilterRareUR.gameObject.SetActive(someActiveList[(int)SortManager.FilterRare.FilterRare5] ? true : false);
    }

    /// <summary>
    /// Shows or hides all six sort-key markers together.
    /// </summary>
    private void ColorSettingStateButton(bool someOnOrOff)
    {
        imgStateRare.gameObject.SetActive(someOnOrOff ? true : false);
        imgStateTime.gameObject.SetActive(someOnOrOff ? true : false);
        imgStateLevel.gameObject.SetActive(someOnOrOff ? true : false);
        imgStateAtk.gameObject.SetActive(someOnOrOff ? true : false);
        imgStateHp.gameObject.SetActive(someOnOrOff ? true : false);
        imgStateCost.gameObject.SetActive(someOnOrOff ? true : false);
    }

    /// <summary>
    /// The State.Def entry drives the HP marker. The list must cover every State index read here.
    /// </summary>
    private void ColorSettingStateButton(List<bool> someActiveList)
    {
        imgStateRare.gameObject.SetActive(someActiveList[(int)SortManager.State.Rare] ? true : false);
        imgStateTime.gameObject.SetActive(someActiveList[(int)SortManager.State.Time] ? true : false);
        imgStateLevel.gameObject.SetActive(someActiveList[(int)SortManager.State.Level] ? true : false);
        imgStateAtk.gameObject.SetActive(someActiveList[(int)SortManager.State.Atk] ? true : false);
        imgStateHp.gameObject.SetActive(someActiveList[(int)SortManager.State.Def] ? true : false);
        imgStateCost.gameObject.SetActive(someActiveList[(int)SortManager.State.Cost] ? true : false);
    }

    /// <summary>
    /// Shows or hides both order markers together.
    /// </summary>
    private void ColorSettingOrderButton(bool someOnOrOff)
    {
        imgOrderAscend.gameObject.SetActive(someOnOrOff ? true : false);
        imgOrderDescend.gameObject.SetActive(someOnOrOff ? true : false);
    }

    /// <summary>
    /// Each marker follows its own entry, so both can show at once if sortDetail reports both true.
    /// </summary>
    private void ColorSettingOrderButton(List<bool> someActiveList)
    {
        imgOrderAscend.gameObject.SetActive(someActiveList[(int)SortManager.Order.Ascend] ? true : false);
        imgOrderDescend.gameObject.SetActive(someActiveList[(int)SortManager.Order.Descend] ? true : false);
    }




    /// <summary>
    /// When sortDetail returns false, the markers stay as they are. When it returns true, the whole
    /// cost group is repainted from sortDetail, so the markers follow its selection rules and not
    /// just the button that was pressed.
    /// </summary>
    private void SetFilter(SortManager.Filter someFilter)
    {
        if (SortManager.sortDetail.SetFilter(someFilter) == true)
        {
            ColorSettingFilterButton(SortManager.sortDetail.GetFilter());
        }
    }

    /// <summary>
    /// Same pattern, change check then repaint, applied to the rarity group.
    /// </summary>
    private void SetRareFilter(SortManager.FilterRare someFilterRare)
    {
        if (SortManager.sortDetail.SetFilterRare(someFilterRare) == true)
        {
            ColorSettingFilterRareButton(SortManager.sortDetail.GetFilterRare());
        }
    }

    /// <summary>
    /// Same pattern, change check then repaint, applied to the sort-key group.
    /// </summary>
    private void SetState(SortManager.State someState)
    {
        if(SortManager.sortDetail.SetState(someState) == true)
        {
            ColorSettingStateButton(SortManager.sortDetail.GetState());
        }
    }

    /// <summary>
    /// Same pattern, change check then repaint, applied to the order group.
    /// </summary>
    private void SetOrder(SortManager.Order someOrder)
    {
        if(SortManager.sortDetail.SetOrder(someOrder) == true)
        {
            ColorSettingOrderButton(SortManager.sortDetail.GetOrder());
        }
    }

    /// <summary>
    /// Resets sortDetail and then repaints all four groups from it. The keyword field is cleared
    /// here, so the next decision sends an empty keyword.
    /// </summary>
    private void Reset()
    {
        SortManager.sortDetail.Reset();

        ColorSettingFilterButton(SortManager.sortDetail.GetFilter());
        ColorSettingFilterRareButton(SortManager.sortDetail.GetFilterRare());
        ColorSettingStateButton(SortManager.sortDetail.GetState());
        ColorSettingOrderButton(SortManager.sortDetail.GetOrder());

        inputFieldForKeyword.text = string.Empty;
    }





    /// <summary>
    /// Returns the list produced by SortManager.Sort on the last decision, or the initial empty
    /// list if no decision has run.
    /// </summary>
    public List<CardStatus> GetSortAfterCardDataList()
    {
        return sortAfterCardDataList;
    }

    /// <summary>
    /// True once a decision has run; nothing on this instance sets it back to false.
    /// </summary>
    public bool GetSortRunFlag()
    {
        return flagSortRun;
    }
}
