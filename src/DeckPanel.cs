/*
 * A single deck slot on the deck screen opens the matching DeckMenuModal when tapped and shows a
 * card image from the slot's deck, optionally cross-fading between cards. A tap looks up the
 * slot's deck ID in the controller's Jobnode data by job and ThisIndex. ID 0 opens the new-deck
 * menu; 200 or above opens the existing-deck menu with cost chart, average and name. SetDeckData
 * assigns the deck and clears the cached image and current card, and LeaderImage and
 * ChangeCardImage then read its card_map.
 */
using System.Linq;
using PrideTor;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// デッキ画面でのデッキパネルを押した時の処理を行います。
/// </summary>
public class DeckPanel : MonoBehaviour
{
    public DeckUnitController2 Deckunitcontroller2;

    private Sprite _leaderImage;
    public Sprite LeaderImage
    {
        get
        {
            // Lazily takes the first card_map index that matches an owned card and loads its
            // sprite; the result stays cached until SetDeckData or a leader ChangeCardImage
            // replaces it, and stays null if nothing matches.
            if (!_leaderImage && deckData != null)
            {
                CardStatus status = null;
                foreach (var index in deckData.card_map)
                {
                    status = SingletonMonoBehaviour<UserData>.Instance.Usercarddata.FirstOrDefault(x => x.index == index);
                    if (status != null) break;
                }

                if (status != null)
                    _leaderImage = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("card", status.mainImageName);
            }

            return _leaderImage;
        }
    }

    public Text DeckName;

    [SerializeField]
    public Image currentImage;

    [SerializeField]
    public Image animationImage;

    [SerializeField]
    private Camera uiCamera;

    public JobNode Jobnode;
    public int ThisIndex;
    public JOB_TYPE Jobtype;

    private UserDeckData deckData = null;

    private int currentIndex = 0;

    private void Start()
    {
        // Looked up by object name at Start, so a scene object named "DeckUnitController2" must
        // exist.
        Deckunitcontroller2 = GameObject.Find("DeckUnitController2").GetComponent<DeckUnitController2>();
    }

    /// <summary>
    /// デッキパネルタップ時の処理（ポップアップ呼び出し）
    /// </summary>
    public void OnClickThisButton()
    {
        // Depth is lowered while the menu is open and set back to 3 in the modal's close callback.
        uiCamera.depth = 1;

        //まずは職業タイプを確認
        int jobindex = 0;
        //忍者
        if (Jobtype == JOB_TYPE.NINJA)     jobindex = 1;
        //エルフ
        else if (Jobtype == JOB_TYPE.ELF)  jobindex = 2;
        //巫女
        else if (Jobtype == JOB_TYPE.PRIEST)  jobindex = 3;

        // Deck IDs from 1 to 199 open no menu.
        if (Deckunitcontroller2.Jobnode[jobindex].DeckID[ThisIndex] == 0)
        {
            //新規デッキモーダル
            var modal = ModalWindow.ModalObject(Deckunitcontroller2.DeckMenuModalPrefab, "Modal BG", "Modal Main", "CloseButton", () =>
            {
                uiCamera.depth = 3;
            });
            var deckMenuModal = modal.GetComponent<DeckMenuModal>();
            deckMenuModal.Init(true);
            deckMenuModal.Jobtype = Jobtype;
            deckMenuModal.Deckunitcontroller2 = Deckunitcontroller2;
            deckMenuModal.Costgraph.Setup(0, 0, 0, 0, 0, 10);

            // Lets a finished recipe import close this menu; the Unity bool check skips modals
            // already destroyed.
            Deckunitcontroller2.CompletedDeckImport = () => {
                if (modal)
                    ModalWindow.SetClose(modal);
            };
        }
        else if (Deckunitcontroller2.Jobnode[jobindex].DeckID[ThisIndex] >= 200)
        {
            //上書きデッキデータがある場合（ローカル・サーバー含む）
            var modal = ModalWindow.ModalObject(Deckunitcontroller2.DeckMenuModalPrefab, "Modal BG", "Modal Main", "CloseButton", () =>
            {
                uiCamera.depth = 3;
            });
            var deckMenuModal = modal.GetComponent<DeckMenuModal>();
            deckMenuModal.Init(false);
            deckMenuModal.Jobtype = Jobtype;
            deckMenuModal.Deckunitcontroller2 = Deckunitcontroller2;
            deckMenuModal.SelectedDeckID = Deckunitcontroller2.Jobnode[jobindex].DeckID[ThisIndex];
            deckMenuModal.SelectedLeaderSprite = Deckunitcontroller2.Jobnode[jobindex].GetLeaderGraphic(ThisIndex);
            deckMenuModal.SelectedDeckName = Deckunitcontroller2.Jobnode[jobindex].DeckName[ThisIndex].text;

            var userDeckData = SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.Find(x => x.deck_id == Deckunitcontroller2.Jobnode[jobindex].DeckID[ThisIndex]);
            // Card indices with no owned card are dropped, so counts and average use only resolved
            // cards.
            var cards = userDeckData.card_map.Select(index => SingletonMonoBehaviour<UserData>.Instance.Usercarddata.Find(status => status.index == index)).Where(card => card != null).ToList();

            // Range(2, 5) gives costs 2 to 6, with 6 also counting higher costs; e.g. costs 1, 2,
            // 6, 8 give [1, 0, 0, 0, 2], and cost-1 cards fall in no bar.
            var costList = Enumerable.Range(2, 5).Select(cost => cards.Count(card => card.cost == cost || (cost == 6 && card.cost > 6))).ToList();

            deckMenuModal.Costgraph.Setup(costList[0], costList[1], costList[2], costList[3], costList[4], 10);
            // Sum over count, e.g. costs 2, 3 and 5 give 10 / 3, shown as 3.3.
            deckMenuModal.SetAverage((float)cards.Sum(x => x.cost) / cards.Count);
            deckMenuModal.SetDeckName(userDeckData.deck_name);
        }
    }
    public void SetDeckData(UserDeckData deckData) {

        this.deckData = deckData;
        // Clearing the cache and current index makes the next image request start fresh for the
        // new deck.
        _leaderImage = null;

        currentIndex = 0;
    }

