/*
 * Treats each active Button found in its children as a tab: clicking one records its index, fades
 * that button's Image alpha to 1 and the rest to 0 over 0.2 seconds, then runs an optional
 * per-button action. The Select setter invokes a button's onClick, so code and taps share that
 * path. Members use the lists built in Start, so they must not be called before it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

/// <summary>
/// タブボタンのWigdet
/// </summary>
public class SwithButton : MonoBehaviour 
{
    // ボタンのパートを取得
    List<Button> ButtonList;
    // 点いてるのがわかりやすいように
    List<Image> ImageList;

    // 現在選択してる数
    private int _select;

    /// <summary>
    /// ボタンの個数を取得
    /// </summary>
    public int Count{
        get{
            return ButtonList.Count;
        }
    }

    /// <summary>
    /// 数を選択
    /// </summary>
    /// <value>The select.</value>
    public int Select{
        set{
            // Indexes outside 0..Count-1 are ignored silently.
            if (0 <= value && value < Count) {
                ButtonList [value].onClick.Invoke ();
            }
        }
        get{ return _select; }
    }

    void Start () 
    {
        Initialize ();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    void Initialize()
    {
        ButtonList = new List<Button> ();
        ImageList = new List<Image> ();

        Button[] tabChilds = GetComponentsInChildren<Button> ();
        int num = 0;
        foreach (Button butt in tabChilds) {
            // ボタンをリストに入れ込む
            ButtonList.Add (butt);
            // ImageList stays index-aligned with ButtonList, which ClicAction relies on.
            ImageList.Add (butt.GetComponent<Image> ());

            // デフォルトでクリックしたときの動作はこれが全て
            SetButtonAction (num, null);
            num++;
        }
    }

    /// <summary>
    /// ボタンに対してテキストを入れる。
    /// </summary>
    /// <param name="num">Number.</param>
    /// <param name="text">Text.</param>
    public void SetButtonText(int num, string text)
    {
        Button tmp = ButtonList [num];
        // Only the first child's Text is set; a button without children, or without Text there, is
        // left unchanged.
        if (tmp.transform.childCount > 0) {
            Transform ch = tmp.transform.GetChild (0);
            Text  t = ch.GetComponent<Text> (); 

            if (t != null) {
                t.text = text;
            }
        }
    }

    /// <summary>
    /// ボタンに対して動作を入れる
    /// </summary>
    /// <param name="num">Number.</param>
    /// <param name="action">Action.</param>
    public void SetButtonAction(int num, Action action)
    {
        var button = ButtonList [num];
        // Existing listeners are removed, so a new action replaces the previous one, including the
        // default from Initialize; the highlight still runs before the action.
        button.onClick.RemoveAllListeners ();
        button.onClick.AddListener (() => {
            ClicAction(num, action);
        });
    }

    /// <summary>
    /// ボタンをクリックしたときに動作する
    /// </summary>
    /// <param name="num">Number.</param>
    /// <param name="completeAction">Complete action.</param>
    void ClicAction(int num, Action completeAction = null)
    {
        _select = num;

        // The loop covers every button, so only the clicked one fades to full alpha.
        for (int i = 0; i < Count; i++) {
            Image img = ImageList [i];
            if (i == num) {
                img.CrossFadeAlpha (1.0f, 0.2f, false);
            } else {
                img.CrossFadeAlpha (0.0f, 0.2f, false);
            }
        }

        if (completeAction != null) {
            completeAction ();
        }
    }
		
}
