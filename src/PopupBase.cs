using UnityEngine;

/// <summary>
/// Popup基底クラス
/// </summary>
public class PopupBase : MonoBehaviour
{

    /// <summary>
    /// 最上位Objectを設定
    /// </summary>
    public GameObject popupMain;
}
