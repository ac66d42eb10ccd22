/*
 * Clones a template button under a parent and fills the copy from one special-shop record: title,
 * message, a period built from open and close Unix times, and a banner loaded asynchronously.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SPShopButton : MonoBehaviour
{
    [SerializeField] Text txtShopTitle;
    [SerializeField] Text txtShopMessage;
    [SerializeField] Text txtShopLimit;
    [SerializeField] RawImage imgShopIcon;
    [SerializeField] Button spShopBtn;
    [SerializeField] Transform parent;

    public void SetSpShopBtn(NodeDataSHP1120.SPShopList data,Action clickAction = null)
    {
        // Each call adds one more button; the template must carry an SPShopButton, because its
        // fields are filled on the clone's own component.
        Button newBtn = Instantiate(spShopBtn, parent);
        var btn = newBtn.GetComponent<SPShopButton>();

        //名前
        btn.txtShopTitle.SetText(data.name);

        //詳細
        btn.txtShopMessage.SetText(data.message);

        //開始・終了時間
        var star_time = UnixTime.FromUnixTime(data.open_data);
        var end_time = UnixTime.FromUnixTime(data.close_data);


        // バナー画像
        CachedWWWLoader.Load(data.banner_url, (www) =>
        {
            // The texture is assigned only when the load reports no error; otherwise the icon
            // keeps its prefab image.
            if (string.IsNullOrEmpty(www.error))
            {
                btn.imgShopIcon.texture = www.textureNonReadable;
            }
        }, null);
        // Both dates use GetDataTime's default date-only format.
        btn.txtShopLimit.SetText("期間 ： {0} ～ {1} ", HexColorChange.GetDataTime(star_time), HexColorChange.GetDataTime(end_time));

        newBtn.onClick.AddListener(() =>
        {
            clickAction?.Invoke();
        });

        newBtn.gameObject.SetActive(true);
    }
}
