/*
 * Shows the low-LP popup and handles its two buttons, while the caller decides what each button
 * finally does. The OK path checks the player's combined gems. With enough gems it sends the
 * pnt1220 request, whose success handler refreshes the header and then runs the OK callback. With
 * too few it runs the OK callback at once and shows a not-enough-gems message. Awake wires the
 * buttons, and Init must be called to set the callbacks and texts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PrideTor;

/// <summary>
/// LPが足りないときのポップアップ
/// </summary>
public class NoLpAlertPopUp : MonoBehaviour
{
    /// <summary>メッセージ</summary>
    [SerializeField]
    Text msgTxt = null;
    
    /// <summary>タイトル</summary>
    [SerializeField]
    private Text titleTxt = null;

    /// <summary>決定ボタン</summary>
    [SerializeField]
    private Button okBtn = null;
    
    /// <summary>やめるボタン</summary>
    [SerializeField]
    private Button noBtn = null;
    
    /// <summary> actionを保持するためのもの </summary>
    private Action closeBtnCallBack;
    /// <summary> actionを保持するためのもの </summary>
    private Action okBtnCallBack;
   
    private void Awake()
    {
        // Listeners are added only once here, so calling Init again just swaps the callbacks they
        // run.
        okBtn.onClick.AddListener(PushOkBtn);
        noBtn.onClick.AddListener(PushNoBtn);
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="OkCallBack">ok時にした時の処理</param>
    /// <param name="closeCallBack">キャンセル時にした時の処理</param>
    public void Init(Action OkCallBack, Action closeCallBack)
    {
        okBtnCallBack = OkCallBack;
        closeBtnCallBack = closeCallBack;
        
        titleTxt.text = "LP不足";
        msgTxt.text = "LPが不足しています\n\nジェムを５個消費して\n全回復できます\n\n回復しますか？";
    }

    /// <summary>
    /// okボタンを押したときの処理
    /// </summary>
    private void PushOkBtn()
    {
        //回復の宝石が５個以上あるかどうか
        if (SingletonMonoBehaviour<UserData>.Instance.Nodehead.crystal + SingletonMonoBehaviour<UserData>.Instance.Nodehead.crystal_free > 4)
        {
            // Paid and free gems together must exceed 4, that is, be at least 5. For example, 3
            // paid plus 2 free gives 5 and sends the request, while 2 plus 2 falls to the else
            // branch.
            ConnectPnt1220();
        }
        else
        {
            if(okBtnCallBack != null) okBtnCallBack();
            ModalWindow.ModalOk("ジェムが足りません", "回復までしばらく\nお時間がかかります");
        }
    }
    
    /// <summary>
    /// noボタンを押したときの処理
    /// </summary>
    private void PushNoBtn()
    {
        if (closeBtnCallBack != null) closeBtnCallBack();
    }
    
    /// <summary>
    /// Pnt1220通信
    /// </summary>
    private void ConnectPnt1220()
    {
        Debug.Log("pnt1220 Done!");
        Dictionary<string, object> node_param = new Dictionary<string, object>() { { "code", "pnt1220" } };
        Dictionary<string, object> result = new Dictionary<string, object>() { { "node_param", node_param } };
        // The request body nests the code under node_param. On this path the OK callback runs only
        // inside the success handler, after the response arrives.
        NetworkManager.Instance.Connect(ConnectionCode.pnt1220, result, (string Success) =>
        {
            Header.Instance.Initalize(SingletonMonoBehaviour<UserData>.Instance.Nodehead, string.Empty);
            if (okBtnCallBack != null) okBtnCallBack();
            ModalWindow.ModalOk("LP回復", "LPが回復しました");
        });
    }
}
