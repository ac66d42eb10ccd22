/*
 * Opens the notice list by requesting inf1110 data from NetworkManager and waiting in a coroutine
 * until the reply arrives. It then runs the caller's closeAction, sets the title (お知らせ when none
 * is given) and passes the data to infoScrollController.
 */
using PrideTor;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InfoMenuScrollModal : MonoBehaviour
{
    [SerializeField]
    private Button CloseButton;

    [SerializeField]
    private Text TitleText;

    [SerializeField]
    private infoScrollController infoController;

    /// <summary>
    /// Set by the reply callback and polled every frame by WaitUntil; if no reply comes, endAction
    /// never runs.
    /// </summary>
    private bool infoInit = false;

    NodeDataINF1110 infoData = new NodeDataINF1110();

    public void InfoMenuInit(System.Action closeAction = null,string title = null)
    {
        title = title ?? "お知らせ";

        StartCoroutine(ConnectInfo(() => 
        {
            // closeAction runs before the title and the list are filled.
            if (closeAction != null)
            {
                closeAction();
            }

            TitleText.SetText(title);

            infoController.InfoSetInit(infoData);
        }));

    }

    private IEnumerator ConnectInfo(System.Action endAction)
    {
        var param = new Dictionary<string, object>
                {
                    {"code","inf1110"},
                    {"localize_id",1 },
                };

        var dic = new Dictionary<string, object>(){
                    {"node_param", param }
        };

        SingletonMonoBehaviour<NetworkManager>.Instance.Connect(ConnectionCode.inf1110, dic, (NodeDataINF1110 success) =>
        {
            infoData = success;
            infoInit = true;
        }
           , true);

        yield return new WaitUntil(() => infoInit);

        endAction();

        yield break;
    }
}
