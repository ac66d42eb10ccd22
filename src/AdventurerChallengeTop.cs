/*
 * Shows a background sprite loaded from the "image" asset bundle and waits for a tap. A tap
 * disables the screen button, shows the connecting indicator, loops effect600 at the matching
 * anchor and then raises MatchingStart. StopEffect removes that effect, and the caller must invoke
 * it once matching finishes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AdventurerChallengeTop : MonoBehaviour
{
    [SerializeField]
    private Button screenButton;

    [Tooltip("背景画像")]
    [SerializeField]
    private Image bgImage;

    [SerializeField]
    private GameObject connecting;

    [Tooltip("マッチング中の文字列")]
    [SerializeField]
    private Text matching;

    [Tooltip("マッチングの表示場所")]
    [SerializeField]
    private Transform matchingEffect;

    public Action MatchingStart;

    public void Initialize(string bg)
    {
        // The connecting indicator stays hidden until the screen is tapped.
        connecting.SetActive(false);
        bgImage.sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("image", bg);
    }

    public void OnBackgroundClicked()
    {
        // Disabling the button keeps repeated taps from starting matching twice.
        screenButton.enabled = false;

        Connect();

        MatchingStart?.Invoke();
    }

    private void Connect()
    {
        connecting.SetActive(true);
        EffectController.Instance.PlayAnimations("effect600", matchingEffect.position, true);
    }

    public void StopEffect()
    {
        EffectController.Instance.DestroyEffect("effect600");
    }
}
