/*
 * Raises an inspector-set UnityEvent when a pointer press on the slider is released, which marks
 * the end of a drag. It also has two methods that play a sound effect or a voice by name through
 * SoundManager, which that event can call.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

[RequireComponent(typeof(Slider))]
public class SliderDrag : MonoBehaviour, IPointerUpHandler
{
    [SerializeField]
    [Header("ドラッグ終了時の処理")]
    private UnityEvent EndDragEvent = new UnityEvent();

    /// <summary>
    /// Reads the value from the required Slider each time it is accessed.
    /// </summary>
    private float SliderValue => gameObject.GetComponent<Slider>().value;

    public void OnPointerUp(PointerEventData data)
    {
        EndDragEvent?.Invoke();
    }

    public void SoundSETest(string soundName)
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(soundName);
    }

    public void SoundVoiceText(string soundName)
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlayVOICE(soundName);
    }
}
