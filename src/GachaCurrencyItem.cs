/*
 * Fills one currency row with an icon, a label and the owned count, all through Set.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アイテムの一つ
/// </summary>
public class GachaCurrencyItem : MonoBehaviour
{
	[SerializeField]
	[Tooltip("アイテムの画像")]
	private Image itemImage;

	[SerializeField]
	[Tooltip("アイテムのテキスト")]
	private Text itemText;

	[SerializeField]
	[Tooltip("アイテムの所持数のテキスト")]
	private Text itemCountText;

	/// <summary>
	/// セットアップ
	/// </summary>
	public void Set(string itemType, int itemId, int itemCount)
	{
		// Only CRYSTAL_YURYO and ITEM change the image and label; any other type leaves them as
		// they were and updates only the count.
		if (itemType == "CRYSTAL_YURYO")
		{
			itemImage.gameObject.SetActive(true);
			itemImage.sprite = ItemDataManager.Instance.GetImage("CRYSTAL", 0);
			itemText.text    = "有償ジェム";
		}
		else if (itemType == "ITEM")
		{
			itemImage.gameObject.SetActive(true);
			itemImage.sprite = ItemDataManager.Instance.GetImage("ITEM", itemId);
			itemText.text    = string.Empty;
		}

		itemCountText.text = string.Format("×{0}", itemCount);
		// Counts of 100000 or more use the smaller font, e.g. 99999 uses 30 and 100000 uses 24.
		if(itemCount >= 100000)
		{
			itemCountText.fontSize = 24;
		}
		else
		{
			itemCountText.fontSize = 30;
		}
	}
}
