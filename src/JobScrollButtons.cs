/*
 * Keeps the two job scroll arrows in step with a fixed scroll rect. Each frame it picks the arrow
 * sprites from the rect's current item position. The arrow presses move that position one way or
 * the other.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class JobScrollButtons : MonoBehaviour {

    /// <summary>
    /// Jobテクスチャ左
    /// </summary>
    [SerializeField]
    private Image m_leftButton;
    /// <summary>
    /// Jobテクスチャ右
    /// </summary>
    [SerializeField]
    private Image m_rightButton;
    /// <summary>
    ///  スクロールRect
    /// </summary>
    [SerializeField]
    private FixedScrollRect2 m_scrollRect;
    /// <summary>
    /// ボタンテクスチャリスト左
    /// </summary>
    [SerializeField]
    private List<Sprite> m_arrowTexturesLeft;
    /// <summary>
    /// ボタンテクスチャリスト右
    /// </summary>
    [SerializeField]
    private List<Sprite> m_arrowTexturesRight;

    private void Update()
    {
        // 初期位置から現在の値を計算
        var leftValue = Mathf.RoundToInt(m_scrollRect.ItemNormalizedPosition - 0.6f);
        // The position is moved 0.6 each way and rounded to get a neighbour on each side. For
        // example, position 1.0 gives 0 on the left and 2 on the right.
        var rightValue = Mathf.RoundToInt(m_scrollRect.ItemNormalizedPosition + 0.6f);

        m_leftButton.sprite = m_arrowTexturesLeft[leftValue.Repeat(0, m_arrowTexturesLeft.Count - 1)];
        m_rightButton.sprite = m_arrowTexturesRight[rightValue.Repeat(0, m_arrowTexturesRight.Count - 1)];
    }

    /// <summary>
    /// 左ボタン押したら
    /// </summary>
    public void OnPressedLeft()
    {
        // The left arrow raises the scroll position, and the right arrow lowers it.
        m_scrollRect.IncreasePosition();
    }

    /// <summary>
    /// 右ボタン押したら
    /// </summary>
    public void OnPressedRight()
    {
        m_scrollRect.DecreasePosition();
    }
}
