/*
 * Draws a bar graph of how many deck cards cost 2 through 6, setting each count's label and
 * stretching its gauge vertically.
 */
using UnityEngine;
using UnityEngine.UI;

public class CostGraph : MonoBehaviour
{
    public Text Cost2CardNum;
    public Text Cost3CardNum;
    public Text Cost4CardNum;
    public Text Cost5CardNum;
    public Text Cost6CardNum;
    public Image Cost2Gauge;
    public Image Cost3Gauge;
    public Image Cost4Gauge;
    public Image Cost5Gauge;
    public Image Cost6Gauge;

    public void Setup(int cost2num, int cost3num, int cost4num, int cost5num, int cost6num, int maxNum)
    {
        this.Cost2CardNum.text = cost2num.ToString();
        // Gauge height is the count divided by maxNum, so 4 cards with maxNum 8 give a Y scale of
        // 0.5. X stays 1, and the two-argument Vector3 sets Z to 0. Counts above maxNum grow past
        // full height.
        this.Cost2Gauge.transform.localScale = new Vector3(1f, ((float) cost2num) / ((float) maxNum));
        this.Cost3CardNum.text = cost3num.ToString();
        this.Cost3Gauge.transform.localScale = new Vector3(1f, ((float) cost3num) / ((float) maxNum));
        this.Cost4CardNum.text = cost4num.ToString();
        this.Cost4Gauge.transform.localScale = new Vector3(1f, ((float) cost4num) / ((float) maxNum));
        this.Cost5CardNum.text = cost5num.ToString();
        this.Cost5Gauge.transform.localScale = new Vector3(1f, ((float) cost5num) / ((float) maxNum));
        this.Cost6CardNum.text = cost6num.ToString();
        this.Cost6Gauge.transform.localScale = new Vector3(1f, ((float) cost6num) / ((float) maxNum));
    }
    private void Start()
    {
    }

    private void Update()
    {
    }
}
