/*
 * Lays out clones of a template child as pages of ten cells, two rows of five, and turns pointer
 * input into taps, holds, object drags or horizontal page scrolls reported to an
 * IDragObjectHandler. Pointer positions are converted into the parent's local space, and hit tests
 * add this object's offset to each cell. In scroll mode thirty cells span the previous, current
 * and next page; on a page change, cells leaving that window are re-keyed by thirty and moved. The
 * drag callbacks share the isDragging, isObjectDrag and isScrollMove flags.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using System;

/// <summary>
/// ドラッグエリア
/// </summary>
public class DragArea : MonoBehaviour,IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{

    /// <summary>
    /// オブジェクトの辞書
    /// </summary>
    public Dictionary<int,GameObject> dragObjectDic{ get; private set; }

    /// <summary>
    /// Called without null checks, so it must be assigned before the first pointer event or page
    /// change.
    /// </summary>
    public IDragObjectHandler iDragObjectHandler { get; set; }

    // スクロールかどうか
    private bool isScroll;

    //現在ページ
    private int _page;

    // 現在ページ
    public int Page
    {
        get
        {
            return _page;
        }

        set
        {

            if (_page == value)
            {
                return;
            }

            // Pages outside 1.._pageMax are ignored; a value
            // equal to the current page leaves the objects untouched.
            if (1 <= value && value <= _pageMax)
            {
                int oldPage = _page;

                _page = value;
                scrollObjectCheck(_page, oldPage);
            }

        }
    }

    // 最大ページ
    private int _pageMax;

    /// <summary>
    /// Defaults to 0 and is stored unchecked; until it is at least 2, the Page setter rejects every
    /// change and ScrollMove never flips a page.
    /// </summary>
    public int PageMax
    {
        get
        {
            return _pageMax;
        }

        set
        {
            _pageMax = value;
        }
    }

    // この時間押し続けるとHold
    private const float HOLD_TIME = 0.2f;

    // この距離内であればタップ
    private const float TAP_DISTANCE = 10.0f;

    // この距離以上動けば移動開始
    private const float MOVE_DISTANCE = 20.0f;

    // この距離以上動けばページスクロール
    private const float SCROLL_DISTANCE = 200.0f;

    // スクロールしてるオブジェクトかどうか？
    private bool isScrollMove;

    // Drag中か
    private bool isDragging;

    // オブジェクトをドラッグ中か
    private bool isObjectDrag;

    // PointerDownしたか
    private bool isPointerDown;

    // Holdしたか
    private bool isHold;

    // 押していた時間
    private float holdTime;

    // 基本の表示場所
    private Vector3 originalObjectlocalPosition;

    // RootのRect
    private RectTransform rootRectTransform;

    // ドラッグ対象のRect
    private RectTransform scrollTransform;

    //押された位置.
    private Vector2 DownPointerScreenPosition;

    //Dragを始めた位置.
    private Vector2 DragStartScreenPosition;

    //現在のDragの位置.
	private Vector2 DragScreenPosition;

    // DragしてるObject
    private GameObject draggingObject;

    // Hold判定してるObject
    private GameObject holdObject;

	/// <summary>
    /// 親のRectTransformを取得する.
    /// </summary>
    void Start()
    {
        // All pointer positions are converted into this parent's local space.
        rootRectTransform = (RectTransform)transform.parent;

    }



    /// <summary>
    /// On focus loss mid-drag, an object drag is ended at its start position and a scroll is
    /// snapped back to rest before the drag state is cleared.
    /// </summary>
    void OnApplicationFocus(bool hasFocus)
    {
        bool isFocusOut = !hasFocus;
        if(isDragging && isFocusOut)
        {
            if(isObjectDrag)
            {
                iDragObjectHandler.DragEnd(draggingObject,DragStartScreenPosition);
            }
            else if(isScrollMove)
            {
                ScrollMove(Vector2.zero, true);
            }

            DragEnd();
        }
    }

    /// <summary>
    /// Pointerが押されてるならHoldカウントさせる
    /// </summary>
    void Update()
    {
        if(isPointerDown)
        {
            // holdTime grows only while the pointer is down and resets on the next press, not on
            // release; ScrollMove also reads it.
            holdTime += Time.deltaTime;
            if(holdTime >= HOLD_TIME && !isHold)
            {
                // isHold latches so BeginHoldObject fires once per press, 0.2 seconds in, and only
                // if a cell was under the press point.
                isHold = true;
                if(holdObject != null)
                {
                    iDragObjectHandler.BeginHoldObject(holdObject);
                }
            }

        }
    }


    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize(bool isScroll)
    {
        // Must run before pointer events or paging, since dragObjectDic and scrollTransform are
        // null until then.
        this.isScroll = isScroll;

        // Set before cloning because getObjectPosition subtracts (_page - 1) content widths.
        _page = 1;
        dragObjectDic = new Dictionary<int, GameObject>();

        scrollTransform = GetComponent<RectTransform>();
        // Child 0 is the template; its local position sets the first column and the upper row for
        // every clone.
        var originalObjectRect = (RectTransform)transform.GetChild(0);

        // オリジナル
        originalObjectlocalPosition = originalObjectRect.localPosition;

        // スクロールする場合は前後1ページ分も生成する
        int startNum = 0;
        int endNum = 10;
        // Scroll mode keeps keys -10..19, one page either side of page 1; otherwise only keys 0..9
        // exist.
        if(isScroll)
        {
            startNum = -10;
            endNum = 20;
        }

        // 表示されるオブジェクト
        for(int i = startNum; i < endNum; i ++)
        {
            // 0番目は既にある
            if(i == 0)
            {
                dragObjectDic.Add(i, originalObjectRect.gameObject);
            }
            else
            {
                // それ以外はクローンする
                GameObject cloneObject = Instantiate(originalObjectRect.gameObject);
                cloneObject.transform.SetParent(scrollTransform, false);
                cloneObject.transform.localPosition = getObjectPosition(i);

                dragObjectDic.Add(i, cloneObject);
            }
        }
    }

    /// <summary>
    /// Dragオブジェクトの場所を取得
    /// </summary>
    /// <returns>The object position.</returns>
    Vector2 getObjectPosition(int num)
    {
        // Maps a key to a cell position: the key's place within its block of ten gives the column
        // (0..4) and row (0..1), each block of ten shifts x by one content width, and the current
        // page is subtracted so it sits at the origin; tmp must stay non-negative, so keys start
        // at -10.
        Vector3 originalPosition = originalObjectlocalPosition;
        float width = scrollTransform.sizeDelta.x;
        int tmp = num + 10;

        // 縦列
        int cloNum = tmp % 10 % 5;

        // 横列
        int rowNum = (tmp / 5) % 2;

        var newPosition = Vector2.zero;
        // x = ox * (1 - col / 2), so column 0 is at the template's x, column 2 at 0 and column 4
        // mirrored at -ox.
        newPosition.x = originalPosition.x + (-originalPosition.x * cloNum * 0.5f);
        // Keys ending in 5..9 form the second row, mirrored to -oy.
        newPosition.y = rowNum == 0 ? originalPosition.y : -originalPosition.y;

        while (num < 0)
        {
            newPosition.x -= width;
            num += 10;
        }

        // Example: key 13 on page 1 gives tmp 23, column 3, row 0, so x = -0.5 ox, then this loop
        // adds one width for the next page.
        while (num >= 10)
        {
            newPosition.x += width;
            num -= 10;
        }

        // Keeps the current page at the origin; e.g. on page 3, key 20 gets +2 widths from the
        // loop and -2 widths here.
        newPosition.x -= (_page - 1) * width;

        return newPosition;
    }

    /// <summary>
    /// Re-keys the cells consecutively from (newPage - 2) * 10 in enumeration order, so thirty
    /// cells cover pages newPage-1..newPage+1; e.g. newPage 5 gives keys 30..59.
    /// </summary>
    public void ResetPage(int newPage)
    {

        _page = newPage;

        // keyとGameObjectを保存しておく
        var tmpDictionary = new Dictionary<int, GameObject>();
        int tmpKey = (newPage - 1) * 10 - 10;
        foreach(var key in dragObjectDic.Keys)
        {
            tmpDictionary[tmpKey]  = dragObjectDic[key];
            tmpKey ++;
        }

        dragObjectDic.Clear();
        foreach(var key in tmpDictionary.Keys)
        {
            dragObjectDic[key]  = tmpDictionary[key];
        }

        // ポジションと対応するコンポーネントを正しいのにしておく
        foreach(var key in dragObjectDic.Keys)
        {
            // Every key changed, so every cell is repositioned and the whole dictionary goes to
            // the handler.
            dragObjectDic[key].transform.localPosition = getObjectPosition(key);
        }

        // 全てのターゲットを更新するため
        iDragObjectHandler.ScrollUpdateObjectDic(dragObjectDic);
    }

    /// <summary>
    /// スクロール中のオブジェクトをposごとに管理しておく
    /// </summary>
    void scrollObjectCheck(int newPage, int oldPage)
    {
        Debug.Log("page:" + newPage + " old:" + oldPage);

        // A jump of three or more pages rebuilds all keys around the new page, after which no key
        // lies outside the window and the rotation below moves nothing.
        if(Mathf.Abs(oldPage-newPage) >= 3)
        {
            ResetPage(newPage);
        }

        // 回転するオブジェクト
        var rotationDictionary = new Dictionary<int, GameObject>();
        var updateObjectDictionary = new Dictionary<int, GameObject>();

        foreach(var key in dragObjectDic.Keys)
        {
            var obj = dragObjectDic[key];
            // The window is [(newPage-2)*10, (newPage+1)*10), the previous, current and next page;
            // e.g. moving from page 1 to 2 gives [0, 30), so keys -10..-1 are picked.
            if ((key < (newPage - 2) * 10) || ((newPage + 1) * 10 <= key))
            {
                rotationDictionary.Add(key, obj);
            }
        }


        foreach(var key in rotationDictionary.Keys)
        {
            dragObjectDic.Remove(key);
        }

        // ポジションとオブジェクトを辞書の正しい位置に入れ直す
        foreach(var key in rotationDictionary.Keys)
        {
            var obj = rotationDictionary[key];
            // Shifting by 30, one full window, carries a cell from the page left behind to the
            // page just ahead: keys -10..-1 become 20..29 going forward, and back again on
            // returning to page 1.
            int newKey = key + (((oldPage < newPage) ? 30 : -30));

            dragObjectDic[newKey] = obj;
            updateObjectDictionary[newKey] = obj;

        }

        // ポジションと対応するコンポーネントを正しいのにしておく
        foreach(var key in dragObjectDic.Keys)
        {
            // All cells are repositioned, not only moved ones, because getObjectPosition depends
            // on _page, which has just changed.
            dragObjectDic[key].transform.localPosition = getObjectPosition(key);
        }

        // 追加したターゲットだけ更新
        iDragObjectHandler.ScrollUpdateObjectDic(updateObjectDictionary);
    }

    /// <summary>
    /// エリア内か確認
    /// </summary>
    public bool isAreaContainsPoint(Vector2 point)
    {
        // Treats localPosition as the centre of the area and ignores scale, with inclusive edges;
        // the point must be in the parent's local space.
        Vector2 position = scrollTransform.localPosition;
        Vector2 size = scrollTransform.sizeDelta;
        if (position.x - size.x / 2 <= point.x && point.x <= position.x + size.x / 2
            && position.y - size.y / 2 <= point.y && point.y <= position.y + size.y / 2)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 座標からDictionaryにあるGameObjectに一致するものを取得
    /// </summary>
    /// <param name="point">Point.</param>
    public GameObject GetGameObjectFromPoint(Vector2 point)
    {
        // Returns the first cell, in enumeration order, whose scaled rectangle contains the point,
        // or null when none does.
        foreach (var obj in dragObjectDic.Values)
        {
            if(RectContainsPoint((RectTransform)obj.transform, point))
            {
                return obj;
            }
        }

        return null;
    }

    /// <summary>
	/// Screen内のポジションを取得
	/// </summary>
	/// <returns>The screen position drag object.</returns>
	/// <param name="obj">Object.</param>
	public Vector2 GetScreenPositionDragObject(GameObject obj)
	{
		var pos = (Vector2)(obj.transform.localPosition + scrollTransform.localPosition);
        return pos;
	}

    /// <summary>
    /// その座標はRectの範囲内か？
    /// </summary>
    /// <returns><c>true</c>, if contains point was Rected, <c>false</c> otherwise.</returns>
    /// <param name="rect">Rect.</param>
    /// <param name="point">Point.</param>
    bool RectContainsPoint(RectTransform rect, Vector2 point)
    {

        // The cell's centre in parent space is its local position plus the content offset; e.g. a
        // cell at x 100 with the content at x -50 is tested around x 50, and size is multiplied by
        // scale.
        Vector2 position = rect.localPosition + scrollTransform.localPosition;
        Vector2 size = rect.sizeDelta;
        size.x *= rect.localScale.x;
        size.y *= rect.localScale.y;

        if (position.x - size.x / 2 <= point.x && point.x <= position.x + size.x / 2
            && position.y - size.y / 2 <= point.y && point.y <= position.y + size.y / 2)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// DragやScroll等終了時の処理
    /// </summary>
    void DragEnd()
    {
        draggingObject = null;

        isDragging = false;
        isObjectDrag = false;

    }

    /// <summary>
    /// DragかScrollを開始させる
    /// </summary>
    void StartDragOrScroll(Vector2 movePoint)
    {
        // Runs until the gesture is classified. In scroll mode a horizontal move over 20 that
        // exceeds the vertical one scrolls, even on a held cell, e.g. offset (30, 10); otherwise a
        // cell under the drag start is dragged once it moves over 20 vertically or was held, e.g.
        // (15, 25). Anything else, such as (25, 5) without a hold outside scroll mode, sets
        // nothing.
        float movePointAbsX = Mathf.Abs(movePoint.x);
        float movePointAbsY = Mathf.Abs(movePoint.y);

        // Scroll判定
        if(isScroll && MOVE_DISTANCE < movePointAbsX && movePointAbsY < movePointAbsX)
        {
            // スクロールを開始させる
            isScrollMove = true;
            return;
        }

        // Drag判定
        if(draggingObject != null && (MOVE_DISTANCE < movePointAbsY || isHold))
        {
            // A vetoed cell leaves isObjectDrag false, so the check repeats on every later drag
            // event.
            if(iDragObjectHandler.DragEnabled(draggingObject))
            {
                isObjectDrag = true;
                iDragObjectHandler.DragStart(draggingObject, DragStartScreenPosition);
            }
                
        }
        else if(isHold)
        {
            // Reached only when no cell is under the drag start; a held press that then moves over
            // 20 in either axis cancels the drag.
            if(MOVE_DISTANCE < movePointAbsX || MOVE_DISTANCE < movePointAbsY)
            {
                DragEnd();
            }
        }
    }

    /// <summary>
    /// スクロール
    /// </summary>
    void ScrollMove(Vector2 movePoint, bool isEndDrag)
    {
        // 最大値とそれより前は抵抗を加える
        if(_page >= _pageMax && movePoint.x < 0)
        {
            // Past the last or first page the movement is damped to a quarter; e.g. dragging -100
            // on the last page moves the content only -25.
            movePoint.x = movePoint.x * 0.25f;
        }

        if (_page <= 1 && 0 < movePoint.x)
        {
            movePoint.x = movePoint.x * 0.25f;
        }
            

        // 移動させる
        scrollTransform.localPosition = new Vector2(movePoint.x, scrollTransform.localPosition.y);

    
        // 動いてる距離
        float tmpLengthX = SCROLL_DISTANCE;
        // The flip distance is 200 after 0.2 seconds of press, less for a quicker flick: holdTime
        // 0.05 gives 200 * 0.05 / 0.2 = 50, so dragging 60 to the left already turns the page.
        if (holdTime < HOLD_TIME)
        {
            // その時間以内ならその距離
            tmpLengthX = tmpLengthX * holdTime / HOLD_TIME;
        }

        // scroll移動がある
        if (tmpLengthX < -movePoint.x && _page < _pageMax)
        {
            // DragEnd stops further OnDrag handling while the content slides one width left; on
            // completion it snaps back to x 0 and Page++ re-keys the cells, so the next page
            // appears where the content had slid to.
            DragEnd();
            Vector3 toVector3 = new Vector3 (-scrollTransform.sizeDelta.x, scrollTransform.localPosition.y);

           var tweenAction = new GoTween (scrollTransform, HOLD_TIME, new GoTweenConfig()
                .localPosition (toVector3,false));

            tweenAction.setOnCompleteHandler (action => {
                isScrollMove = false;

                scrollTransform.localPosition = new Vector3(0.0f,scrollTransform.localPosition.y);
                Page++;
            });

            Go.addTween (tweenAction);
        } else if (tmpLengthX < movePoint.x && _page > 1)
        {
            DragEnd();
            Vector3 toVector3 = new Vector3 (scrollTransform.sizeDelta.x, scrollTransform.localPosition.y);

            var tweenAction = new GoTween (scrollTransform, HOLD_TIME, new GoTweenConfig()
                .localPosition (toVector3,false));

            tweenAction.setOnCompleteHandler (action => {
                isScrollMove = false;
                scrollTransform.localPosition = new Vector3(0.0f,scrollTransform.localPosition.y);
                Page--;
            });

            Go.addTween (tweenAction);
        }

        if(isEndDrag)
        {
            // On release the content always eases back to x 0, undoing a drag that did not reach
            // the flip distance.
            Vector3 toVector3 = new Vector3 (0.0f, scrollTransform.localPosition.y);

            var tweenAction = new GoTween (scrollTransform, HOLD_TIME, new GoTweenConfig()
                .localPosition (toVector3,false).setEaseType(GoEaseType.QuadOut));

            tweenAction.setOnCompleteHandler (action => {
                isScrollMove = false;
            });

            Go.addTween (tweenAction);
        }

    }

    /// <summary>
    /// LeftScroll
    /// </summary>
    public void LeftScroll()
    {
        // Ignored while a scroll is under way. Slides one width left, then advances the page; on
        // the last page the Page setter ignores the increment, so the content just returns to x 0.
        if (isScrollMove)
        {
            return;
        }

        isScrollMove = true;

        DragEnd ();

        Vector3 toVector3 = new Vector3 (-scrollTransform.sizeDelta.x, scrollTransform.localPosition.y);

        var tweenAction = new GoTween (scrollTransform, HOLD_TIME, new GoTweenConfig()
            .localPosition (toVector3,false));

        tweenAction.setOnCompleteHandler (action => {
            isScrollMove = false;

            scrollTransform.localPosition = new Vector3(0.0f,scrollTransform.localPosition.y);
            Page++;
        });

        Go.addTween (tweenAction);

    }

    /// <summary>
    /// RightScroll
    /// </summary>
    public void RightScroll()
    {
        if (isScrollMove)
        {
            return;
        }

        isScrollMove = true;

        DragEnd ();

        Vector3 toVector3 = new Vector3 (scrollTransform.sizeDelta.x, scrollTransform.localPosition.y);

        var tweenAction = new GoTween (scrollTransform, HOLD_TIME, new GoTweenConfig()
            .localPosition (toVector3,false));

        tweenAction.setOnCompleteHandler (action => {
            isScrollMove = false;

            scrollTransform.localPosition = new Vector3(0.0f,scrollTransform.localPosition.y);
            Page--;
        });

        Go.addTween (tweenAction);
    }

    /// <summary>
    /// Clickした際に呼ばれる
    /// </summary>
    /// <param name="data">Data.</param>
    public void OnPointerClick(PointerEventData data)
    {
        if(data.clickCount == 1 && !isHold && !isScrollMove)
        {
            Vector2 clickPointerPosition;

            RectTransformUtility.ScreenPointToLocalPointInRectangle(rootRectTransform, data.position, data.pressEventCamera, out clickPointerPosition);


            // A single click with no hold and no scroll reaches the handler only if released
            // within 10 units of the press, both in parent space; e.g. 8 units apart counts.
            if (Vector2.Distance(DownPointerScreenPosition, clickPointerPosition) < TAP_DISTANCE)
            {
                var obj = GetGameObjectFromPoint(clickPointerPosition);
                if (obj != null)
                {   
                    iDragObjectHandler.ClicObject(obj);
                }
            }


        }

    }

	/// <summary>
	/// PointerDownで呼ばれる
	/// </summary>
	/// <param name="data">Data.</param>
	public void OnPointerDown(PointerEventData data)
	{
        isPointerDown = true;
        isHold = false;
        holdTime = 0;

		RectTransformUtility.ScreenPointToLocalPointInRectangle(rootRectTransform, data.position, data.pressEventCamera, out DownPointerScreenPosition);

        holdObject = GetGameObjectFromPoint(DownPointerScreenPosition);
    }

    /// <summary>
    /// PointerUpで呼ばれる
    /// </summary>
    /// <param name="data">Data.</param>
    public void OnPointerUp(PointerEventData data)
    {
        isPointerDown = false;

        // EndHoldObject is sent only if BeginHoldObject was, since both need isHold and the same
        // non-null holdObject.
        if (isHold && holdObject != null)
        {
            iDragObjectHandler.EndHoldObject(holdObject);
        }
    }
    

	/// <summary>
    /// Dragを開始したときに呼ばれる.
    /// </summary>
    /// <param name="data">Data.</param>
    public void OnBeginDrag(PointerEventData data)
    {
        if (isDragging)
        {
            return;
        }

        isObjectDrag = false;
        isScrollMove = false;

        RectTransformUtility.ScreenPointToLocalPointInRectangle(rootRectTransform, data.position, data.pressEventCamera, out DragScreenPosition);
        DragStartScreenPosition = new Vector2(DragScreenPosition.x, DragScreenPosition.y);

        draggingObject = GetGameObjectFromPoint(DragStartScreenPosition);
        isDragging = true;
    }

    /// <summary>
    /// Drag中に呼ばれる
    /// </summary>
    /// <param name="data">Data.</param>
    public void OnDrag(PointerEventData data)
    {
        //ドラッグ中じゃなければ何もしない.
        if (!isDragging) return;

        RectTransformUtility.ScreenPointToLocalPointInRectangle(rootRectTransform, data.position, data.pressEventCamera, out DragScreenPosition);

        Vector2 movePoint = DragScreenPosition - DragStartScreenPosition;

        // DragかScrollかを判定
        if(!isObjectDrag && !isScrollMove)
        {
            StartDragOrScroll(movePoint);
        }

        if (isObjectDrag)
        {
            iDragObjectHandler.DragObject(draggingObject, DragScreenPosition);
        }
        else if(isScrollMove )
        {
            ScrollMove(movePoint, false);
        }

    }

    /// <summary>
    /// Dragを終了した際に呼ばれる.
    /// </summary>
    /// <param name="data">Data.</param>
    public void OnEndDrag(PointerEventData data)
    {

        //ドラッグ中じゃなければ何もしない.
        if (!isDragging) return;

        RectTransformUtility.ScreenPointToLocalPointInRectangle(rootRectTransform, data.position, data.pressEventCamera, out DragScreenPosition);

        Vector2 movePoint = DragScreenPosition - DragStartScreenPosition;

        // DragかScrollかを判定
        if(!isObjectDrag && !isScrollMove)
        {
            StartDragOrScroll(movePoint);
        }

        if (isObjectDrag)
        {
            iDragObjectHandler.DragEnd(draggingObject, DragScreenPosition);

        }
        else if(isScrollMove )
        {
            ScrollMove(movePoint, true);
        }

        DragEnd();
    }

	/// <summary>
    /// ドラッグ対象のimageとかでタッチを無効にする.
    /// </summary>
    /// <returns><c>true</c>, if raycast location valid was ised, <c>false</c> otherwise.</returns>
    /// <param name="sp">Sp.</param>
    /// <param name="eventCamera">Event camera.</param>
    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        //ドラッグ中はtouchの判定を消す.
        return !isDragging;
    }

}
