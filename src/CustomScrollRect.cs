using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// CustomScrollRectクラス
/// 拡張したScrollRect
/// </summary>
public class CustomScrollRect : ScrollRect, IBeginDragHandler
{
    /// <summary>
    /// OnDraggedDelegateデリゲート.
    /// </summary>
    public delegate void OnDraggedDelegate();

    /// <summary>
    /// The _call back.
    /// </summary>
    private OnDraggedDelegate _callBack;

    #region Public 関数

    /// <summary>
    /// ドラッグが始まったら呼び出すメソッドを登録.
    /// </summary>
    /// <param name="callBack">ドラッグが始まったら呼び出すメソッド.</param>
    public void OnDragged(OnDraggedDelegate callBack)
    {
        // Only one callback is kept; a new one replaces the old, and null clears it.
        this._callBack = callBack;
    }

    #endregion

    #region Public 関数

    /// <summary>
    /// ドラッグが始まったら、呼び出す.
    /// </summary>
    /// <param name="eventData">Event data.</param>
    public override void OnBeginDrag(PointerEventData eventData)
    {
        // Base handling runs first so the scroll state is ready before the callback.
        base.OnBeginDrag(eventData);

        if (this._callBack != null)
        {
            this._callBack();
        }
    }

    #endregion
}
