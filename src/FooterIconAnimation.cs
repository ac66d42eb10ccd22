/*
 * While enabled, the image pulses without end: alpha fades to 0.5 over 1.5 s, then to 0 over the
 * next 1.5 s, and repeats. Disabling destroys the flow.
 */
using UnityEngine;
using UnityEngine.UI;

public class FooterIconAnimation : MonoBehaviour
{
    private GoTweenFlow tween;
    [SerializeField] private Image image;

    private void OnEnable()
    {
        var gotween = new GoTween(image, 1.5f, new GoTweenConfig().colorProp("color", new Color(1.0f, 1.0f, 1.0f, 0.5f)));
        var gotween2 = new GoTween(image, 1.5f, new GoTweenConfig().colorProp("color", new Color(1.0f, 1.0f, 1.0f, 0.0f)));

        tween = new GoTweenFlow(new GoTweenCollectionConfig().setIterations(-1));
        tween.insert(0f, gotween).insert(1.5f, gotween2);
        tween.play();
    }

    private void OnDisable()
    {
        tween.destroy();
        tween = null;
        // Resets alpha to 0 so the next OnEnable starts from fully transparent.
        image.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
    }
}
