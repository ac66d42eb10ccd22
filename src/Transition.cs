/*
 * Runs screen transitions: the Fade overloads turn their arguments into coroutines for
 * FadeAnimation. It fades to black, runs the action, fades back in, runs the end action and then
 * hides the fade image. Each fade uses the shader material when a rule sprite is given, and
 * otherwise uses a Go colour tween. FadeTime uses the SceneController singleton's value when that
 * exists, and 2 seconds otherwise.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// トランジション
/// </summary>
public class Transition : MonoBehaviour
{

    /// <summary>
    /// フェードに使用するイメージ
    /// </summary>
    [Tooltip("フェードに使用するイメージ")]
    [SerializeField] private Image fadeImage = null;

    /// <summary>
    /// フェードアウト時のルール
    /// </summary>
    [SerializeField] private Sprite fadeOutRule = null;

    /// <summary>
    /// フェードイン時のルール
    /// </summary>
    [SerializeField] private Sprite fadeInRule = null;

    /// <summary>
    /// This material is only used for rule-based fades, and its colours and _Progress are rewritten
    /// at the start of every one.
    /// </summary>
    [SerializeField] private Material material = null;

    /// <summary>
    /// フェードにかかる時間
    /// </summary>
    public static float FadeTime
    {
        get
        {
            if (SingletonMonoBehaviour<SceneController>.Instance)
            {
                return SingletonMonoBehaviour<SceneController>.Instance.FadeTime;
            }
            return 2.0f;
        }
    }

    private void Awake()
    {
    }

    public void Fade(Action action, Action endAction = null)
    {
        fadeImage.gameObject.SetActive(true);
        // Both Actions are wrapped by DoAction, so each one runs synchronously when its coroutine
        // is started.
        StartCoroutine(FadeAnimation(DoAction(action), DoAction(endAction)));
    }

    public void Fade(IEnumerator action, Action endAction = null)
    {
        fadeImage.gameObject.SetActive(true);
        StartCoroutine(FadeAnimation(action, DoAction(endAction)));
    }

    public void Fade(IEnumerator action, IEnumerator endAction = null)
    {
        fadeImage.gameObject.SetActive(true);
        StartCoroutine(FadeAnimation(action, endAction));
    }

    public IEnumerator FadeOut()
    {
        return FadeOut(fadeOutRule);
    }

    public IEnumerator FadeOut(Sprite rule)
    {
        fadeImage.gameObject.SetActive(true);
        fadeImage.sprite = null;
        fadeImage.color = Color.clear;
        fadeImage.material = null;
        // After the fade, the image is left plain black with no sprite or material, so the screen
        // stays covered while the action runs.
        yield return StartCoroutine(TransitionAnimation(rule, Color.clear, Color.black, FadeTime));
        fadeImage.sprite = null;
        fadeImage.color = Color.black;
        fadeImage.material = null;
    }

    public IEnumerator FadeIn()
    {
        return FadeIn(fadeInRule);
    }

    public IEnumerator FadeIn(Sprite rule)
    {
        fadeImage.gameObject.SetActive(true);
        fadeImage.sprite = null;
        fadeImage.color = Color.black;
        fadeImage.material = null;
        // The fade runs black to clear, and the image is then left fully clear, with no sprite or
        // material, until FadeAnimation hides it.
        yield return StartCoroutine(TransitionAnimation(rule, Color.black, Color.clear, FadeTime));
        fadeImage.sprite = null;
        fadeImage.color = Color.clear;
        fadeImage.material = null;
    }

    private IEnumerator FadeAnimation(IEnumerator action, IEnumerator endAction)
    {
        // Because of this order, the action only runs while the screen is fully black.
        yield return StartCoroutine(FadeOut());

        if (action != null)
        {
            yield return StartCoroutine(action);
        }

        yield return StartCoroutine(FadeIn());

        if (endAction != null)
        {
            yield return StartCoroutine(endAction);
        }

        // The image is disabled only after the end action has finished.
        fadeImage.gameObject.SetActive(false);
    }

    /// <summary>
    /// This calls the action if it is not null, then ends without yielding, so it finishes within
    /// the same frame.
    /// </summary>
    static IEnumerator DoAction(Action action)
    {
        if (action != null)
        {
            action();
        }
        yield break;
    }

    private IEnumerator TransitionAnimation(Sprite rule, Color foreColor, Color backColor, float length)
    {
        if (rule)
        {
            fadeImage.sprite = rule;
            fadeImage.color = Color.white;
            fadeImage.material = material;
            material.SetColor("_ForeColor", foreColor);
            material.SetColor("_BackColor", backColor);
            material.SetFloat("_Progress", 0f);
            float elapsedTime = 0.0F;
            // Progress is elapsed/length. elapsedTime only increases after the yield, so the first
            // frame shows 0. Setting it to 1 afterwards guarantees the final state even when the
            // last frame falls short.
            while (elapsedTime < length)
            {
                material.SetFloat("_Progress", elapsedTime / length);
                yield return null;
                elapsedTime += Time.deltaTime;
            }

            material.SetFloat("_Progress", 1f);
        }
        else
        {
            fadeImage.sprite = null;
            fadeImage.color = foreColor;
            fadeImage.material = null;
            // The tween runs from foreColor to backColor, and the coroutine waits the same time
            // span rather than waiting for the tween to finish.
            Go.addTween(new GoTween(fadeImage, length, new GoTweenConfig().colorProp("color", backColor, false), null));
            yield return new WaitForSeconds(length);
        }
    }
}
