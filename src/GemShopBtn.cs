/*
 * Shows a per-second countdown on a shop button when its ShopData has a nonzero expire_time.
 * LimitTimer builds a one-tick-per-second sequence from CreateCountDownObservable and makes it hot
 * with Publish and Connect. It then subscribes a formatter that writes the remaining time into
 * txtLimitTime until the count runs out or this component is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System.Linq;
using System;

public class GemShopBtn : MonoBehaviour {

    public Image RightIcon;
    public Image LeftIcon;
    public Text text;

    [SerializeField]
    private Text txtLimitTime;

    public GradationText txtColor;

    IConnectableObservable<int> _countDownObservable;
    System.IObservable<int> CountDownObservable {
        get { return _countDownObservable; }
    }

    public void LimitTimer(ShopData data) {
        if (data == null)
            return;

        if (data.expire_time == 0)
            return;

        txtLimitTime.gameObject.SetActive(true);

        // Publish shares one underlying timer between subscribers, and Connect starts it before
        // the subscription below is attached.
        _countDownObservable = CreateCountDownObservable(data.expire_time).Publish();
        _countDownObservable.Connect();
        
        CountDownObservable
            .TakeUntilDestroy(this)
            .Where(ex => txtLimitTime != null)
            .Subscribe(t =>
            {
                // Above one hour the label shows hours:minutes:seconds, so t = 3725 gives
                // 01:02:05. At 3600 or below it shows minutes:seconds, so t = 3600 gives 60:00.
                if(t > 60*60)
                {
                    txtLimitTime.SetText("72時間限定セール  残り {0:00}:{1:00}:{2:00}", t / 60 / 60, t / 60 % 60, t % 60);
                }
                else
                {
                    txtLimitTime.SetText("72時間限定セール  残り {0:00}:{1:00}", t / 60, t % 60);
                }
            },
            error =>
            {
                Debug.Log("エラーによりタイマー終了");
                _countDownObservable = null;
            },
            () =>
            {
                Debug.Log("タイマー終了");
                _countDownObservable = null;
            });
    }

    /// <summary>
    /// Tick x (0, 1, 2, …) maps to CountTime - x, and TakeWhile completes the sequence once the
    /// value reaches 0. With CountTime = 3 the values are 3, 2, 1, and the 0 is never emitted.
    /// </summary>
    System.IObservable<int> CreateCountDownObservable(int CountTime) {
        return Observable.Timer(TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(1))
               .Select(x => (int)(CountTime - x))
               .TakeWhile(x => x > 0);
    }



}
