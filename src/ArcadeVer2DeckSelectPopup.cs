/*
 * Builds a scrolling list of the user's decks from the UserData singleton and passes the clicked
 * deck to a caller-supplied action. The persistent bool viewDeckType chooses which of two deck
 * groups is listed and which indicator image is shown. Calling ViewSetting with someInit false
 * redraws whatever group viewDeckType currently holds. Each call destroys the old rows and
 * instantiates one prefab row per matching deck.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ArcadeVer2DeckSelectPopup : PopupBase
{
    public List<GameObject> scrollItemList = new List<GameObject>();
    
	public Text txtTitle;
	public GameObject prefabScrollItem;
	public GameObject scrollContent;
	public Button btnClose;
    public Button btnStructureDeck;
    public Image imgStructure;
    public Button btnBasicDeck;
    public Image imgBasic;

    /// <summary>
    /// true lists decks with deck_id 200 or above; false lists those below 200.
    /// </summary>
    public bool viewDeckType;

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

    /// <summary>
    /// ストラクチャーデッキボタンを押した時のイベントを設定
    /// </summary>
    public void SettingBtnStructureDeckEvent(System.Action someBtnEvent)
    {
        btnStructureDeck.onClick.RemoveAllListeners();
        btnStructureDeck.onClick.AddListener(() =>
            {
                someBtnEvent();
            });
    }

    /// <summary>
    /// ベーシックデッキボタンを押した時のイベントを設定
    /// </summary>
    public void SettingBtnBasicDeckEvent(System.Action someBtnEvent)
    {
        btnBasicDeck.onClick.RemoveAllListeners();
        btnBasicDeck.onClick.AddListener(() =>
            {
                someBtnEvent();
            });
    }

    #endregion

    /// <summary>
    /// 指定された情報を元にビュー設定を行い選択時の処理を設定を行う
    /// </summary>
    public void ViewSetting(string someTitle, bool someInit, System.Action<UserDeckData> someSelectDeck)
    {
        txtTitle.SetText(someTitle);
        
        // Destroy is deferred to the end of the frame, so the old rows are still children while
        // the new ones are added in this call.
        foreach (Transform obj in scrollContent.transform)
        {
            Destroy(obj.gameObject);
        }
        scrollItemList.Clear();
        scrollItemList = new List<GameObject>();

        int serialNumber = 0;
        List<UserDeckData> viewList = new List<UserDeckData>();

        // 初期表示
        if (someInit)
        {
            // On first display the group follows the current deck, e.g. NowSelectDeckID 150 gives
            // false and 200 gives true.
            viewDeckType = SingletonMonoBehaviour<UserData>.Instance.NowSelectDeckID < 200 ? false : true;
        }

        // The 200-and-above group is further limited to decks whose NowCardNumber() is exactly 10.
        // The lower group has no card-count filter.
        viewList = viewDeckType ? SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.FindAll(data => data.deck_id >= 200 && data.NowCardNumber() == 10) : SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.FindAll(data => data.deck_id < 200);
        foreach (var data in viewList)
        {
            var scrollObj = Instantiate(prefabScrollItem);
            scrollObj.transform.SetParent(scrollContent.transform, false);
            scrollObj.transform.localPosition = new Vector3(0f, 0f, 0f);
            scrollObj.transform.localScale = new Vector3(1f, 1f, 1f);
            var scrollItem = scrollObj.GetComponent<ArcadeVer2DeckSelectPopupScrollItem>();
			scrollItem.userDeckData = data;
			scrollItem.txtDeckName.SetText(scrollItem.userDeckData.deck_name);
			// scrollItem is a fresh variable per iteration and its userDeckData is read at click
			// time, so each row reports its own deck.
			scrollItem.btnDeckSelect.onClick.AddListener(() => { someSelectDeck(scrollItem.userDeckData); });
            scrollObj.SetActive(true);
            scrollItemList.Add(scrollObj);
            serialNumber += 1;
        }

        // Exactly one of the two indicator images is visible, matching viewDeckType.
        imgStructure.gameObject.SetActive(viewDeckType ? true : false);
        imgBasic.gameObject.SetActive(viewDeckType ? false : true);
    }
}
