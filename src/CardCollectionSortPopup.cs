/*
 * Sort and filter popup for the card collection, built on PopupBase. It holds three groups of
 * toggle buttons, each with a check-mark Image. There are five cost filters, six detail keys (Id,
 * Rare, Time, Level, Atk, Def) and an ascending/descending pair. It also has close and decision
 * buttons and a keyword field. Its methods only show or hide the check marks, either a whole group
 * at once or from a List<bool> of the current state, and set the keyword text. This class attaches
 * no button listeners and keeps no selection state of its own.
 */
using UnityEngine.Events;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CardCollectionSortPopup : PopupBase
{
    /// <summary>
    /// ソートに使用するコスト異なるカードの数の絞込み
    /// </summary>
    [SerializeField]
    public Button btnFilter2Below;
    [SerializeField]
    public Button btnFilter3;
    [SerializeField]
    public Button btnFilter4;
    [SerializeField]
    public Button btnFilter5;
    [SerializeField]
    public Button btnFilter6Over;

    /// <summary>
    /// ソートに使用する状態異なるカードの数の絞込み
    /// </summary>
    [SerializeField]
    public Button btnDetailId;
    [SerializeField]
    public Button btnDetailRare;
    [SerializeField]
    public Button btnDetailTime;
    [SerializeField]
    public Button btnDetailLevel;
    [SerializeField]
    public Button btnDetailAtk;
    [SerializeField]
    public Button btnDetailDef;

    /// <summary>
    /// ソートに使用する昇順/降順の絞込み
    /// </summary>
    [SerializeField]
    public Button btnOrderAscend;
    [SerializeField]
    public Button btnOrderDescend;

    /// <summary>
    /// 絞り込みボタン　チェックマーク
    /// </summary>
    [SerializeField]
    public Image imgFilter2Below;
    [SerializeField]
    public Image imgFilter3;
    [SerializeField]
    public Image imgFilter4;
    [SerializeField]
    public Image imgFilter5;
    [SerializeField]
    public Image imgFilter6Over;

    /// <summary>
    /// 状態ボタン　チェックマーク
    /// </summary>
    [SerializeField]
    public Image imgDetailId;
    [SerializeField]
    public Image imgDetailRare;
    [SerializeField]
    public Image imgDetailTime;
    [SerializeField]
    public Image imgDetailLevel;
    [SerializeField]
    public Image imgDetailAtk;
    [SerializeField]
    public Image imgDetailDef;

    /// <summary>
    ///　並び順ボタン　チェックマーク
    /// </summary>
    [SerializeField]
    public Image imgOrderAscend;
    [SerializeField]
    public Image imgOrderDescend;

    /// <summary>
    /// This class exposes the close and decision buttons but adds no listener to either of them.
    /// </summary>
    [SerializeField]
    public Button btnClose;
    [SerializeField]
    public Button btnDecision;
    /// <summary>
    /// This class only writes this field, through SettingKeyword, and never reads back what the
    /// user typed.
    /// </summary>
    [SerializeField]
    public InputField inputFieldForKeyword;

    /// <summary>
    /// すべてのフィルターボタンのオンかオフを設定
    /// </summary>
    /// <param name="someOnOrOff">オンかオフ 引数someOnOrOffがfalseだとき、オフにする</param>
    public void SettingFilterButtonColorAll(bool someOnOrOff)
    {
        // The ternary passes someOnOrOff through unchanged, so every cost filter check mark takes
        // the same state.
        this.imgFilter2Below.gameObject.SetActive(someOnOrOff == true ? true : false);
        this.imgFilter3.gameObject.SetActive(someOnOrOff == true ? true : false);
        this.imgFilter4.gameObject.SetActive(someOnOrOff == true ? true : false);    
        this.imgFilter5.gameObject.SetActive(someOnOrOff == true ? true : false);    
        this.imgFilter6Over.gameObject.SetActive(someOnOrOff == true ? true : false);
    }

    /// <summary>
    /// すべての状態ボタンのオンかオフを設定
    /// </summary>
    /// <param name="someOnOrOff">オンかオフ 引数someOnOrOffがfalseだとき、オフにする</param>
    public void SettingStateButtonColorAll(bool someOnOrOff)
    {
        // All six detail check marks are shown or hidden together, so passing true shows every
        // detail key as selected at once.
        this.imgDetailId.gameObject.SetActive(someOnOrOff == true ? true : false);
        this.imgDetailRare.gameObject.SetActive(someOnOrOff == true ? true : false);
        this.imgDetailTime.gameObject.SetActive(someOnOrOff == true ? true : false);
        this.imgDetailLevel.gameObject.SetActive(someOnOrOff == true ? true : false);
        this.imgDetailAtk.gameObject.SetActive(someOnOrOff == true ? true : false);
        this.imgDetailDef.gameObject.SetActive(someOnOrOff == true ? true : false);
    }

    /// <summary>
    /// すべての並び順ボタンのオンかオフを設定
    /// </summary>
    /// <param name="someOnOrOff">オンかオフ 引数someOnOrOffがfalseだとき、オフにする</param>
    public void SettingOrderButtonColorAll(bool someOnOrOff)
    {
        // Passing true shows both ascending and descending as checked together, because this
        // method does not keep the two exclusive.
        this.imgOrderAscend.gameObject.SetActive(someOnOrOff == true ? true : false);
        this.imgOrderDescend.gameObject.SetActive(someOnOrOff == true ? true : false);
    }

    /// <summary>
    /// 保持しているデータに合わせてフィルターボタンの色を変える
    /// </summary>
    /// <param name="someFilterActiveList">現在のフィルター状態のリスト</param>
    public void SettingFilterButtonColorDataUsed(List<bool> someFilterActiveList)
    {
        // Indexes 0 to 4 map in order to 2Below, 3, 4, 5 and 6Over. The list needs at least five
        // entries or indexing throws ArgumentOutOfRangeException, and any extra entries are
        // ignored.
        imgFilter2Below.gameObject.SetActive(someFilterActiveList[0] == true ? true : false);
        imgFilter3.gameObject.SetActive(someFilterActiveList[1] == true ? true : false);
        imgFilter4.gameObject.SetActive(someFilterActiveList[2] == true ? true : false);
        imgFilter5.gameObject.SetActive(someFilterActiveList[3] == true ? true : false);
        imgFilter6Over.gameObject.SetActive(someFilterActiveList[4] == true ? true : false);
    }

    /// <summary>
    /// 保持しているデータに合わせて状態ボタンの色を変える
    /// </summary>
    /// <param name="someStateActiveList">現在の状態の絞り込み状態のリスト</param>
    public void SettingStateButtonColorDataUsed(List<bool> someStateActiveList)
    {
        // Indexes 0 to 5 map to Id, Rare, Time, Level, Atk and Def. At least six entries are
        // needed. Several can be true at once, since nothing here limits the selection to one.
        imgDetailId.gameObject.SetActive(someStateActiveList[0] == true ? true : false);
        imgDetailRare.gameObject.SetActive(someStateActiveList[1] == true ? true : false);
        imgDetailTime.gameObject.SetActive(someStateActiveList[2] == true ? true : false);
        imgDetailLevel.gameObject.SetActive(someStateActiveList[3] == true ? true : false);
        imgDetailAtk.gameObject.SetActive(someStateActiveList[4] == true ? true : false);
        imgDetailDef.gameObject.SetActive(someStateActiveList[5] == true ? true : false);
    }

    /// <summary>
    /// 保持しているデータに合わせて並び順ボタンの色を変える
    /// </summary>
    /// <param name="someOrderActiveList">現在の並び順のリスト</param>
    public void SettingOrderButtonColorDataUsed(List<bool> someOrderActiveList)
    {
        // Index 0 is ascending and index 1 is descending. The list needs two entries, and both
        // marks can show if both values are true.
        imgOrderAscend.gameObject.SetActive(someOrderActiveList[0] == true ? true : false);
        imgOrderDescend.gameObject.SetActive(someOrderActiveList[1] == true ? true : false);
    }

    /// <summary>
    /// キーワードの設定
    /// </summary>
    /// <param name="someKeyword">入力欄に表示するキーワード</param>
    public void SettingKeyword(string someKeyword)
    {
        // Replaces whatever the input field currently holds with someKeyword.
        this.inputFieldForKeyword.text = someKeyword;
    }
}
