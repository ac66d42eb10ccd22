/*
 * Keeps shopBtnMask's active state the inverse of shopDisplay's. UniRx checks
 * shopDisplay.activeSelf every frame and reacts once at subscription and on each change. It hides
 * the mask while the display is shown and shows it while the display is hidden.
 */
using System;
using UnityEngine;
using UniRx;

/// <summary>
/// SetActive(true,false)を監視するコンポーネント
/// </summary>
public class ShopBtnActive:MonoBehaviour
{
    [SerializeField, Header("監視対象に応じてSetActiveを切り替えたいもの")] private GameObject shopBtnMask = null;
    [SerializeField, Header("SetActiveを監視する対象")] private GameObject shopDisplay = null;

    private void Start()
    {
        ShopBtnActiveInit();
    }
    private void Reset()
    {
        // Reset defaults the watched object to this one.
        shopDisplay = this.gameObject;
    }
    /// <summary>
    /// ボタンの監視を開始
    /// </summary>
    private void ShopBtnActiveInit()
    {
        //SetActiveの変化を監視
        var shopBtnActive = shopDisplay.ObserveEveryValueChanged(x => x.gameObject.activeSelf);

        //トグルに追随してbtnの表示を切り替える
        shopBtnActive.Subscribe(_ =>
        {
            if(shopDisplay.activeSelf)
            {
                shopBtnMask.SetActive(false);
            }
            else
            {
                shopBtnMask.SetActive(true);
            }
        });
    }
}
