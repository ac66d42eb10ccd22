/*
 * Fills a scrolling list with one prefab row per message string and reports the clicked row's
 * index to a caller-supplied action. The close button gets its own separate action.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ArcadeVer2MessagePopup : PopupBase
{
	public Text txtTitle;
	public GameObject prefabScrollItem;
	public GameObject scrollContent;
	public Button btnClose;

    #region ボタンイベント

    /// <summary>
    /// ボタンを押した時のイベントを設定
    /// </summary>
    public void SettingBtnCloseEvent(System.Action someBtnEvent)
    {
        btnClose.onClick.RemoveAllListeners();
        btnClose.onClick.AddListener(() =>
            {
                someBtnEvent();
            });

	}

    #endregion

    /// <summary>
    /// 指定された情報を元にビュー設定を行い選択時の処理を設定を行う
    /// </summary>
    public void ViewSetting(string someTitle, List<string> someMessageList, System.Action<int> someSelectMessage)
    {
        txtTitle.SetText(someTitle);
        
        // The old rows are destroyed at the end of the frame before the new ones are added, and no
        // list of the rows is kept.
        foreach (Transform obj in scrollContent.transform)
        {
            Destroy(obj.gameObject);
        }
		
		for (int i = 0; i < someMessageList.Count; i++)
		{
			var scrollObj = Instantiate(prefabScrollItem);
			scrollObj.transform.SetParent(scrollContent.transform, false);
			scrollObj.transform.localPosition = new Vector3(0f, 0f, 0f);
			scrollObj.transform.localScale = new Vector3(1f, 1f, 1f);
			var scrollItem = scrollObj.GetComponent<ArcadeVer2MessagePopupScrollItem>();
			scrollItem.serialNumber = i;
			scrollItem.txtMessage.SetText(someMessageList[i]);
            // Messages longer than 10 characters get font size 22 and shorter ones keep the
            // prefab's size. For example, an 11-character message shrinks but a 10-character one
            // does not.
            if (someMessageList[i].Length > 10)
            {
                scrollItem.txtMessage.fontSize = 22;
            }
			// serialNumber is the message's index, so clicking the third row passes 2.
			scrollItem.btnMessage.onClick.AddListener(() => { someSelectMessage(scrollItem.serialNumber); });
			scrollObj.SetActive(true);
		}
    }
}
