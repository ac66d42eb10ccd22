/*
 * Fills one reward row: Init activates the object, looks up the sprite and display name for the
 * item type and id, and shows the count.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdventurerRewardItem : MonoBehaviour
{
    [SerializeField] private Image itemImage;
    [SerializeField] private Text nameText;
    [SerializeField] private Text countText;
    
    public void Init(string itemType, int itemId, int count)
    {
        this.gameObject.SetActive(true);

        string name;
        var sprite = ItemDataManager.Instance.GetImage(itemType, itemId, out name);
        this.itemImage.sprite = sprite;

        this.nameText.text = name;

        // A count of 3 is shown as ×3.
        this.countText.text = string.Format("×{0}", count);
    }
}
