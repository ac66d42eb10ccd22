/*
 * Container for the collection grid. It keeps a list of child objects and a card parent reference.
 * It forwards pointer down, up and drag to optional UnityEvents without the PointerEventData.
 * Unlike CardCollectionCard it has no click handler.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class CardCollectionCardParent : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    /// <summary>
    /// 表示子供リスト
    /// </summary>
    public List<GameObject> childList = new List<GameObject>();

    public GameObject objCardParent;

    /// <summary>
    /// クリックイベント
    /// </summary>
    public UnityEvent eventDown;
    public UnityEvent eventUp;
    public UnityEvent eventDrag;


    #region IPointerDownHandler implementation
    /// <summary>
    /// Down, up and drag each fire only their own event, and only when that event field is
    /// non-null. An assigned event with no listeners does nothing.
    /// </summary>
    void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
    {
        if (eventDown != null)
        {
            eventDown.Invoke();
        }
    }
    #endregion

    #region IPointerUpHandler implementation
    void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
    {
        if (eventUp != null)
        {
            eventUp.Invoke();
        }
    }
    #endregion

    #region IDragHandler implementation
    void IDragHandler.OnDrag(PointerEventData eventData)
    {
        if (eventDrag != null)
        {
            eventDrag.Invoke();
        }
    }
    #endregion

}
