/*
 * Shows one job's row in the popup: it becomes active, takes its icon from the "job" asset bundle,
 * shows the gained experience and shows the level-up part only when the level changed.
 */
using UnityEngine;
using UnityEngine.UI;

public class JobLevelPopupItem : MonoBehaviour
{
    [SerializeField]
    private Image jobIcon;
    [SerializeField]
    private Text expText;
    [SerializeField]
    private GameObject levelup;
    [SerializeField]
    private Text oldLevelText;
    [SerializeField]
    private Text newLevelText;

    public void Init(JOB_TYPE job, int exp, int oldLevel, int newLevel)
    {
        // The row activates itself here, so rows never given an entry stay in whatever state the
        // scene left them.
        gameObject.SetActive(true);
        switch (job) {
            case JOB_TYPE.FIGHTER:
                jobIcon.sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("job", "job_im_faceico11");
                break;
            case JOB_TYPE.NINJA:
                jobIcon.sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("job", "job_im_faceico21");
                break;
            case JOB_TYPE.ELF:
                jobIcon.sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("job", "job_im_faceico31");
                break;
            case JOB_TYPE.PRIEST:
                jobIcon.sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("job", "job_im_faceico41");
                break;
        }

        // Groups thousands, so 12345 becomes "12,345", with the separator taken from the current
        // culture.
        expText.text = exp.ToString("#,0");
        // Equal levels hide the level-up part, so the old and new level texts are only written
        // when it is shown.
        if (oldLevel != newLevel) {
            levelup.SetActive(true);
            oldLevelText.text = oldLevel.ToString();
            newLevelText.text = newLevel.ToString();
        } else {
            levelup.SetActive(false);
        }
    }
}
