/*
 * Animates a bobbing cursor icon with GoKit tweens. FadeInPlay shows the icon and loops a fade-in
 * and up-and-down chain until FadeOutStop or Delete sets isStop.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoryIconCursor : MonoBehaviour
{
    //表示させるアイコン
    [SerializeField]
    private Image cursorIconImg = null;
    private Vector3 pos;
    private GoTweenChain tween;
    private bool isStop = false;

    public void FadeInPlay()
    {
        isStop = false;
        this.gameObject.SetActive(true);
        // The rest position is taken from the current local position, so calling this while the
        // icon is still displaced shifts the rest point.
        pos = this.gameObject.transform.localPosition;
        cursorIconImg.color = Color.clear;
        StartAnim();
    }

    private void StartAnim()
    {
        DeleteTween();
        tween = new GoTweenChain();
        // One cycle fades to white over 0.2s, moves to 15 below rest over 0.9s, moves to 15 above
        // over 0.8s, then waits 0.1s. Later cycles start from the raised point.
        tween.append(Go.to(cursorIconImg, 0.2f, new GoTweenConfig().colorProp("color", Color.white)))
            .append(Go.to(this.gameObject.transform, 0.9f, new GoTweenConfig().localPosition(new Vector3(pos.x, pos.y - 15f, pos.z))))
            .append(Go.to(this.gameObject.transform, 0.8f, new GoTweenConfig().localPosition(new Vector3(pos.x, pos.y + 15f, pos.z))))
            .appendDelay(0.1f)
            .setOnCompleteHandler((cmp) =>
            {
                DeleteTween();
                if (isStop) return;
                StartAnim();
            });
        tween.play();
    }

    public void FadeOutStop()
    {
        isStop = true;

        // The running chain is destroyed only when this 0.3s fade ends. At that point the icon is
        // also hidden and moved back to its rest position.
        Go.to(cursorIconImg, 0.3f, new GoTweenConfig().colorProp("color", Color.clear)).setOnCompleteHandler(
            (cmp) =>
            {
                this.gameObject.SetActive(false);
                this.gameObject.transform.localPosition = pos;
                DeleteTween();
            });
    }

    public void Delete()
    {
        // Stops the loop right away, without hiding the icon or restoring its position.
        isStop = true;
        DeleteTween();
    }

    private void DeleteTween()
    {
        if (tween != null)
        {
            tween.destroy();
            tween = null;
        }
    }
}
