/*
 * Fills an expandable help entry with a title and body text and opens or closes it with a tween
 * each time its detail button is pressed. SetHelpScrollItem sets both texts and then watches the
 * item's RectTransform size, copying its height into the LayoutElement so a surrounding layout
 * reflows while the item animates. Each press runs AccordionOpenAnim, which grows or shrinks the
 * item by the main text's height and rotates the arrow icon. The OpenDetail field decides the
 * direction and is flipped on every press.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class HelpScrollItem : MonoBehaviour
{
    [SerializeField]
    private Text txtTitle,txtMain;

    [SerializeField]
    private Button btnDetail;

    [SerializeField]
    private Image arrowIcon;

    [SerializeField]
    [Tooltip("HelpScrollItemのサイズ")]
    private RectTransform itemSize;

    [SerializeField]
    [Tooltip("MainTextのサイズ")]
    private RectTransform itemMainSize;

    [SerializeField]
    private LayoutElement layoutElement = null;

    [SerializeField]
    [Tooltip("ドロップダウンアニメ")]
    private GoEaseType type;

    [SerializeField]
    [Tooltip("Tweenスピード")]
    [Range(0.1f,1f)]
    private float speed;

    /// <summary>
    /// Collapsed at start, so the first press opens the item.
    /// </summary>
    private bool OpenDetail = false;

    public void SetHelpScrollItem(string title, string main)
    {
        txtTitle.SetText(title);
        txtMain.SetText(main);

        // Only heights above 30 are copied into preferredHeight, so smaller sizeDelta values leave
        // the layout height as it was; AddTo ends the subscription when this component is
        // destroyed.
        itemSize.ObserveEveryValueChanged(x => x.sizeDelta)
                .Where(c => itemSize.sizeDelta.y > 30)
                .Subscribe(_ =>
                {
                    layoutElement.preferredHeight = itemSize.sizeDelta.y;
                })
                .AddTo(this);

        btnDetail.ButtonAddListener(() =>
        {
            AccordionOpenAnim(OpenDetail, this.transform);
        }, speed);
    }

    private void AccordionOpenAnim(bool open,Transform helpdetail)
    {
        // Both size targets come from sizes read at press time: with an item height of 40 and a
        // text height of 200, opening goes to 240, and a press at 240 closes back to 40.
        Vector2 itemSizeDefault = itemSize.sizeDelta;
        Vector2 textContentDefault = itemMainSize.sizeDelta;

        GoTween openTween = new GoTween(helpdetail, speed,
                    new GoTweenConfig()
                    .setEaseType(type)
                    .sizeDelta(new Vector2(itemSize.sizeDelta.x,itemSize.sizeDelta.y + textContentDefault.y)),
                    (tweenEnd) =>
                    {
                    });

        GoTween imgTwn = new GoTween(arrowIcon.transform, speed,
                    new GoTweenConfig()
                    .setEaseType(type)
                    .localRotation(new Vector3(0, 0,-90)),
                    (tweenEnd) =>
                    {
                    });

        GoTween closeTween = new GoTween(helpdetail, speed,
                    new GoTweenConfig()
                    .setEaseType(type)
                    .sizeDelta(new Vector2(itemSize.sizeDelta.x, itemSize.sizeDelta.y - textContentDefault.y)),
                    (tweenEnd) =>
                    {
                    });


        GoTween imgCloseTwn = new GoTween(arrowIcon.transform, speed,
                    new GoTweenConfig()
                    .setEaseType(type)
                    .localRotation(new Vector3(0, 0, 0)),
                    (tweenEnd) =>
                    {
                    });

        // All four tweens are built on each call, but only the pair for the current direction is
        // handed to Go.
        if (OpenDetail == false)
        {
            Go.addTween(openTween);
            Go.addTween(imgTwn);
            OpenDetail = true;
        }
        else
        {
            Go.addTween(closeTween);
            Go.addTween(imgCloseTwn);
            OpenDetail = false;
        }
    }
}
