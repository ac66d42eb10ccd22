using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// カードの成長Preview表示UIの制御
/// </summary>
public class CardGrowthImageUI : MonoBehaviour
{
    /// <summary>
    /// カードの名前表示テキスト
    /// </summary>
    [SerializeField]
    private Text nameText;

    /// <summary>
    /// カードのレベル表示テキスト
    /// </summary>
    [SerializeField]
    private Text levelText;

    /// <summary>
    /// カードのコスト表示テキスト
    /// </summary>
    [SerializeField]
    private Text costText;

    /// <summary>
    /// カードの攻撃表示テキスト
    /// </summary>
    [SerializeField]
    private Text atkText;

    /// <summary>
    /// カードの防御表示テキスト
    /// </summary>
    [SerializeField]
    private Text defText;

    /// <summary>
    /// カードのチャージ表示テキスト
    /// </summary>
    [SerializeField]
    private Text chargeText;

    /// <summary>
    /// カードのスキル表示テキスト
    /// </summary>
    [SerializeField]
    private Text skillText;

    /// <summary>
    /// カードのスキルの説明文表示のテキスト
    /// </summary>
    [SerializeField]
    private Text sumText;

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
    /// <param name="status">カードのステータス</param>
    public void SetStatus(CardStatus status)
    {
        // Fills every preview field from one status; status.skill must be non-null or this throws
        // before the image loads.
        nameText.text = status.name;
        levelText.text = status.lv.ToString();
        costText.text = status.cost.ToString();
        atkText.text = status.atk.ToString();
        defText.text = status.def.ToString();
        chargeText.text = status.charge.ToString();
        skillText.text = status.skill.name;
        sumText.text = status.skill.sum;
        // Loads the sprite from Resources under "image/". If the name is missing, the load returns
        // null and the Image is left with no sprite.
        cardImage.sprite = Resources.Load("image/" + status.mainImageName, typeof(Sprite)) as Sprite;
        // Card表記用のオブジェクトの情報の設定
        cardCostText.text = status.cost.ToString();
        CardAtkText.text = status.atk.ToString();
        CardDefText.text = status.def.ToString();
        CardChargeText.text = status.charge.ToString();
    }
}
