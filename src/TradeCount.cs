/*
 * Steps a count shown in a Text up or down by one, kept within bounds set by SetCount.
 */
using UnityEngine;
using UnityEngine.UI;

public class TradeCount : MonoBehaviour
{
    [SerializeField] Text txtCount;
    [SerializeField] Button btnRight, btnLeft;

    int minCount;
    int maxCount;
    /// <summary>
    /// The Text itself stores the count, so non-numeric text makes int.Parse throw.
    /// </summary>
    private int tradeCount { get { return int.Parse(txtCount.text); } }

    public void SetCount(int min = 1,int max = 99)
    {
        minCount = min;
        maxCount = max;
    }

    public void LongPressCountDown()
    {
        // At a bound the same value is written back.
        txtCount.SetText(minCount < tradeCount ? tradeCount - 1 : tradeCount);
    }
    public void LongPressCountUp()
    {
        txtCount.SetText( maxCount > tradeCount ? tradeCount + 1 : tradeCount);
    }
}
