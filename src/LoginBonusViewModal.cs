/*
 * Shows one login bonus list, with the message as its title and one cell per rewarded day,
 * stamping the days before today. Init hands today's cell back to the caller, or null when no cell
 * matches period_num. EffectStart plays an effect and a sound at a given cell, then calls back
 * once the effect's duration has passed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoginBonusViewModal : MonoBehaviour
{
    [SerializeField]
    private Text txtLoginBonusTitle;
    [SerializeField]
    private GameObject objItemParent;
    [SerializeField]
    private GameObject objItemPrefab;

    [SerializeField]
    private EffectController effectController;

    [SerializeField]
    private List<Sprite> itemSpriteList;

    private LoginBonusList loginbonusList = new LoginBonusList();
    private string runEffectName = "effect400";

    public void Init(bool someType, LoginBonusList someLoginBonusList, System.Action<GameObject> someEndAction)
    {
        loginbonusList = someLoginBonusList;

        txtLoginBonusTitle.SetText(someLoginBonusList.message);

        GameObject tmpTodayObject = null;

        int max = 0;

        // A cell is made only when the day is higher than every earlier one, so a repeated or
        // lower day is skipped; for days 1, 1, 2 only two cells appear.
        foreach (var reward in loginbonusList.reward)
        {
            if (max < reward.days)
            {
                var createItem = Instantiate(objItemPrefab) as GameObject;
                createItem.SetActive(true);
                createItem.transform.localScale = new Vector3(1f, 1f, 1f);
                createItem.transform.SetParent(objItemParent.transform, false);

                max = reward.days;

                // Days before period_num start out stamped, while today's stamp is left for the
                // scene's stamp animation.
                createItem.GetComponent<LoginBonusViewModalChildObject>().Init(reward.days, GetItemSprite(reward.item_type, reward.item_id), (loginbonusList.period_num > max ? true : false), reward);
                if ((loginbonusList.period_num) == max)
                {
                    tmpTodayObject = createItem;
                }
            }
        }

        someEndAction(tmpTodayObject);
    }

    private Sprite GetItemSprite(string someItemType, int someItemId)
    {
        return ItemDataManager.Instance.GetImage(someItemType, someItemId);
    }

    public void EffectStart(Transform someEffectPosObject, System.Action someEndAction)
    {
        StartCoroutine(EffectRun(someEffectPosObject, () => { someEndAction(); }));
    }

    private IEnumerator EffectRun(Transform someEffectPosObject, System.Action someEndAction)
    {
        var tmpEffectPos = new Vector3(someEffectPosObject.position.x, someEffectPosObject.position.y, someEffectPosObject.position.z);
        effectController.PlayEffect(runEffectName, 1f, 0f, tmpEffectPos);
        SoundManager.Instance.PlaySE("se120b");
        // Waits as long as the effect named runEffectName lasts, as reported by the
        // EffectController singleton.
        yield return new WaitForSeconds(EffectController.Instance.EffectTime(runEffectName));

        someEndAction();
    }

}
