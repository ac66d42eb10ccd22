/*
 * Holds one normal shop tile's UI references and product data, and runs a per-second countdown for
 * its sale time limit. TimerCount shows 無期限 for a time of 0. Otherwise it builds a shared
 * countdown, starts it, and updates the timer text each second while the parent is active. It runs
 * endAction when the count finishes. The subscription ends when this component is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using PrideTor;
using System;
using UniRx;
using UnityEngine.Purchasing;

public class MenuShopNormalScrollItemPrefab : MonoBehaviour
{
    //普通の購入アイテムのタイルの中身

    /// <summary>スクロールビュー中身のObject</summary>
    public Text txtProductName;
    public Text txtPrice;
    public Text txtLimitTime;
    public Text txtLimitCount;
    public Text txtDetail;
    public Image imgItemIcon;
    public Image imgGrayOut;
    public Button btnSelect;

    public Product product;

    public ShopData productShopData;

    private IConnectableObservable<int> _countDownObservable;

    public NodeDataSHP1110.SPShopData shopData = new NodeDataSHP1110.SPShopData();

    public void TimerCount(Int32 time, Text timer, GameObject parent,Action endAction = null)
    {
        if (time == 0)
        {
            timer.SetText("無期限");
            Debug.Log("制限時間なし");

        }
        else
        {
            // Publish and Connect start the timer at once and let every subscriber share one
            // running count, read back through CountDownObservable.
            _countDownObservable = CreateCountDownObservable(time).Publish();
            _countDownObservable.Connect();

            // 現在カウント値の表示
            CountDownObservable
                .TakeUntilDestroy(this)
                .Where(ex => timer != null && parent.activeSelf)
                .Subscribe(t =>
                { //残り時間 秒から時間へ変換
                    // Above 3600 seconds hours are shown: t = 3725 gives 01 hours 02 minutes 05
                    // seconds; t = 3600 takes the other branch and shows 60 minutes 00 seconds.
                    if (t > 3600)
                    {
                        timer.SetText("残り {0:00} 時間 {1:00} 分 {2:00} 秒 ", t / 60 / 60, (t/60)% 60,t % 60);
                    }
                    else
                    {
                        timer.SetText("残り {0:00} 分{1:00} 秒", t / 60, t % 60);
                    }
                },
                    error =>
                    {
                        // endAction is not run on the error path.
                        Debug.Log("エラーによりタイマー終了");
                        _countDownObservable = null;
                    },
                    () =>
                    {
                        // Runs only when TakeWhile completes the count.
                        if(endAction != null)
                        {
                           endAction();
                        }

                        Debug.Log("タイマー終了");
                        _countDownObservable = null;
                    });
        }
    }

    /// <summary>
    /// カウント値の監視
    /// </summary>
    System.IObservable<int> CountDownObservable
    {
        get
        {
            return _countDownObservable;
        }
    }

    /// <summary>
    /// カウントダウン用Observableを作成する
    /// </summary>
    /// <param name="CountTime">カウント開始値</param>
    /// <returns>作成したObservable</returns>
    System.IObservable<int> CreateCountDownObservable(Int32 CountTime)
    {
        var Count = CountTime;

        // Timer emits 0 at once and then every second; for CountTime 3 the values are 3, 2 and 1,
        // and TakeWhile completes on reaching 0 without emitting it. A start of 0 or less emits
        // nothing and completes.
        var countDown =
            Observable.Timer(TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(1))
                      .Select(x => (int)(Count - x)).TakeWhile(x => x > 0);

        return countDown;
    }
}