    public void SetImage(Sprite sprite) {
        currentImage.sprite = sprite;
    }

    public void StopAnimation() {
        animationImage.TweensDestroy(false);
    }


    public void ChangeCardImage(bool isLeader,bool animation) {

        if (deckData == null || deckData.card_map == null || deckData.card_map.Count == 0)
            return;

        CardStatus nextCard = null;
        if (isLeader) {
            foreach (var index in deckData.card_map) {
                nextCard = SingletonMonoBehaviour<UserData>.Instance.Usercarddata.FirstOrDefault(x => x.index == index);
                if (nextCard != null)
                    break;
            }
        }
        else {
            // Picks at random among the deck's non-zero indices other than the one shown; if
            // nothing is left, nextCard stays null and nothing changes.
            var availableIndices = deckData.card_map.Where(x => x != 0 && x != currentIndex).ToArray();
            if(availableIndices.Length > 0) {
                var index = availableIndices[UnityEngine.Random.Range(0, availableIndices.Length)];
                nextCard = SingletonMonoBehaviour<UserData>.Instance.Usercarddata.FirstOrDefault(x => x.index == index);
            }
        }

        //カードがない場合はなにもしない
        if (nextCard == null)
            return;

        // Skips work when the chosen card is already displayed, e.g. a leader request while the
        // leader is shown.
        if (nextCard.index == currentIndex)
            return;

        //アニメーション中の場合は強制終了させてからアニメーションを始める。
        animationImage.TweensDestroy(false);

        int nextIndex = nextCard.index;
        //seedデータのイメージファイルを参照
        var nextSprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>("card", nextCard.mainImageName);

        //リーダーの場合、その画像をキャッシュしておく
        if (isLeader)
            _leaderImage = nextSprite;

        if (animation) {

            // Keeps the overlay's configured colour as the fade target; the overlay starts at
            // alpha 0 and reaches it over 0.5 seconds.
            var endColor = animationImage.color;

            animationImage.sprite = nextSprite;
            animationImage.gameObject.SetActive(true);
            animationImage.color = new Color(endColor.r, endColor.g, endColor.b, 0);

            // ゴキットを使ったアニメーション制御
            Go.addTween(new GoTween(animationImage, 0.5f, new GoTweenConfig().colorProp("color", endColor, false).onComplete((AbstractGoTween tween) => {
                // On completion the new sprite moves to the base image and the overlay is hidden
                // and restored, so the next fade starts from the same state.
                currentImage.sprite = animationImage.sprite;
                animationImage.gameObject.SetActive(false);
                animationImage.color = endColor;
                currentIndex = nextIndex;
            })));

        }
        else
        {
            // Without animation the swap is immediate and currentIndex updates at once.
            currentImage.sprite = nextSprite;
            currentIndex = nextIndex;
        }
    }
}
