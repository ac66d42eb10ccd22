/*
 * Bounces a UI cursor sideways from its starting anchored position, to the right or, when
 * isRightCursor is false, to the left.
 */
using UnityEngine;

/// <summary>
/// カーソルアニメーションスクリプト
/// </summary>
public class CursorAnimation : MonoBehaviour
{
    //設定
    [TooltipAttribute("右方向のカーソルかどうか")][SerializeField]
    public bool isRightCursor = true;
    
    //このコンポーネントを持っているオブジェクトの座標
    private RectTransform rectTransform;
    //初期座標
    private Vector2 initialPosition;
    //このコンポーネントを持っているオブジェクトの横幅
    private float width;

    private RectTransform RectTransform
    {
        get
        {
            if (!rectTransform)
            {
                rectTransform = GetComponent<RectTransform>();
            }
            return rectTransform;
        }
    }

    /// <summary>
    /// Cycles from 0 toward 1 every 1024 frames, so the motion follows the frame count rather than
    /// elapsed time.
    /// </summary>
    private float loopTime => (float)(Time.frameCount % 1024) / 1024;

    private void Awake()
    {
        initialPosition = RectTransform.anchoredPosition;
        width = RectTransform.sizeDelta.x;
    }

    private void OnEnable()
    {
        // Places the cursor as soon as it is enabled; Awake has already stored the starting
        // position and width.
        Update(loopTime);
    }

    private void Update()
    {
        Update(loopTime);
    }

    private void Update(float time)
    {
        // Multiplying by 9 repeats the move nine times per 1024-frame cycle.
        var target = move(time * 9 % 1f);
        if (isRightCursor)
        {
            RectTransform.anchoredPosition = initialPosition + target;
        }
        else
        {
            RectTransform.anchoredPosition = initialPosition - target;
        }
    }


    private Vector2 move(float time)
    {
        if (time < 0f)
        {
            return Vector2.zero;
        }
        var lerp = time / 1f;
        // The absolute sine makes the offset peak at width / 3.2 twice per cycle; at time 0.25
        // with width 64 it is 20 units.
        return new Vector2(width / 3.2f * Mathf.Abs(Mathf.Sin(2 * Mathf.PI * lerp)), 0f);
    }
}
