/*
 * Pulses the target's scale in an endless loop while enabled. Each cycle rests for one second,
 * grows to 1.2 in a quarter second, then shrinks back to 1. Disabling destroys the flow and resets
 * the scale, so every enable starts a fresh loop.
 */
using UnityEngine;

public class BadgeScaleAnimation : MonoBehaviour
{
    private GoTweenFlow tween;

    [SerializeField] private Transform target;

    private void OnEnable()
    {
        GoTween waitForNum = new GoTween(target, 1f, new GoTweenConfig());
        GoTween enlargeTween = new GoTween(target, 0.25f, new GoTweenConfig().scale(1.2f, false).setEaseType(GoEaseType.QuadIn));
        GoTween shrinkTween = new GoTween(target, 0.25f, new GoTweenConfig().scale(1f, false).setEaseType(GoEaseType.QuadIn));

        // Setting the iteration count to -1 repeats the flow without end.
        tween = new GoTweenFlow(new GoTweenCollectionConfig().setIterations(-1));
        tween.insert(0f, waitForNum);
        tween.insert(1f, enlargeTween);
        tween.insert(1.25f, shrinkTween);
        tween.play();
    }

    private void OnDisable()
    {
        tween.destroy();
        tween = null;
        target.localScale = Vector3.one;
    }
}
