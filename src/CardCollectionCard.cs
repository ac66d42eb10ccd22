/*
 * Drives one tile of the card collection. SettingCardView stores the CardStatus and passes it to
 * the CardImageUI on cardImageUI. It shows the lock image when favorite is nonzero and fills the
 * gauge and count text from num and the next-level count. SetRoundAnimation hides the tile's
 * overlay parts and turns the card away, then after a delay spins it one and a half turns, showing
 * parts only while the front faces the viewer. Each pointer callback forwards to an optional
 * UnityEvent with no arguments, so the owner wires all behavior.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CardCollectionCard : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    
    const float AnimationLength = 0.3f;

    /// <summary>
    /// カード0の場所
    /// </summary>
    public GameObject cardImageUiParent;
    /// <summary>
    /// カード0
    /// </summary>
    public GameObject cardImageUI;
    /// <summary>
    ///  カード
    /// ※カードの足りない方キャラは、鍵マークが被さるため、cardImageUI配下になるとわかりにくくなる。
    /// </summary>
    public Image imgLevel;
    /// <summary>
    /// 鍵表示
    /// </summary>
    public Image imgLock;
    /// <summary>
    /// ゲージの減り具合
    /// </summary>
    public Image imgGauge;
    /// <summary>
    /// 25 / 30
    /// </summary>
    public Text txtCount;
    /// <summary>
    /// フラグ表示用
    /// </summary>
    [SerializeField]
    GameObject parts;
    /// <summary>
    /// カード情報
    /// </summary>
    public CardStatus cardStatus;
    /// <summary>
    /// クリックイベント
    /// </summary>
    public UnityEvent eventClick;
    /// <summary>
    /// ドラッグ開始
    /// </summary>
    public UnityEvent eventDown;
    /// <summary>
    /// ドラッグ離す
    /// </summary>
    public UnityEvent eventUp;
    /// <summary>
    /// ドラッグしている間
    /// </summary>
    public UnityEvent eventDrag;


    /// <summary>
    /// カードの表示
    /// </summary>
    /// <param name="someCardStatus">住んであるカードの情報情報</param>
    /// <param name="someNextCount">次レベルに上がるまでの経験値</param>
    /// <param name="isMaxLevel">最大レベルか</param>
    public void SettingCardView(CardStatus someCardStatus, int someNextCount, bool isMaxLevel)
    {
        cardStatus = someCardStatus;      
        
        // GetComponent returns null if cardImageUI has no CardImageUI, so this call needs that
        // component to be present.
        this.cardImageUI.GetComponent<CardImageUI>().SetStatus(this.cardStatus, CARD_IMAGE_TYPE.COLLECTION);

        //設定
        imgLock.gameObject.SetActive(cardStatus.favorite == 0 ? false : true);

        //成長インターバル
        float lvPer = (float)((cardStatus.num) - 1) / (float)Math.Max((someNextCount - 1), 1);
        // lvPer is num - 1 over someNextCount - 1, with the divisor kept at 1 or more so it never
        // divides by zero. For example, num 4 and someNextCount 7 give 3/6 = 0.5. A surplus is
        // capped at a full gauge here, but nothing raises a negative value.
        if (lvPer >= 1f) lvPer = 1f;
        imgGauge.fillAmount = lvPer;
        if (isMaxLevel)
        {
            // At max level no target is shown. The current count is num - 1 with a floor of 0, so
            // num 0 shows 0, not -1.
            txtCount.SetText("{0} / ‐‐", Math.Max((cardStatus.num - 1), 0));
        }
        else
        {
            // Otherwise the text gets num - 1 (floored at 0) and someNextCount - 1. For example,
            // num 4 and someNextCount 7 pass 3 and 6.
            txtCount.SetText("あと {0}/{1}", Math.Max((cardStatus.num - 1), 0), someNextCount - 1);
        }
    }


    /// <summary>
    /// The final state is set in the completion callback, not by the tween, so the card always ends
    /// facing forward at zero rotation with parts shown.
    /// </summary>
    public void SetRoundAnimation(float delay)
    {
        this.transform.localRotation = Quaternion.Euler (0f, -180f, 0f);
        this.parts.SetActive(false);
        GoTweenFlow flow = new GoTweenFlow(new GoTweenCollectionConfig().onComplete(_ =>
        {
            // Unity's overloaded bool check skips the reset when this component was destroyed
            // before the flow finished.
            if (this)
            {
                this.transform.localRotation = Quaternion.Euler(Vector3.zero);
                this.parts.SetActive(true);
            }
        }));

        flow.insert(delay, new GoTween(this, AnimationLength, new GoTweenConfig().onUpdate(_ =>
        {
            // Progress is elapsed time over the 0.3 s length, clamped to 0..1, mapped linearly to
            // -180..360 degrees. At 0.15 s the progress is 0.5, so y is 90.
            float percentage = Mathf.Clamp(_.totalElapsedTime / AnimationLength, 0f, 1f);
            float y = Mathf.Lerp(-180f, 360f, percentage);
            this.transform.localRotation = Quaternion.Euler (0f, y, 0f);
            // Parts show only while the front faces the viewer: between -90 and 90, or past 270 on
            // the last half turn. From 90 to 270 the back faces forward.
            this.parts.SetActive((y > -90f && y < 90f) || (y > 270f));
        }).setEaseType(GoEaseType.QuadOut)));
        flow.autoRemoveOnComplete = true;
        flow.play();
    }

    #region IPointerClickHandler implementation
    /// <summary>
    /// The handlers below invoke their event only if the field is non-null. None passes
    /// PointerEventData, so listeners can't see position or button.
    /// </summary>
    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
        if (eventClick != null)
        {
            eventClick.Invoke();
        }
    }
    #endregion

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
    void IDragHandler.OnDrag(PointerEventData eventData)
    {
        if (eventDrag != null)
        {
            eventDrag.Invoke();
        }
    }
    #endregion
}
