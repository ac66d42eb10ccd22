/*
 * Displays a banner image downloaded from the web root's resources folder on a RawImage, and opens
 * the banner's link when clicked. UpdateItem starts the download and stores the link. The image
 * stays invisible from Awake until a successful load fades it in over half a second. Textures are
 * destroyed before each replacement and when the object is destroyed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// CPアドバタイズ 画像バナー
/// </summary>
[RequireComponent(typeof(RawImage))]
public class BannerButton : MonoBehaviour
{
    RawImage bannerImage;

    string Link;
    public GameObject CanvasObject;
    public GameObject Webviewpopup;

    public static string UrlBase
    {
        get { return Config.WEBROOT + "resources/";}
    }

    void Awake()
    {
        bannerImage = GetComponent<RawImage>();
        // A zero-duration fade hides the image at once, so nothing shows before a texture arrives.
        bannerImage.CrossFadeAlpha(0f, 0f, true);
    }

    void Start()
    {
        CanvasObject = GameObject.Find("CanvasMainPage");
    }

    void Update()
    {

    }

    void OnDestroy()
    {
        UnloadTexture();
    }

    /// <summary>
    /// バナーを設定する
    /// </summary>
    /// <param name="data"></param>
    public void UpdateItem(BannerData data)
    {
        // Coroutines cannot start on an inactive object, so the download is skipped there while
        // the link is still stored.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(LoadTextureCorutine(BannerButton.UrlBase + data.image));
        }
        Link = data.link;
    }

    private IEnumerator LoadTextureCorutine(string url)
    {
        yield return CachedWWWLoader.Load(url, www =>
        {
            UnloadTexture();

            if (string.IsNullOrEmpty(www.error))
            {
                if(bannerImage.texture)
                {
                    var t = bannerImage.texture;
                    bannerImage.texture = null;
                    
                    Destroy(t);
                }

                bannerImage.texture = www.textureNonReadable;
                bannerImage.texture.filterMode = FilterMode.Bilinear;
                bannerImage.texture.wrapMode = TextureWrapMode.Clamp;
                bannerImage.CrossFadeAlpha(1f, 0.5f, true);
            }
        });
    }

    private void UnloadTexture()
    {
        if (bannerImage.texture != null)
        {
            Destroy(bannerImage.texture);
            bannerImage.texture = null;
        }
    }

    /// <summary>
    /// クリック時
    /// </summary>
    public void OnClickBanner()
    {
        SceneController.Instance.JumpLink(Link);
    }
}
