/*
 * Fills one notice row from a WebInfoList entry and opens its detail modal when tapped. SetItem
 * sets the title and open date, shows the body in the row only when it is 10000 characters or
 * fewer, keeps the full body, starts loading the main image and wires the button to OnInfoButton.
 * OnInfoButton builds an InfoContentModal from the prefab with the stored title, body and both row
 * textures; close calls ModalWindow.SetClose and jump calls SceneController.JumpLink. The row
 * slides in from the right once its image has loaded.
 */
using PrideTor;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class infoContentNode : MonoBehaviour
{
    [SerializeField]
    private GameObject NodeContentModalPrefab;

    [SerializeField]
    private Text txtTitle;

    [SerializeField]
    private Text txtOpenTime;

    [SerializeField]
    private Text txtMainInfo;


    [SerializeField]
    private Button btnGoEvents;

    [SerializeField]
    private RawImage imgInfoMain;

    [SerializeField]
    private RawImage imgInfoLink;

    [SerializeField]
    private Transform contentNodeRect;

    private string UrlBase = Config.WEBROOT + "resources/";

    private string contentMainString;
    
    /// <summary>
    /// お知らせスクロールに中身を入れ込む
    /// </summary>
    /// <param name="infodata"></param>
    public void SetItem(WebInfoList infodata)
    {
        this.txtTitle.SetText(infodata.subject);

        // Longer bodies are kept but not shown in the row; the modal lays them out in pieces.
        if (infodata.content.Length > 10000)
        {
            contentMainString = infodata.content;
        }
        else
        {
            this.txtMainInfo.SetText(infodata.content);
            contentMainString = infodata.content;
        }


        this.txtOpenTime.SetText(infodata.open_date);

        LoadTextureSet(infodata.content_image, imgInfoMain);

        btnGoEvents.onClick.AddListener(() =>
        {
            OnInfoButton(infodata.link);
        });

        Debug.Log("InfoItem Set Success!!");
    }


    /// <summary>
    /// お知らせを開く
    /// </summary>
    private void OnInfoButton(string link)
    {
        // The title is read back from the Text that SetItem filled.
        var contentTitle = txtTitle.text;
        var contentText = contentMainString;

        GameObject modal = ModalWindow.ModalObject(NodeContentModalPrefab, "Modal BG", "Modal Main");

        var inModalController = modal.GetComponent<InfoContentModal>();

        // imgInfoLink is not loaded by this class; when its texture is null, InfoInit hides the
        // link image.
        inModalController.InfoInit(contentTitle,contentText,imgInfoMain.texture,imgInfoLink.texture, () =>
        {
            ModalWindow.SetClose(modal);
        },()=> 
        {
            SingletonMonoBehaviour<SceneController>.Instance.JumpLink(link);
        });
    }

    /// <summary>
    /// テクスチャを入れる
    /// </summary>
    /// <param name="url"></param>
    /// <param name="sometexture"></param>
    private void LoadTextureSet(string url, RawImage sometexture)
    {
        StartCoroutine(LoadTextureSeting(url, sometexture));
    }

    private IEnumerator LoadTextureSeting(string url, RawImage rawImage)
    {
        Debug.Log("画像 : " + (UrlBase + url));

        // The row is moved 1000 units right and the image is made transparent at once; both are
        // restored only in the success branch, so after a load error the row stays shifted and the
        // image stays hidden.
        var originalPos = contentNodeRect.localPosition;

        rawImage.CrossFadeAlpha(0f, 0f,true);

        contentNodeRect.localPosition = new Vector3(originalPos.x + 1000, originalPos.y);

        // The slide is built here but added to Go only after the texture is set.
        GoTween moveTween = new GoTween(contentNodeRect, 0.5f,
               new GoTweenConfig()
               .setEaseType(GoEaseType.QuintOut)
               .localPosition(new Vector3(originalPos.x, originalPos.y)),
               (tweenEnd) =>
               {
               });

        // The full URL is Config.WEBROOT + "resources/" + url.
        yield return CachedWWWLoader.Load(UrlBase + url, (www) =>
        {
            if (string.IsNullOrEmpty(www.error))
            {
                rawImage.texture = www.textureNonReadable;
                rawImage.texture.filterMode = FilterMode.Bilinear;
                rawImage.texture.wrapMode = TextureWrapMode.Clamp;
                Go.addTween(moveTween);
                rawImage.CrossFadeAlpha(1, 0.2f,true);
            }
            else
            {
                Debug.LogWarningFormat("{0}", www.error);
            }
        });
    }
}
