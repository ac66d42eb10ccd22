/*
 * Static UI helpers: parse an HTML color string, format a DateTime as text, attach a throttled
 * click handler to a Button, test an inclusive range, and send a link string either to the browser
 * or to a scene transition.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;


//色を16進数で指定する関数がないので拡張
public static partial class HexColorChange
{
    public static Color ToColor(string self)
    {
        Color color;
        // On a failed parse only a warning is logged, and whatever the out parameter holds is
        // still returned.
        if (!ColorUtility.TryParseHtmlString(self, out color))
        {
            Debug.LogWarning("色が見つかりません " + self);
        }
        return color;
    }

    // 現在時間をStringで返す
    public static string GetDataTime(DateTime time,int mode = 0)
    {
        // Any mode other than 1 falls back to the date-only format; mode 1 adds hours and minutes.
        switch(mode)
        {
            case 0: return time.ToString("yyyy/MM/dd");
            case 1: return time.ToString("yyyy/MM/dd/ HH:mm:");
            default: return time.ToString("yyyy/MM/dd");
        }
    }

    //ボタンのクリック処理
    /// <summary>
    /// ボタンのListenerを追加してくれる関数
    /// </summary>
    /// <param name="action">ボタンが押された時にする</param>
    public static void ButtonAddListener(this Button btn,Action action,float dulation = 1f)
    {
        // Listeners added through onClick are cleared first, so a repeated call replaces the
        // handler instead of stacking a second one.
        btn.onClick.RemoveAllListeners();
        // ThrottleFirst lets the first click through and drops further clicks for dulation
        // seconds, so with the default of 1 a double tap runs action once.
        btn.OnClickAsObservable()
    .TakeUntilDestroy(btn) // GameObjectが破棄されるまで
    .ThrottleFirst(TimeSpan.FromSeconds(dulation))
    .Subscribe(_ =>
        {
            action.Invoke();
        });
    }

    public static bool IsRange<T>(this T val, T fromValue, T toValue) where T : IComparable
    {
        // Both bounds are inclusive: 5.IsRange(1, 5) is true and 6.IsRange(1, 5) is false.
        if (0 <= val.CompareTo(fromValue) && val.CompareTo(toValue) <= 0)
        {
            return true;
        }
        return false;
    }

    public static void JumpLinkTo(this string link)
    {
        if (link.StartsWith("http"))
        {
            Application.OpenURL(link);
        }
        try
        {
            // Scene links take the form Name or Name:number; the part before ':' must parse as a
            // SceneName, and an integer after it is stored as the menu direct-transition value
            // before the scene change.
            var str = link.Split(':');
            var sceneName = (SceneName)Enum.Parse(typeof(SceneName), str[0]);
            if (str.Length > 1)
            {
                var number = 0;
                if (int.TryParse(str[1],out number))
                {
                    SingletonMonoBehaviour<UserData>.Instance.mMenuDirectTransition = number;
                }
            }
            SingletonMonoBehaviour<SceneController>.Instance.GotoNextScene(sceneName, true, false);
        }
        catch 
        {
            // Any parse failure, such as an unknown scene name, is only logged.
            Debug.Log($"err Link:{link}");
        }
    }
}
