/*
 * Shows a player's profile in a modal window. Init sends request prf1110 and, in its success
 * callback, stores the response in nodeDataPrf1110 and then fills the view, wires the buttons and
 * opens the window. The view covers the grade badge, trophy and win counts, per-job win bars and
 * levels, a favorite card and the main deck. Every button click passes through
 * ButtonEventAcceptance, whose flagBtnEventRun gate lets only one action run until a handler
 * clears it. On the player's own profile a rename popup sends request usr1220 and updates the
 * shown name when the server reports success.
 */
using PrideTor;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ProfileModal : MonoBehaviour
{
  [SerializeField]
  private GameObject cardImageUi;
  [SerializeField]
  private GameObject cardDetailModal;
  [SerializeField]
  private GameObject renameModal;
  [SerializeField]
  private Button btnClose;
  [SerializeField]
  private ScrollRect scrollRect;
  [SerializeField]
  private Text txtUserName;
  [SerializeField]
  private Text txtUserId;
  [SerializeField]
  private Text txtContactId;
  [SerializeField]
  private Image imgGrade;
  [SerializeField]
  private Image imgGradeLegend;
  [SerializeField]
  private Text txtTrophyCount;
  [SerializeField]
  private Text txtWinCount;
  [SerializeField]
  private NumberUI numberGradeCount;
  [SerializeField]
  private List<GameObject> objMainDeckCardParentList = new List<GameObject>();
  [SerializeField]
  private Text[] cardLevels = new Text[10];
  /// <summary>
  /// SettingButtonEvent wires indexes 0 to 9 directly, so this list needs at least ten buttons.
  /// </summary>
  [SerializeField]
  private List<Button> btnMainDeckCardList = new List<Button>();
  /// <summary>
  /// Indexed by grade minus one, so grade 1 uses element 0 and grade 11 uses element 10.
  /// </summary>
  [SerializeField]
  private List<Sprite> gradeImageList = new List<Sprite>();
  [SerializeField]
  private Text txtFavoriteBase;
  [SerializeField]
  private GameObject objFavoriteCardParent;
  [SerializeField]
  private Button btnFavoriteCard;
  [SerializeField]
  private Button btnRename;
  [SerializeField]
  private Text txtWinDataBase;
  [SerializeField]
  private Text txtFighterWinCount;
  [SerializeField]
  private Image imgFighterWinCountBar;
  [SerializeField]
  private Text txtNinjaWinCount;
  [SerializeField]
  private Image imgNinjaWinCountBar;
  [SerializeField]
  private Text txtElfWinCount;
  [SerializeField]
  private Image imgElfWinCountBar;
  [SerializeField]
  private Text txtPriestWinCount;
  [SerializeField]
  private Image imgPriestWinCountBar;
  [SerializeField]
  private Text txtFighterLevel;
  [SerializeField]
  private Text txtNinjaLevel;
  [SerializeField]
  private Text txtElfLevel;
  [SerializeField]
  private Text txtPriestLevel;
  [SerializeField]
  private Text txtMainDeckBase;
  [SerializeField]
  private Text txtMainDeckCostBase;
  [SerializeField]
  private Text txtMainDeckCostAverage;
  /// <summary>
  /// Set just before a handler runs. While it is true, every further click is logged and ignored
  /// until a handler clears it again.
  /// </summary>
  private bool flagBtnEventRun;
  /// <summary>
  /// Replaced by the server response in Init. The view and button methods all read from it, so they
  /// must run after the response arrives.
  /// </summary>
  private NodeDataPrf1110 nodeDataPrf1110 = new NodeDataPrf1110();
  /// <summary>
  /// Chooses how SettingWinCountAndBar scales the four win bars.
  /// </summary>
  [SerializeField]
  private ProfileModal.GaugeType gaugeType;
  /// <summary>
  /// Created by ButtonEventRename and closed by the OK and Cancel handlers, which therefore rely on
  /// Rename having run first.
  /// </summary>
  private GameObject rename_modal;

  /// <summary>
  /// someUserCode is sent unchanged as the request's user_code. The window opens only inside the
  /// success callback.
  /// </summary>
  public void Init(string someUserCode = "")
  {
    this.ConnectPrf1110(someUserCode, (System.Action<NodeDataPrf1110>) (response =>
    {
      // The response is stored before the view and button methods run, because they read this
      // field. SetOpen comes last so the window appears already filled.
      this.nodeDataPrf1110 = response;
      this.SettingView();
      this.SettingButtonEvent();
      ModalWindow.SetOpen(this.gameObject);
    }));
  }

  private void SettingView()
  {
    TextExtensions.SetText(this.txtUserName, this.nodeDataPrf1110.name);
    // The contact ID appears only on the current user's own profile. Its value comes from the
    // "support_code" preference and stays empty when that key is absent.
    if (SingletonMonoBehaviour<UserData>.Instance.USER_CODE == this.nodeDataPrf1110.user_code)
    {
      this.txtContactId.gameObject.SetActive(true);
      string str = string.Empty;
      if (PlayerPrefs.HasKey("support_code"))
        str = EncryptedPlayerPrefs.GetString("support_code");
      TextExtensions.SetText(this.txtContactId, "ID:{0}", (object) str);
    }
    else
      this.txtContactId.gameObject.SetActive(false);
    // Grade 0 keeps the prefab's badge sprite.
    if (this.nodeDataPrf1110.grade != 0)
      this.imgGrade.sprite = this.gradeImageList[this.nodeDataPrf1110.grade - 1];
    // Grade 11 shows point_l and every other grade shows point.
    TextExtensions.SetText(this.txtTrophyCount, this.nodeDataPrf1110.grade == 11 ? this.nodeDataPrf1110.point_l : this.nodeDataPrf1110.point);
    TextExtensions.SetText(this.txtWinCount, this.nodeDataPrf1110.win_num);
    // Maps grade to the number shown beside the badge: grade 1 shows 10, grade 10 shows 1, grade
    // 11 shows 0. Grade 0 keeps the prefab's number.
    if (this.nodeDataPrf1110.grade != 0)
      this.numberGradeCount.Number = new List<int>()
      {
        10,
        9,
        8,
        7,
        6,
        5,
        4,
        3,
        2,
        1,
        0
      }[this.nodeDataPrf1110.grade - 1];
    // Grade 11 maps to 0, so the number is hidden and the legend image shown. Neither object is
    // switched back here, so other grades rely on the prefab's initial state.
    if (this.numberGradeCount.Number == 0)
    {
      this.numberGradeCount.gameObject.SetActive(false);
      this.imgGradeLegend.gameObject.SetActive(true);
    }
    // Each section is built only when its data is present. The deck is skipped when card_map is
    // null.
    if (this.nodeDataPrf1110.favorite_card_id != 0)
      this.CreateFavoriteCard();
    if (this.nodeDataPrf1110.total_win_job != null)
      this.SettingWinCountAndBar();
    if (this.nodeDataPrf1110.card_map == null)
      return;
    this.CreateMainDeckCard();
  }

  /// <summary>
  /// Gathers win counts and job levels into fixed slots in the order fighter, ninja, elf, priest. A
  /// job missing from the response stays 0, and a repeated job keeps its last entry.
  /// </summary>
  private void SettingWinCountAndBar()
  {
    List<int> intList1 = new List<int>()
    {
      0,
      0,
      0,
      0
    };
    List<int> intList2 = new List<int>()
    {
      0,
      0,
      0,
      0
    };
    foreach (JobWinData jobWinData in this.nodeDataPrf1110.total_win_job)
    {
      // Enum.Parse throws for a job_type string that is not a JOB_TYPE name. The default case only
      // handles parsed values outside the four jobs.
      switch ((JOB_TYPE) Enum.Parse(typeof (JOB_TYPE), jobWinData.job_type))
      {
        case JOB_TYPE.FIGHTER:
          intList1[0] = jobWinData.win;
          intList2[0] = jobWinData.job_lv;
          continue;
        case JOB_TYPE.NINJA:
          intList1[1] = jobWinData.win;
          intList2[1] = jobWinData.job_lv;
          continue;
        case JOB_TYPE.ELF:
          intList1[2] = jobWinData.win;
          intList2[2] = jobWinData.job_lv;
          continue;
        case JOB_TYPE.PRIEST:
          intList1[3] = jobWinData.win;
          intList2[3] = jobWinData.job_lv;
          continue;
        default:
          Debug.Log((object) "ProfileModal : SettingWinCountAndBar : Switch Case Not Found!!".Yellow());
          continue;
      }
    }
    TextExtensions.SetText(this.txtFighterWinCount, intList1[0]);
    TextExtensions.SetText(this.txtNinjaWinCount, intList1[1]);
    TextExtensions.SetText(this.txtElfWinCount, intList1[2]);
    TextExtensions.SetText(this.txtPriestWinCount, intList1[3]);
    this.txtFighterLevel.text = intList2[0].ToString();
    this.txtNinjaLevel.text = intList2[1].ToString();
    this.txtElfLevel.text = intList2[2].ToString();
    this.txtPriestLevel.text = intList2[3].ToString();
    // Each bar shows its share of all wins. For example, wins of 30, 10, 0 and 10 give a total of
    // 50 and fills of 0.6, 0.2, 0 and 0.2. The zero check keeps a job with no wins at 0 even when
    // the total is 0.
    if (this.gaugeType == ProfileModal.GaugeType.NumberOfVictories)
    {
      float num = (float) (intList1[0] + intList1[1] + intList1[2] + intList1[3]);
      this.imgFighterWinCountBar.fillAmount = intList1[0] == 0 ? 0.0f : (float) intList1[0] / num;
      this.imgNinjaWinCountBar.fillAmount = intList1[1] == 0 ? 0.0f : (float) intList1[1] / num;
      this.imgElfWinCountBar.fillAmount = intList1[2] == 0 ? 0.0f : (float) intList1[2] / num;
      this.imgPriestWinCountBar.fillAmount = intList1[3] == 0 ? 0.0f : (float) intList1[3] / num;
    }
    else
    {
      // Here each bar is scaled against the largest count, so wins of 30, 10, 0 and 10 give fills
      // of 1, 0.333, 0 and 0.333. When all counts are 0, each equals the maximum of 0, so every
      // bar fills to 1.
      float num1 = 0.0f;
      foreach (int num2 in intList1)
      {
        if (num1 < num2)
          num1 = num2;
      }
      this.imgFighterWinCountBar.fillAmount = (float) intList1[0] == num1 ? 1f : (intList1[0] == 0 ? 0.0f : (float) intList1[0] / num1);
      this.imgNinjaWinCountBar.fillAmount = (float) intList1[1] == num1 ? 1f : (intList1[1] == 0 ? 0.0f : (float) intList1[1] / num1);
      this.imgElfWinCountBar.fillAmount = (float) intList1[2] == num1 ? 1f : (intList1[2] == 0 ? 0.0f : (float) intList1[2] / num1);
      this.imgPriestWinCountBar.fillAmount = (float) intList1[3] == num1 ? 1f : (intList1[3] == 0 ? 0.0f : (float) intList1[3] / num1);
    }
  }

  private void SettingButtonEvent()
  {
    this.btnClose.onClick.AddListener((UnityAction) (() => this.ButtonEventAcceptance(ProfileModal.ButtonType.Close)));
    // Without a favorite card the button gets no listener. With no parameters, OpenDetail falls
    // back to the favorite card.
    if (this.nodeDataPrf1110.favorite_card_id != 0)
      this.btnFavoriteCard.onClick.AddListener((UnityAction) (() => this.ButtonEventAcceptance(ProfileModal.ButtonType.OpenDetail)));
    // Renaming is offered only on the current user's own profile.
    if (SingletonMonoBehaviour<UserData>.Instance.USER_CODE == this.nodeDataPrf1110.user_code)
    {
      this.btnRename.gameObject.SetActive(true);
      this.btnRename.onClick.AddListener((UnityAction) (() => this.ButtonEventAcceptance(ProfileModal.ButtonType.Rename)));
    }
    else
      this.btnRename.gameObject.SetActive(false);
    // The lambda reads card_map[i] when the button is clicked, not when it is wired, so it sees
    // whatever list nodeDataPrf1110 holds at that moment.
    this.btnMainDeckCardList[0].onClick.AddListener((UnityAction) (() => this.ButtonEventAcceptance(ProfileModal.ButtonType.OpenDetail, new object[] { this.nodeDataPrf1110.card_map[0] })));
    this.btnMainDeckCardList[1].onClick.AddListener((UnityAction) (() => this.ButtonEventAcceptance(ProfileModal.ButtonType.OpenDetail, new object[] { this.nodeDataPrf1110.card_map[1] })));
    this.btnMainDeckCardList[2].onClick.AddListener((UnityAction) (() => this.ButtonEventAcceptance(ProfileModal.ButtonType.OpenDetail, new object[] { this.nodeDataPrf1110.card_map[2] })));
    this.btnMainDeckCardList[3].onClick.AddListener((UnityAction) (() => this.ButtonEventAcceptance(ProfileModal.ButtonType.OpenDetail, new object[] { this.nodeDataPrf1110.card_map[3] })));
    this.btnMainDeckCardList[4].onClick.AddListener((UnityAction) (() => this.ButtonEventAcceptance(ProfileModal.ButtonType.OpenDetail, new object[] { this.nodeDataPrf1110.card_map[4] })));
    this.btnMainDeckCardList[5].onClick.AddListener((UnityAction) (() => this.ButtonEventAcceptance(ProfileModal.ButtonType.OpenDetail, new object[] { this.nodeDataPrf1110.card_map[5] })));
    this.btnMainDeckCardList[6].onClick.AddListener((UnityAction) (() => this.ButtonEventAcceptance(ProfileModal.ButtonType.OpenDetail, new object[] { this.nodeDataPrf1110.card_map[6] })));
    this.btnMainDeckCardList[7].onClick.AddListener((UnityAction) (() => this.ButtonEventAcceptance(ProfileModal.ButtonType.OpenDetail, new object[] { this.nodeDataPrf1110.card_map[7] })));
    this.btnMainDeckCardList[8].onClick.AddListener((UnityAction) (() => this.ButtonEventAcceptance(ProfileModal.ButtonType.OpenDetail, new object[] { this.nodeDataPrf1110.card_map[8] })));
    this.btnMainDeckCardList[9].onClick.AddListener((UnityAction) (() => this.ButtonEventAcceptance(ProfileModal.ButtonType.OpenDetail, new object[] { this.nodeDataPrf1110.card_map[9] })));
  }

  private void CreateFavoriteCard()
  {
    // SetParent with false keeps local values. Position and scale are then reset so the card sits
    // at the slot's origin at its natural size.
    GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.cardImageUi);
    gameObject.transform.SetParent(this.objFavoriteCardParent.transform, false);
    gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
    gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
    CardStatus tmpcard = new CardStatus(this.nodeDataPrf1110.favorite_card_id, this.nodeDataPrf1110.favorite_card_lv, 0, 0, 1, 0);
    gameObject.GetComponent<CardImageUI>().SetStatus(tmpcard, CARD_IMAGE_TYPE.DEFAULT);
    gameObject.SetActive(true);
  }

  /// <summary>
  /// someIndex walks card_map and cardLevels alongside the slot list, and each card's cost adds to
  /// a running total.
  /// </summary>
  private void CreateMainDeckCard()
  {
    int someIndex = 0;
    float num = 0.0f;
    foreach (GameObject gameObject1 in this.objMainDeckCardParentList)
    {
      GameObject gameObject2 = UnityEngine.Object.Instantiate<GameObject>(this.cardImageUi);
      gameObject2.transform.SetParent(gameObject1.transform, false);
      gameObject2.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
      gameObject2.transform.localScale = new Vector3(1f, 1f, 1f);
      CardStatus tmpcard = new CardStatus(this.nodeDataPrf1110.card_map[someIndex].card_id, this.nodeDataPrf1110.card_map[someIndex].card_lv, 0, 0, 1, 0);
      num += tmpcard.cost;
      gameObject2.GetComponent<CardImageUI>().SetStatus(tmpcard, CARD_IMAGE_TYPE.DEFAULT);
      gameObject2.SetActive(true);
      this.cardLevels[someIndex].text = this.nodeDataPrf1110.card_map[someIndex].card_lv.ToString();
      ++someIndex;
    }
    // The average is total cost divided by slot count. For example, costs summing to 37 over 10
    // slots show 3.7.
    TextExtensions.SetText(this.txtMainDeckCostAverage, "{0}", (object) (num / this.objMainDeckCardParentList.Count));
  }

  /// <summary>
  /// The handler table is rebuilt on every call. someParams is used only by OpenDetail: element 0
  /// is cast to MainDeckInCardData, and a null array means the favorite card.
  /// </summary>
  private void ButtonEventAcceptance(ProfileModal.ButtonType someType, object[] someParams = null)
  {
    Dictionary<ProfileModal.ButtonType, System.Action> dictionary = new Dictionary<ProfileModal.ButtonType, System.Action>()
    {
      {
        ProfileModal.ButtonType.Close,
        (System.Action) (() => this.ButtonEventClose())
      },
      {
        ProfileModal.ButtonType.OpenDetail,
        (System.Action) (() => this.ButtonEventOpenDetail(someParams == null ? (MainDeckInCardData) null : (MainDeckInCardData) someParams[0]))
      },
      {
        ProfileModal.ButtonType.Rename,
        (System.Action) (() => this.ButtonEventRename())
      },
      {
        ProfileModal.ButtonType.RenameOK,
        (System.Action) (() => this.ButtonEventRenameOK())
      },
      {
        ProfileModal.ButtonType.RenameCancel,
        (System.Action) (() => this.ButtonEventRenameCancel())
      }
    };
    if (dictionary.ContainsKey(someType))
    {
      // The detail handler clears the flag when the detail modal closes. Rename clears it after
      // building its popup, Cancel clears it at once, and OK clears it in the network callback.
      if (this.flagBtnEventRun)
      {
        Debug.Log((object) "ProfileModal ： ButtonEventAcceptance ： flagBtnEventRun = ON : You can not run a new button event!!".Yellow());
      }
      else
      {
        Debug.Log((object) ("ProfileModal ： ButtonEventAcceptance ： " + (object) someType));
        this.flagBtnEventRun = true;
        dictionary[someType]();
      }
    }
    else
      Debug.LogWarning((object) ("ProfileModal ： ButtonEventAcceptance ： " + (object) someType + " ： Dictionary Key Not Found!!"));
  }

  /// <summary>
  /// The flag is left set here, so no other button action runs after closing.
  /// </summary>
  private void ButtonEventClose() => ModalWindow.SetClose(this.gameObject);

  private void ButtonEventOpenDetail(MainDeckInCardData someCardData)
  {
    GameObject modal = ModalWindow.ModalObjectLoad(this.cardDetailModal, "Modal BG", "Modal Main");
    // A null card means the favorite card. Ownership data comes from the current user's own card
    // list, looked up by card id.
    int cardId = someCardData == null ? this.nodeDataPrf1110.favorite_card_id : someCardData.card_id;
    CardStatus cardStatus1 = SingletonMonoBehaviour<UserData>.Instance.Usercarddata.Find((Predicate<CardStatus>) (data => data.cardId == cardId));
    // A card the current user does not own gets index 0 and num 0.
    int index = cardStatus1 != null ? cardStatus1.index : 0;
    int num = cardStatus1 != null ? cardStatus1.num : 0;
    CardStatus tmpcard = someCardData != null ? new CardStatus(someCardData.card_id, someCardData.card_lv, index, 0, num, 0) : new CardStatus(this.nodeDataPrf1110.favorite_card_id, this.nodeDataPrf1110.favorite_card_lv, index, 0, num, 0);
    // Extra controls in the detail view are enabled only on the user's own profile and only for a
    // card they hold.
    bool isShow = this.nodeDataPrf1110.user_code == SingletonMonoBehaviour<UserData>.Instance.USER_CODE && index != 0 && num > 0;
    // Only the Close result clears the flag, so any other result leaves buttons blocked.
    modal.GetComponent<CardDetailModal>().Init(tmpcard, (System.Action<CardDetailModal.ButtonType, CardStatus>) ((buttontype, cardStatus) =>
    {
      switch (buttontype)
      {
        case CardDetailModal.ButtonType.Close:
          ModalWindow.SetClose(modal);
          this.flagBtnEventRun = false;
          break;
        default:
          Debug.LogWarning((object) "ProfileModal ： ButtonEventOpenDetail : eventNumber： Switch Case Not Found!!");
          break;
      }
    }), true, isShow);
  }

  private void ButtonEventRename()
  {
    this.rename_modal = ModalWindow.ModalObject(this.renameModal, "Modal BG", "Modal Main");
    MenuConfigPLNameChangePopup scriptName = this.rename_modal.GetComponent<MenuConfigPLNameChangePopup>();
    scriptName.btnClose.onClick.AddListener((UnityAction) (() => this.ButtonEventAcceptance(ProfileModal.ButtonType.RenameCancel)));
    scriptName.btnOk.onClick.AddListener((UnityAction) (() => this.ButtonEventAcceptance(ProfileModal.ButtonType.RenameOK)));
    // Each edit is passed through StripSurrogate and written back into the field.
    scriptName.nameInputField.onValueChanged.AddListener((UnityAction<string>) (text => scriptName.nameInputField.text = text.StripSurrogate()));
    // Ending an edit with empty text disables OK.
    scriptName.nameInputField.onEndEdit.AddListener((UnityAction<string>) (input => scriptName.btnOk.interactable = scriptName.nameInputField.text != string.Empty));
    TextExtensions.SetText(scriptName.txtTitle, "プレイヤー名変更");
    TextExtensions.SetText(scriptName.txtMain, "プレイヤー名を入力してください");
    // The field is prefilled with the current name, so OK starts enabled.
    scriptName.nameInputField.text = SingletonMonoBehaviour<UserData>.Instance.UserName;
    scriptName.btnOk.interactable = true;
    // The popup's OK and Cancel go through the same gate, so the flag must be cleared for them to
    // respond.
    this.flagBtnEventRun = false;
  }

  private void ButtonEventRenameOK()
  {
    // The name is read before sending, and the popup closes right after the request goes out. The
    // callback closes it again.
    string str = this.rename_modal.GetComponent<MenuConfigPLNameChangePopup>().nameInputField.text;
    Dictionary<string, object> nodeData = new Dictionary<string, object>()
    {
      {
        "code",
        (object) "usr1220"
      },
      {
        "name",
        (object) Convert.ToBase64String(Encoding.GetEncoding("UTF-8").GetBytes(str))
      }
    };
    Dictionary<string, object> connectData = new Dictionary<string, object>()
    {
      {
        "node_param",
        (object) nodeData
      }
    };
    SingletonMonoBehaviour<PrideTor.NetworkManager>.Instance.Connect<NodeDataUSR1220>(ConnectionCode.usr1220, connectData, (System.Action<NodeDataUSR1220>) (Success =>
    {
      // On any response QID_OR is incremented and the flag cleared. Only result 1 stores the new
      // name locally and updates the label.
      ++SingletonMonoBehaviour<UserData>.Instance.QID_OR;
      ModalWindow.SetClose(this.rename_modal);
      if (Success.result == 1)
      {
        SingletonMonoBehaviour<UserData>.Instance.UserName = str;
        TextExtensions.SetText(this.txtUserName, str);
        this.flagBtnEventRun = false;
      }
      this.flagBtnEventRun = false;
    }), true);
    ModalWindow.SetClose(this.rename_modal);
  }

  /// <summary>
  /// Closes the popup and re-enables buttons without sending anything.
  /// </summary>
  private void ButtonEventRenameCancel()
  {
    ModalWindow.SetClose(this.rename_modal);
    this.flagBtnEventRun = false;
  }

  /// <summary>
  /// Wraps the code and user code under "node_param" and hands the response straight to the
  /// caller's callback.
  /// </summary>
  private void ConnectPrf1110(string someUserCode, System.Action<NodeDataPrf1110> someSuccessAction)
  {
    Dictionary<string, object> nodeData = new Dictionary<string, object>()
    {
      {
        "code",
        (object) "prf1110"
      },
      {
        "user_code",
        (object) someUserCode
      }
    };
    Dictionary<string, object> connectData = new Dictionary<string, object>()
    {
      {
        "node_param",
        (object) nodeData
      }
    };
    SingletonMonoBehaviour<PrideTor.NetworkManager>.Instance.Connect<NodeDataPrf1110>(ConnectionCode.prf1110, connectData, (System.Action<NodeDataPrf1110>) (Success => someSuccessAction(Success)), true);
  }

  /// <summary>
  /// Keys for ButtonEventAcceptance's handler table. None has no handler.
  /// </summary>
  private enum ButtonType
  {
    None = -1,
    Close = 0,
    OpenDetail = 1,
    Rename = 2,
    RenameOK = 3,
    RenameCancel = 4,
  }

  /// <summary>
  /// NumberOfVictories scales bars against total wins. Any other value scales them against the
  /// highest win count.
  /// </summary>
  private enum GaugeType
  {
    None = -1,
    NumberOfVictories = 0,
    MaximumValueRatio = 1,
  }
}
