/*
 * Shows rule or contract text in a modal with buttons that change by use. Init shows content
 * passed by the caller. Both RuleInit overloads request contract text through ConnectContract and
 * lay it out when the reply arrives: type 4 with an optional web-link button, type 1 with cancel
 * and OK buttons wired to callbacks. Text is laid out as clones of the txtMain template under
 * txtMainParent, one per piece, cut at triple line breaks. RuleMenuModalString adds extension
 * methods that cut a string into fixed-length chunks.
 */
using PrideTor;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RuleMenuModal : MonoBehaviour
{
    [SerializeField]
    private Text txtTitle;

    [SerializeField]
    private Text txtMain;

    [SerializeField]
    private Transform txtMainParent;

    [SerializeField]
    private Button btnwebLink;
    [SerializeField]
    private Button btnNo;

    [SerializeField]
    private Button btnClose;

    [SerializeField]
    private Button btnYes;

    [SerializeField]
    private Button btnModalBG;

    /// <summary>
    /// The inspector limits this chunk length to 500–14999.
    /// </summary>
    [SerializeField]
    [Tooltip("何文字で区切るか？")]
    [Range(500,14999)]
    private int stringMaxCount;

    public void Init(string title,string content)
    {
        txtTitle.SetText(title);

        // Only the web link, No and Yes buttons are hidden; Close and the background keep whatever
        // listeners they already have.
        btnwebLink.gameObject.SetActive(false);
        btnNo.gameObject.SetActive(false);

        btnYes.gameObject.SetActive(false);

        StringSprit(content,new string[] { "\n\n\n" },StringSplitOptions.None);
    }

    public void RuleInit(string title,string webLink = null)
    {
        txtTitle.SetText(title);

        btnNo.gameObject.SetActive(false);
        btnYes.gameObject.SetActive(false);

        // The link is captured by the listener and opened with Application.OpenURL on each press.
        if(webLink != null)
        {
            btnwebLink.onClick.AddListener(() =>
            {
                Application.OpenURL(webLink);
            });

            btnwebLink.gameObject.SetActive(true);
        }
        else
        {
            btnwebLink.gameObject.SetActive(false);
        }

        // Sends type 4 in the cnt1210 request; the text appears only after the reply arrives.
        ConnectContract<NodeDataCNT1210>(success =>
        {
            StringSprit(success.contract_detail, new string[] { "\n\n\n" }, StringSplitOptions.None);
        }, 4);
    }

    public void RuleInit(string title,System.Action noAction, System.Action yesAction,string someNo = null,  string someYes = null)
    {
        // Labels fall back to キャンセル and OK when not given.
        someNo = someNo ?? "キャンセル";
        someYes = someYes ?? "OK";

        txtTitle.SetText(title);

        // Each label goes to the first Text found in that button's hierarchy.
        btnNo.GetComponentInChildren<Text>().SetText(someNo);
        btnYes.GetComponentInChildren<Text>().SetText(someYes);

        btnwebLink.gameObject.SetActive(false);

        btnNo.gameObject.SetActive(true);
        btnYes.gameObject.SetActive(true);

        // No, Close and the background all call noAction, so every way of dismissing counts as No;
        // both callbacks are called without a null check, so callers must pass non-null delegates.
        btnNo.onClick.AddListener(() =>
        {
            noAction();
        });

        btnClose.onClick.AddListener(() =>
        {
            noAction();
        });

        btnModalBG.onClick.AddListener(() =>
        {
            noAction();
        });

        btnYes.onClick.AddListener(() =>
        {
            yesAction();
        });

        // Sends type 1, unlike the link overload.
        ConnectContract<NodeDataCNT1210>(success =>
        {
            StringSprit(success.contract_detail,new string[] { "\n\n\n" },StringSplitOptions.None);
        },1);
    }

    private void StringCountSprit(string rule,int count)
    {
        // Each fixed-length chunk becomes its own clone of txtMain.
        string[] stringCont = RuleMenuModalString.RuleSplit(rule, count);

        foreach (var item in stringCont)
        {
            Text txtContent = Instantiate(txtMain,
                                           txtMainParent);

            txtContent.SetText(item);
            txtContent.gameObject.SetActive(true);
        }
    }

    private void StringSprit(string rule, string[] split, StringSplitOptions option = StringSplitOptions.None)
    {
        // The separator is put back before every piece after the first, so "a\n\n\nb" shows as "a"
        // and "\n\n\nb".
        string[] stringSprit = rule.Split(split, option);
        int count = 0;
        foreach (var item in stringSprit)
        {
            count++;

            Text txtContent = Instantiate(txtMain,
                                           txtMainParent);

            txtContent.SetText((count == 1 ? item : split[0] + item));
            txtContent.gameObject.SetActive(true);
        }
    }

    private void StringTestSplit(string rule,int count,string split)
    {
        string[] stringCont = RuleMenuModalString.RuleSplit(rule, count,split);

        foreach (var item in stringCont)
        {
            Text txtContent = Instantiate(txtMain,
                                           txtMainParent);

            txtContent.SetText(item);
            txtContent.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The type parameter has the same name as the NodeDataCNT1210 type; callers pass that type,
    /// and the reply is forwarded unchanged to endAction.
    /// </summary>
    private void ConnectContract<NodeDataCNT1210>(System.Action<NodeDataCNT1210> endAction,int type)
    {
        var param = new Dictionary<string, object>
                {
                    {"code","cnt1210"},
                    {"type",type },
                };

        var dic = new Dictionary<string, object>(){
                    {"node_param", param }
        };

        SingletonMonoBehaviour<NetworkManager>.Instance.Connect(ConnectionCode.cnt1210, dic, (NodeDataCNT1210 success) => 
        {
            endAction(success);
        }, true);
    }
}

public static class RuleMenuModalString
{
    /// <summary>
    /// Cuts str into pieces of count characters; num is ceiling(Length / count): for length 10 and
    /// count 4 that is 3 pieces starting at 0, 4 and 8, and the last piece has the remaining 2
    /// characters. An empty string gives an empty array.
    /// </summary>
    public static string[] RuleSplit(this string str,int count)
    {
        var list = new List<string>();

        var num = (int)System.Math.Ceiling((double)str.Length / (double)count);
        Debug.Log(num);

        for (int i = 0; i < num; i++)
        {
            var c = count * i;

            if (str.Length <= c)
                break;
            
            if (str.Length < c + count)
            {
                
                    list.Add(str.Substring(c));
               
            }
            else
            {
                list.Add(str.Substring(c, count));
            }
        }

        return list.ToArray();
    }

    /// <summary>
    /// Cuts the string the same way as the two-argument overload and also logs the last, shorter
    /// piece.
    /// </summary>
    public static string[] RuleSplit(this string str, int count,string sprit)
    {
        var list = new List<string>();

        var num = (int)System.Math.Ceiling((double)str.Length / (double)count);
        Debug.Log(num);

        for (int i = 0; i < num; i++)
        {
            var c = count * i;

            if (str.Length <= c)
                break;

            if (str.Length < c + count)
            {
                Debug.Log(str.Substring(c));
                list.Add(str.Substring(c));

            }
            else
            {
                list.Add(str.Substring(c, count));
            }
        }

        return list.ToArray();
    }

    private static string[] CountSplit(string text)
    {
        var list = new List<string>();

        return new string[0];
    }
}
