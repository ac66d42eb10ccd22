/*
 * Works as a template row: each call clones this object under Cardparent, writes the card name and
 * rate into the clone, and sets the clone's active flag, leaving the template itself unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class GachaCardProbability : MonoBehaviour
{
    //カード名
    [SerializeField]
    private Text CardTitle;

    //排出確率
    [SerializeField]
    private Text CardProbability;

    [SerializeField]
    private Transform CardProbabilityObj;

    [SerializeField]
    private Transform Cardparent;

    /// <summary>
    /// 対象のレア度カードを表示
    /// </summary>
    /// <param name="name">カード名</param>
    /// <param name="probability">排出確率</param>
    /// <param name="active">表示フラグ</param>
    public void SetCardDetailProbability(string name,double probability,bool active = false)
    {
        // The clone carries this component too, so its own fields point at the clone's child
        // texts.
        var clone = Instantiate(this, Cardparent);
        clone.CardTitle.SetText(name);
        clone.CardProbability.SetText("{0:0.00} %", probability);
        clone.gameObject.SetActive(active);
    }
}
