/*
 * Drives the rows of an InfiniteScroll on the same GameObject. OnPostSetupItems subscribes
 * OnUpdateItem to the scroll's update event, then either clamps the scroll and sizes the content
 * to fit maxPage rows, or leaves movement unrestricted for looping. Each row update is forwarded
 * to the caller's UpdateItem with IndexPage added to the row index. IndexPage, maxPage and
 * UpdateItem must be set before setup runs.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System;
using UnityEngine.UI;

[RequireComponent(typeof(InfiniteScroll))]
public class PresentHisInfinitItemController : UIBehaviour, IInfiniteScrollSetup
{
    public Action<int, GameObject> UpdateItem;

    // 今のインデックス
    public int IndexPage { get; set; }
    //ボタン化したデータの数
    public int maxPage { get; set; }

    bool setupOn = false;


    /// <summary>
    /// Read once during setup to choose looping or clamped mode, and again on every row update.
    /// </summary>
    [SerializeField, Header("trueでループ,faleseで制限")]
    bool ScrollLoop;

    /// <summary>
    /// maxPage must already hold the data count here, because the content height is computed from
    /// it only once.
    /// </summary>
    public void OnPostSetupItems()
    {
        InfiniteScroll _infiniteScroll = GetComponent<InfiniteScroll>();
        _infiniteScroll.onUpdateItem.AddListener(OnUpdateItem);

        if (!ScrollLoop)
        {
            _infiniteScroll.pscrollRect.movementType = ScrollRect.MovementType.Clamped;
            RectTransform _rect = GetComponent<RectTransform>();
            Vector2 size = _rect.sizeDelta;
            // Height covers all rows plus one extra row, e.g. itemScale 100 and maxPage 5 give
            // 600.
            size.y = (_infiniteScroll.itemScale * maxPage) + _infiniteScroll.itemScale;
            _rect.sizeDelta = size;
        }
        else
        {
            _infiniteScroll.pscrollRect.movementType = ScrollRect.MovementType.Unrestricted;
        }

        this.setupOn = true;
    }

    public void OnUpdateItem(int itemCount, GameObject item)
    {
        // Updates arriving before setup finishes are dropped, so rows stay unfilled until
        // OnPostSetupItems has run.
        if (!this.setupOn) return;

        if (ScrollLoop)
        {
            // In loop mode every index is passed on, including negative ones or those past the
            // data, so UpdateItem must wrap or reject them itself.
            UpdateItem(IndexPage + itemCount, item);
        }
        else
        {
            // Out-of-range rows are hidden instead of filled; with maxPage 3, rows 0 to 2 show and
            // row 3 is deactivated.
            if (itemCount < 0 || itemCount >= maxPage)
            {
                item.SetActive(false);
            }
            else
            {
                item.SetActive(true);

                // UpdateItem must be assigned, since invoking a null delegate throws.
                UpdateItem(IndexPage + itemCount, item);
                
            }
        }
    }
}
