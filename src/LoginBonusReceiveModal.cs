/*
 * Shows the rewards received for today. Init builds one item cell per reward under the item
 * parent, plus a colored text line naming each item and its count. Fixed lines follow, saying the
 * rewards were received and sent to the present box. The OK button runs the caller's action at
 * most once, however often it is clicked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class LoginBonusReceiveModal : MonoBehaviour
{
    [SerializeField]
    private Text txtTitle;
    [SerializeField]
    private Text txtMain;
    [SerializeField]
    private GameObject objItemParent;
    [SerializeField]
    private GameObject objItemPrefab;
    [SerializeField]
    private Button btnOK;

    [SerializeField]
    private List<Sprite> itemSpriteList;

    private bool flagButtonEventRun;

    private List<LoginBonusList.Reward> rewardList;

    public void Init(List<LoginBonusList.Reward> someRewardList, Action someButtonAction)
    {
        rewardList = someRewardList;

        btnOK.onClick.AddListener(() => 
        {
            // The flag is never cleared, so repeated clicks during closing cannot rerun the
            // action.
            if (flagButtonEventRun) { return; }
            flagButtonEventRun = true;
            someButtonAction();
        });

        string text = string.Empty;

        foreach (var item in rewardList)
        {
            var createItem = Instantiate(objItemPrefab) as GameObject;
            createItem.SetActive(true);
            createItem.transform.localScale = new Vector3(1f, 1f, 1f);
            createItem.transform.SetParent(objItemParent.transform, false);
            // Day 0 leaves the cell's day label blank, and false keeps its stamp hidden.
            createItem.GetComponent<LoginBonusViewModalChildObject>().Init(0, GetItemSprite(item.item_type, item.item_id), false, item);
            text += string.Format("<color=#C5BD9EFF>{0}×{1}</color>\n", ItemType.GetItemName(item.item_type, item.item_id), item.item_count);
        }

        text += "<color=#C5BD9EFF>受け取りました</color>\n";
        text += "<color=#41C7F8FF>プレゼントボックスに送られます</color>";

        txtTitle.SetText("ログインボーナス受取");
        txtMain.SetText(text);
    }

    private Sprite GetItemSprite(string someItemType, int someItemId)
    {
        return ItemDataManager.Instance.GetImage(someItemType, someItemId);
    }
}
