/*
 * Fills the reward popup with a message naming the floor that was reached and one row per reward,
 * up to the number of slots.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdventurerRewardPopup : MonoBehaviour
{
    [SerializeField] private Text text;
    [SerializeField] private AdventurerRewardItem[] rewardItems = new AdventurerRewardItem[3];

    public void Init(int story, LrRewardLEG1230[] rewards)
    {
        this.text.text = string.Format("聖域{0}階層に到達！\n成果報酬を獲得！", story);

        // Rewards beyond the slot count are not shown, and slots beyond the reward count are left
        // untouched; with 3 slots and 5 rewards, only the first 3 appear.
        for (int i = 0 ; i < System.Math.Min(this.rewardItems.Length, rewards.Length) ; i++)
        {
            string itemType =   rewards[i].reward_type;
            int itemId =        System.Convert.ToInt32(rewards[i].reward_id);
            int count =         System.Convert.ToInt32(rewards[i].reward_count);

            this.rewardItems[i].Init(itemType, itemId, count);
        }
    }
}
