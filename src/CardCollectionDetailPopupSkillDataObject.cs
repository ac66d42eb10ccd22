/*
 * Skill row in a detail popup that holds a name text and a data text. It forwards pointer down, up
 * and drag as argument-less UnityEvents, so a listener hooked up elsewhere can react to presses
 * and drags on the row.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class CardCollectionDetailPopupSkillDataObject : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    /// <summary>
    /// This component only holds the two texts and never writes them itself.
    /// </summary>
    public Text txtSkillName;
    public Text txtSkillData;

    /// <summary>
    /// クリックイベント
    /// </summary>
    public UnityEvent eventDown;
    public UnityEvent eventUp;
    public UnityEvent eventDrag;

    #region IPointerDownHandler implementation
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
    /// <summary>
    /// Drags fire eventDrag on every drag callback, so listeners get a stream of calls with no
    /// delta or position.
    /// </summary>
    void IDragHandler.OnDrag(PointerEventData eventData)
    {
        if (eventDrag != null)
        {
            eventDrag.Invoke();
        }
    }
    #endregion
}
