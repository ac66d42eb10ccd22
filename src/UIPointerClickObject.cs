/*
 * Forwards clicks on a UI object to an IPointerClick listener, passing its own GameObject. While
 * clickTime is positive, it also fires the listener every clickTime seconds. A real click resets
 * that timer.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIPointerClickObject : MonoBehaviour, IPointerClickHandler
{
    public IPointerClick pointerClick;

    private float time;

    public float clickTime { get; set; }

    private void Update()
    {
        if (clickTime > 0)
        {
            time += Time.deltaTime;
            // With clickTime 0.5 at 60 fps, this fires after about 30 frames and then restarts
            // from zero.
            if (clickTime <= time)
            {
                time = 0;
                if (pointerClick != null)
                {
                    pointerClick.IClickObject(transform.gameObject);
                }
            }
        }
    }
    public void OnPointerClick(PointerEventData data)
    {
        if(pointerClick != null)
        {
            time = 0;
            pointerClick.IClickObject(transform.gameObject);
        }
    }
}
