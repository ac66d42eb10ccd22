/*
 * Moves the tooltip onto its parent Image's position plus a fixed offset, once at Start.
 */
using UnityEngine;
using UnityEngine.UI;

//ToolTip表示位置の補正
public class ToolTip : MonoBehaviour
{
    RectTransform target;
    [SerializeField] Vector2 offset = new Vector2(50, 20);

    void Awake()
    {
        target = GetComponent<RectTransform>();
    }

    void Start()
    {
        // The parent must carry an Image, or the next step throws.
        var parent = target.parent.GetComponent<Image>();

        //オブジェクトの中心位置をローカルに変換
        target.localPosition
        = target.parent.InverseTransformPoint(parent.rectTransform.position);

        //現在位置をオフセット
        target.localPosition = new Vector2(target.localPosition.x + offset.x, target.localPosition.y + offset.y);
    }
}
