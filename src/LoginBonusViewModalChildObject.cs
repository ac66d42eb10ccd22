/*
 * One day cell of a login bonus list. Init sets the day label, item sprite and stamp visibility,
 * and keeps the reward that GetRewardData returns. AnimStamp pops the stamp in.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginBonusViewModalChildObject : MonoBehaviour
{
    [SerializeField]
    private Text txtDay;
    [SerializeField]
    private Image imgItem;
    [SerializeField]
    private Image imgStamp;

    private LoginBonusList.Reward reward;

    public void Init(int someDay, Sprite someSprite, bool someStampActive, LoginBonusList.Reward someReward)
    {
        // Day 0 leaves the label blank; other days are padded to two characters.
        txtDay.SetText(someDay == 0 ? string.Empty : "{0,2}", someDay);
        imgItem.sprite = someSprite;
        imgStamp.gameObject.SetActive(someStampActive);

        reward = someReward;
    }

    public LoginBonusList.Reward GetRewardData()
    {
        return reward;
    }

    public void AnimStamp(System.Action someEndAction)
    {
        // Starting from zero scale lets the BackOut ease overshoot and settle at full size over
        // 0.3 seconds.
        imgStamp.transform.localScale = new Vector3(0f, 0f, 1f);
        imgStamp.gameObject.SetActive(true);

        Go.to(imgStamp.transform, 0.3f, new GoTweenConfig()
            .scale(new Vector3(1f, 1f, 1f))
            .setEaseType(GoEaseType.BackOut)
            .onComplete(next => 
            {
                someEndAction();
            })
        );
    }
}
