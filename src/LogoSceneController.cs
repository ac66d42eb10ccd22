/*
 * Plays the splash sequence on this object's Image, then leaves for the next scene. A chain fades
 * the first logo in after half a second, holds it, and fades it out. It then shows the second
 * logo, holds it for three seconds, and fades it out. Finishing the chain, or a click once the
 * first logo has started, ends the splash. NextScene stores the launch URL query in the Receiver
 * object and goes to login when the query is non-empty, otherwise to the title.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LogoSceneController : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    [Header("スプラッシュロゴ")]
    [Tooltip("callarix Sprite")]
    Sprite logo1Sprite;
    [SerializeField]
    [Tooltip("garnovel Sprite")]
    Sprite logo2Sprite;

    /// <summary>
    /// Set to true in the first logo's init callback, so clicks before that logo appears are
    /// ignored.
    /// </summary>
    private bool isStartWait = false;
    GoTweenChain splashTween;

    //効果音
    public const string VOICE_1 = "voice_op_006";
    public const string VOICE_2 = "voice_op_007";
    public const string VOICE_3 = "voice_op_008";
    public const string VOICE_4 = "voice_op_009";
    public const string VOICE_5 = "voice_op_010";

    // Start is called before the first frame update
    void Start()
    {
        //効果音
        string[] voiceName = { VOICE_1, VOICE_2, VOICE_3, VOICE_4, VOICE_5 };
        // Random.Range with integer bounds excludes the upper bound, so any of the five names can
        // be picked.
        string selectedVoice = voiceName[Random.Range(0, voiceName.Length)];

        Image logoImage = this.GetComponent<Image>();
        // White with zero alpha, so the fades change only transparency.
        Color colorTrans = new Color(1, 1, 1, 0);
        Color colorOpaque = Color.white;

        //1枚目を透明にしておく
        logoImage.color = colorTrans;

        // 1枚目
        GoTween logoImage1 = new GoTween(logoImage, 1, new GoTweenConfig().colorProp("color", colorOpaque).onInit(action => { 
            // onInit runs when the tween starts, so the sprite swap happens just as the fade
            // begins.
            logoImage.sprite = logo1Sprite;
            isStartWait = true;
        }));

        
        // 2枚目
        GoTween logoImage2 = new GoTween(logoImage, 0.2f, new GoTweenConfig().colorProp("color", colorOpaque).onInit(action =>
        {
            logoImage.sprite = logo2Sprite;
        }));

        // 1枚目のアルファアウト
        GoTween logoAlphaOut1 = new GoTween(logoImage, 1, new GoTweenConfig().colorProp("color", colorTrans));

        //2枚目のアルファアウト
        GoTween logoAlphaOut2 = new GoTween(logoImage, 0.2f, new GoTweenConfig().colorProp("color", colorTrans));

        splashTween = new GoTweenChain();

        //1枚目起動待機
        splashTween.appendDelay(0.5f);

        //1枚目のゴー開始
        splashTween.append(logoImage1);

        //1枚目 保持時間
        splashTween.appendDelay(1f);
        
        //1枚目 アルファアウト
        splashTween.append(logoAlphaOut1);
        
        //2枚目のゴー開始
        splashTween.append(logoImage2);
        
        //2枚目 保持時間
        splashTween.appendDelay(3f);

        //全部のロゴ用意できたのでフェードアウトアウト
        splashTween.append(logoAlphaOut2);

        splashTween.play();
        splashTween.setOnCompleteHandler(action =>
        {
            NextScene();
        });
    }

    public void OnPointerClick(PointerEventData data)
    {
        if (EvraNixInit() && isStartWait && splashTween != null)
        {
            // A click skips the rest of the sequence; NextScene clears splashTween, so the null
            // check blocks later clicks.
            splashTween.complete();
            NextScene();
        }
    }

    private void NextScene()
    {
        splashTween.destroy();
        splashTween = null;

        //Receiver初期化する
        Debug.Log("ReceiverFindTry");
        Receiver receiver = GameObject.Find("Receiver").GetComponent<Receiver>();
        if (receiver == null)
        {
            Debug.Log("ReceiverGetFailed");
        }
        else
        {
            Debug.Log("ReceiverFindEnd");
        }
            
        // The query from the launching custom URL scheme decides which scene comes next.
        string str = CustomUrlSchemeAndroid.GetLaunchedUrlQuery();
        receiver.Argument = str;

        if (receiver.Argument != null && receiver.Argument != string.Empty)
        {
            //起動したキーワードがあればタイトルをスルーしてログインへ飛ばす
            Debug.Log("GotoLogin");
            SceneController.Instance.GotoNextScene(SceneName.LOGIN);
        }
        else
        {
            Debug.Log("GotoTitle");
            SceneController.Instance.GotoNextScene(SceneName.TITLE);
        }
    }

    void Update()
    {
        
    }
    bool EvraNixInit()
    {
        return true;
    }

    
}
