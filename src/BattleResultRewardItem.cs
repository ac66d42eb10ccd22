/*
 * Holds one reward slot on the battle result screen and offers setters that show or hide each part
 * based on their input. The chest image and canvas group are public fields that this class does
 * not use itself.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// バトルリザルト画面で報酬を表示する仕組み
/// </summary>
public class BattleResultRewardItem : MonoBehaviour
{
    // 宝箱の画像
    public Image chestImage;
    // 透明度調整
    public CanvasGroup canvasGroup;

    // 画像
    [SerializeField] private Image itemImage;
    // 画像
    [SerializeField] private Image cardImage;
    // 個数のテキスト
    [SerializeField] private Text countText;
    // エフェクト表示座標
    [SerializeField] private Transform effectTransform;

    /// <summary>
    /// エフェクトの表示位置を取得
    /// </summary>
    /// <returns></returns>
    public Vector3 GetEffectPosition()
    {
        // Gives the world position of the effect anchor, so the effect is placed by this transform
        // rather than by the item root.
        return effectTransform.position;
    }

    /// <summary>
    /// 画像を設定
    /// </summary>
    /// <param name="sprite"></param>
    public void SetItemImage(Sprite sprite)
    {
        // A null or destroyed sprite hides the image object, so no previous sprite stays visible.
        if (sprite)
        {
            itemImage.gameObject.SetActive(true);
            itemImage.sprite = sprite;
        }
        else
        {
            itemImage.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Same rule as SetItemImage, applied to the card image.
    /// </summary>
    public void SetCardImage(Sprite sprite)
    {
        if (sprite)
        {
            cardImage.gameObject.SetActive(true);
            cardImage.sprite = sprite;
        }
        else
        {
            cardImage.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 個数を設定
    /// </summary>
    /// <param name="count"></param>
    public void SetCount(int count)
    {
        // Zero or negative counts hide the text; a count of 3 shows x3.
        if (count > 0)
        {
            countText.gameObject.SetActive(true);
            countText.text = $"x{count}";
        }
        else
        {
            countText.gameObject.SetActive(false);
        }
    }
}
