/*
 * Runs the gem shop screen. GemDisplayInit sets up the fee-check button and the paid/free gem
 * labels, then keeps them in step with the header's gem counter. ScrollViewActive and
 * BtnContainerActive switch between the item list and the button menu. Disabling the component
 * always returns to the menu.
 */
using UnityEngine;                            //MonoBehaviour使いたいので
using UnityEngine.UI;
using UniRx;

/// <summary>
/// ジェムショップの表示を制御するクラス
/// </summary>
public class ShopGemDisplay : MonoBehaviour
{
    public GameObject prefabScrollItem;
    public GameObject ScrollView;
    public GameObject objScrollContent; //スクロール内のcontent
    public GameObject objBtnContent; //ボタンのcontent

    [SerializeField, Tooltip("AndAppのときのみ表示するバナー")] private RawImage imgEvraNixBanner = null;
    [SerializeField] private RectTransform ViewPoint = null;
    [SerializeField] private GameObject btnContainer = null;
    [SerializeField] private Text[] gemuCount = null;//有償・無償ジェム数
    private Text headerGemuCount;
    [SerializeField] private Transform gemBG = null;
    [SerializeField] private Button btnFeeCheck = null;//課金額確認ボタン

    public GameObject BtnContainer
    {
        get { return btnContainer; }
    }

    [SerializeField]
    private Button btnBack
    {
        // Reads the Header singleton's back button on each access, so the button is never cached
        // here.
        get { return SingletonMonoBehaviour<Header>.Instance.BackButton; }
    }

    private void Awake()
    {
    }

    private void OnDisable()
    {
        // Resets to the button menu, so a reopened shop starts there.
        BtnContainerActive();
    }

    public void GemDisplayInit(BannerData bannerData = null)
    {
        imgEvraNixBanner.gameObject.SetActive(false);
        // With AgeCheck 1 the fee button is hidden, and the gem background moves to x = 0 to fill
        // the freed space.
        if (EncryptedPlayerPrefs.GetInt("AgeCheck") == 1)
        {
            btnFeeCheck.gameObject.SetActive(false);
            Vector3 position = gemBG.localPosition;
            position.x = 0f;
            gemBG.localPosition = position;
        }
        // Each call to GemDisplayInit adds one more listener to btnFeeCheck.
        HexColorChange.ButtonAddListener(btnFeeCheck, (UnityEngine.Events.UnityAction)(() => OnClickFeeCheck()), 1f);
        gemuCount[0].SetText("有償:{0}", SingletonMonoBehaviour<UserData>.Instance.Nodehead.crystal);
        gemuCount[1].SetText("無償:{0}", SingletonMonoBehaviour<UserData>.Instance.Nodehead.crystal_free);

        // Needs an active object named exactly "Txt Gem Count" in the scene. Otherwise Find
        // returns null and GetComponent throws.
        headerGemuCount = GameObject.Find("Txt Gem Count").GetComponent<Text>();

        //ヘッダーのジェム数の変化を監視
        var headerCount = headerGemuCount.ObserveEveryValueChanged(x => x.text);
        headerCount.Subscribe(_ =>
        {
            gemuCount[0].SetText("有償:{0}", SingletonMonoBehaviour<UserData>.Instance.Nodehead.crystal);
            gemuCount[1].SetText("無償:{0}", SingletonMonoBehaviour<UserData>.Instance.Nodehead.crystal_free);
        }).AddTo(this);
    }

    private void OnClickFeeCheck()
    {
        // AgeCheck 1 shows only the monthly total, and 2 also shows the remaining limit. Any other
        // value shows nothing.
        if (EncryptedPlayerPrefs.GetInt("AgeCheck") == 1)
        {
            ModalWindow.ModalOk("課金額確認", string.Format("月間合計課金額{0}円", SingletonMonoBehaviour<UserData>.Instance.MonthTotalFee), null);
            return;
        }
        if (EncryptedPlayerPrefs.GetInt("AgeCheck") == 2)
        {
            ModalWindow.ModalOk("課金額確認", string.Format("月間合計課金額{0}円", SingletonMonoBehaviour<UserData>.Instance.MonthTotalFee) + string.Format("\n購入制限まで{0}円", SingletonMonoBehaviour<UserData>.Instance.MonthLimitCountFee()), null);
            return;
        }
    }

    public void ScrollViewActive()
    {
        ScrollView.SetActive(true);
        btnContainer.SetActive(false);
        // Drops the back button's runtime listeners while the list is open.
        btnBack.onClick.RemoveAllListeners();
    }

    public void BtnContainerActive()
    {
        ScrollView.SetActive(false);
        btnContainer.SetActive(true);
    }
}
