/*
 * Handles one entry in the sub episode list. Init stores the mode and popup text and shows either
 * the new logo or the check mark. A tap opens a modal built from SubEpisode's popup prefab, unless
 * the mode is NODATA. The first time a new entry is opened, the logo is swapped for the check mark
 * and the ids in NewReadList are reported with mem1210. On success, the server's unread list and
 * the footer alert icons are refreshed.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;
using PrideTor;

/// <summary>
/// サブエピソードボタン
/// </summary>
public class SubEpisodeButton : MonoBehaviour
{
    [SerializeField]
    private Text Title;
    [SerializeField]
    private GameObject NewLogo;
    [SerializeField]
    private Button subEpisodeBtn;
    
    private SubEpisodeModeType Modetype;
    public SubEpisode Subepisode;
    private string AppearText;
    [SerializeField]
    private Image imgEpisodeCheck;

    //未読リスト　
    public List<int> NewReadList = new List<int>();

  

    void Awake()
    {
        subEpisodeBtn.onClick.AddListener(PushEpisodeBtn);
    }

    public void Init(SubEpisodeModeType modetype, string title, bool isnew, string text)
    {
        this.Modetype = modetype;
        // For NODATA, the title text is left as it is in the prefab.
        if(this.Modetype != SubEpisodeModeType.NODATA)
        {
            Title.text = title;
        }
        if (isnew)
        {
            NewLogo.SetActive(true);
            imgEpisodeCheck.gameObject.SetActive(false);
        }           
        else
        {
            NewLogo.SetActive(false);
            imgEpisodeCheck.gameObject.SetActive(true);
        }      
        AppearText = text;
    }

    void PushEpisodeBtn()
    {
        if (Modetype != SubEpisodeModeType.NODATA)
        {
            OpenEpisode();
        }
    }

    void OpenEpisode()
    {
        GameObject modal = ModalWindow.ModalObject(Subepisode.subEpisodePopUpBase , "Modal BG", "Modal Main", "Btn Close", null);
        SubEpisodePopup popup = modal.GetComponent<SubEpisodePopup>();
        popup.Init(AppearText);

        // Checking the logo means the read report is sent only on the first opening of a new
        // entry.
        if (NewLogo.activeSelf)
        {
            NewLogo.SetActive(false);
            imgEpisodeCheck.gameObject.SetActive(true);

            Mem1210Done();
        }
    }

    private void Mem1210Done()
    {
        Debug.Log("Mem1210 Done!");

        List<object> memconfirm = new List<object>();
        // Each unread id becomes a dictionary with a single "content_id" entry.
        for (int i = 0; i < NewReadList.Count; i++)
        {
            memconfirm.Add(new Dictionary<string, object> { { "content_id", NewReadList[i] } });
        }

        //memory_content_idのDictionary
        Dictionary<string, object> datas = new Dictionary<string, object>
        {
            { "code" , "mem1210" },
            { "qid"  , SingletonMonoBehaviour<UserData>.Instance.QID_OR },
            { "sid" , EncryptedPlayerPrefs.GetString(SingletonMonoBehaviour<UserData>.Instance.PlayerPrefsKey) },
            { "guid" , SingletonMonoBehaviour<UserData>.Instance.UserID },
            { "lid" ,SingletonMonoBehaviour<UserData>.Instance.LoginID },
            { "memory_read_list" , memconfirm }
        };

        Dictionary<string, object> param = new Dictionary<string, object>
            {
                { "node_param" , datas},
            };

        SingletonMonoBehaviour<NetworkManager>.Instance.Connect<NodeDataMem1210>(ConnectionCode.mem1210, param, (NodeDataMem1210 Success) =>
        {
            // QID_OR is incremented only after a successful response.
            SingletonMonoBehaviour<UserData>.Instance.QID_OR += 1;
            Subepisode.Questmaincontroller.UpdateUnreadSubquest(Success.memory_unread_list);
             SingletonMonoBehaviour<SceneController>.Instance.Footer.GetComponent<FooterVer2>().InitMenuButtonAlertIcon();
        }
        , true);
    }
}
