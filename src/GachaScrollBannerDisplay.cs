/*
 * Holds inspector references for the banner area: image, left and right buttons, scroll view and
 * indicator. It has no behaviour of its own.
 */
using UnityEngine;
using UniRx;
using UnityEngine.UI;

public class GachaScrollBannerDisplay : MonoBehaviour
{
    public RawImage rawImgBanner;
    public Button BtnBannerRight;
    public Button BtnBannerLeft;
    public FixedScrollRect ScrollViewObj;
    public GachaIndicatorControll BannerIndicatorObj;
    public GameObject BannerIndicatorNode;
}
