using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// カード育成結果でのカード表示UIの制御
/// </summary>
public class CardGrowthResultImageUI : MonoBehaviour
{
    /// <summary>
    /// 育成前のカードレベル表示テキスト
    /// </summary>
    [SerializeField]
    private Text beforeLevelText;

    /// <summary>
    /// 育成前のカード攻撃表示テキスト
    /// </summary>
    [SerializeField]
    private Text beforeAtkText;

    /// <summary>
    /// 育成前のカード防御表示テキスト
    /// </summary>
    [SerializeField]
    private Text beforeDefText;

    /// <summary>
    /// 育成前のカードチャージ表示テキスト
    /// </summary>
    [SerializeField]
    private Text beforeChargeText;

    /// <summary>
    /// 育成後のカードレベル表示テキスト
    /// </summary>
    [SerializeField]
    private Text afterLevelText;

    /// <summary>
    /// 育成後のカード攻撃表示テキスト
    /// </summary>
    [SerializeField]
    private Text afterAtkText;

    /// <summary>
    /// 育成後のカード防御表示テキスト
    /// </summary>
    [SerializeField]
    private Text afterDefText;

    /// <summary>
    /// 育成後のカードチャージ表示テキスト
    /// </summary>
    [SerializeField]
    private Text afterChargeText;

    /// <summary>
    /// 育成後のカードスキル表示テキスト
    /// </summary>
    [SerializeField]
    private Text AfterSkillText;

    /// <summary>
    /// 育成後のカードスキルの説明文表示のテキスト
    /// </summary>
    [SerializeField]
    private Text AfterSumText;

    /// <summary>
    /// 育成前後のカード攻撃表示の矢印
    /// </summary>
    [SerializeField]
    private Image atkArrowImage;

    /// <summary>
    /// 育成前後のカード防御表示の矢印
    /// </summary>
    [SerializeField]
    private Image defArrowImage;

    /// <summary>
    /// 育成前後のカードチャージ表示の矢印
    /// </summary>
    [SerializeField]
    private Image chargeArrowImage;

    /// <summary>
    /// 育成による変更点表示の矢印(育成前のカード攻撃表示)
    /// </summary>
    [SerializeField]
    private Image atkUpImage;

    /// <summary>
    /// 育成による変更点表示の矢印(育成前のカード防御表示)
    /// </summary>
    [SerializeField]
    private Image defUpImage;

    /// <summary>
    /// 育成による変更点表示の矢印(育成前のカードチャージ表示)
    /// </summary>
    [SerializeField]
    private Image chargeUpImage;

    /// <summary>
    /// The attribute still applies to the field because it sits before the doc comment.
    /// </summary>
    [SerializeField]    
    /// <summary>
    /// 育成による変更点表示の矢印(育成後のカードスキル表示)
    /// </summary>
    private Image skillUpImage;

    /// <summary>
    /// カードの画像表示のImage
    /// </summary>
    [SerializeField]
    private Image cardImage;

    /// <summary>
    /// カードのコスト表示テキスト(カード画像の右上にある表示)
    /// </summary>
    [SerializeField]
    private Text cardCostText;

    /// <summary>
    /// カードの攻撃表示テキスト(画像右下の攻撃力を表示)
    /// </summary>
    [SerializeField]
    private Text CardAtkText;

    /// <summary>
    /// カードの防御表示テキスト(画像右下の防御力を表示)
    /// </summary>
    [SerializeField]
    private Text CardDefText;

    /// <summary>
    /// カードのチャージ表示テキスト(画像右下のチャージ力を表示)
    /// </summary>
    [SerializeField]
    private Text CardChargeText;

    /// <summary>
    /// ステータスを保存
    /// </summary>
    public CardStatus cardStatus;

    /// <summary>
    /// カードのステータスをセット
    /// </summary>
    /// <param name="beforeStatus">カードのステータス</param>
    public void SetStatus(CardStatus beforeStatus, CardStatus afterStatus)
    {
        // Before and after values go into separate texts so the two levels can be compared side by
        // side.
        beforeLevelText.text = beforeStatus.lv.ToString();
        beforeAtkText.text = beforeStatus.atk.ToString();
        beforeDefText.text = beforeStatus.def.ToString();
        beforeChargeText.text = beforeStatus.charge.ToString();

        afterLevelText.text = afterStatus.lv.ToString();
        afterAtkText.text = afterStatus.atk.ToString();
        afterDefText.text = afterStatus.def.ToString();
        afterChargeText.text = afterStatus.charge.ToString();

        // The skill name and description come from afterStatus, since they fill
        // the After fields.
        AfterSkillText.text = afterStatus.skill.name;
        AfterSumText.text = afterStatus.skill.sum;

        // The image and the card face numbers show the grown card.
        cardImage.sprite = Resources.Load("image/" + afterStatus.mainImageName, typeof(Sprite)) as Sprite;

        // Card表記用のオブジェクトの情報の設定
        cardCostText.text = afterStatus.cost.ToString();
        CardAtkText.text = afterStatus.atk.ToString();
        CardDefText.text = afterStatus.def.ToString();
        CardChargeText.text = afterStatus.charge.ToString();
    }
}
