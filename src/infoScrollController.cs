/*
 * Builds the notice list. InfoSetInit stores the inf1110 data and starts a coroutine that
 * instantiates one ScrollPrefab per web_info_list entry under NodeContent and passes each entry to
 * that clone's infoContentNode. InfoUpdate can watch the vertical scroll position and run a
 * callback while it is below a given threshold.
 */
using PrideTor;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class infoScrollController : MonoBehaviour
{
    [SerializeField]
    [Tooltip("生成する中身")]
    [Header("GameObject")]
    private GameObject ScrollPrefab;

    [SerializeField]
    [Tooltip("中身を入れるObject")]
    private GameObject NodeContent;

    [SerializeField]
    [Tooltip("詳細モーダル（現在は使ってないが一応）")]
    private GameObject NodeContentModalPrefab;

    private ScrollRect scrollrect;

    private Scrollbar scrollbar;

    NodeDataINF1110 InfoData = new NodeDataINF1110();

    private string UrlBase = Config.WEBROOT+ "resources/";

    public void InfoSetInit(NodeDataINF1110 info)
    {
        InfoData = info;
        StartCoroutine(InfoSetItem(ScrollPrefab,NodeContent.transform));
    }

    private void InfoUpdate(float scrollPos,System.Action update = null)
    {
        scrollrect = GetComponent<ScrollRect>();
        // Find returns the first active object with this name in the scene; if none exists,
        // GetComponent on null throws.
        scrollbar = GameObject.Find("Scrollbar Vertical").GetComponent<Scrollbar>();

        // The callback fires on each change of position while it is below scrollPos (1 is the top,
        // 0 the bottom), e.g. scrollPos 0.1 triggers near the bottom; update is called without a
        // null check.
        this.ObserveEveryValueChanged(_ => scrollrect.verticalNormalizedPosition)
                .Where(x => scrollPos > scrollrect.verticalNormalizedPosition)
                .Subscribe(_ =>
                {
                    update();
                })
                .AddTo(this);
    }

    IEnumerator InfoSetItem(GameObject scrollItem, Transform parent)
    {
        foreach (var item in InfoData.web_info_list)
        {
            // worldPositionStays false keeps the prefab's local layout under the parent.
            var item1110 = Instantiate(scrollItem, parent, false);
            var content1110 = item1110.GetComponent<infoContentNode>();
            content1110.SetItem(item);
        }

        // There is no yield inside the loop, so every row is created in a single frame.
        yield break;
    }
}
