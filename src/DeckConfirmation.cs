/*
 * Fills a confirmation panel for one saved deck: its name, the job's rank, a job image, the cards
 * in their slots, the average card cost and the rename button. CreateDeckList reads the deck and
 * its cards from the UserData singleton and loads the job image through AssetBundleManager. The
 * caller sets Renamable, Deckunitcontroller2 and DeckMenuModal. Renamable must be set before
 * CreateDeckList, which shows or hides the rename button from it. The rename handler opens a
 * RenamePopup that is given references back to this panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrideTor;
using UnityEngine;
using UnityEngine.UI;

public class DeckConfirmation : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.UI.Text deckNameText;
    [SerializeField]
    private CardImageUI cardImagePrefab;
    [SerializeField]
    private DeckSetCard[] Decksetcard;
    [SerializeField]
    private NumberUI m_rankNumber;
    [SerializeField]
    private Text CostAverageVelue = null;
    [SerializeField]
    private GameObject RenameButton;

    private JOB_TYPE m_jobType;


    [SerializeField]
    private Image m_jobImage = null; // 表示したいImage

    // ジョブタイプに応じた画像のアセットバンドル上でのファイル名をDictionaryで保持する
    private static readonly Dictionary<JOB_TYPE, AssetInfo> m_jobImageAsset = new Dictionary<JOB_TYPE, AssetInfo>
    {
        { JOB_TYPE.FIGHTER, new AssetInfo { bundleName = "job", fileName = "job_im_battle11" } },
        { JOB_TYPE.NINJA, new AssetInfo { bundleName = "job", fileName = "job_im_battle21" } },
        { JOB_TYPE.ELF, new AssetInfo { bundleName = "job", fileName = "job_im_battle31" } },
        { JOB_TYPE.PRIEST, new AssetInfo { bundleName = "job", fileName = "job_im_battle41" } }
    };

    // アセットバンドル名や、アセットバンドル上でのファイル名を保持するためのクラス
    private class AssetInfo
    {
        /// アセットバンドル名
        public string bundleName;

        /// アセットバンドル上でのアセットのファイル名
        public string fileName;
    }

    public void OnClickCloseButton()
    {
        ModalWindow.SetClose(this.gameObject);
    }
    
    public int DeckID { get; set; }
    public bool Renamable { get; set; }

    public DeckUnitController2 Deckunitcontroller2 {get; set;}
    public DeckMenuModal DeckMenuModal {get; set;}

    public void OnClickDeckRenameButton()
    {
        if(!this.Renamable)
            return;

        // The deck is looked up again by DeckID so the popup gets the current name and job from
        // UserData.
        UserDeckData nowUserdeckdata = SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.Find(x => x.deck_id == this.DeckID);

        // Deckunitcontroller2 and DeckMenuModal must already be set, since the prefab and the
        // popup's references come from them.
        GameObject RenametModalDialog = ModalWindow.ModalObject(Deckunitcontroller2.RenameModalPrefab, "Modal BG", "Modal Main",null,null);

        RenamePopup renamePopup = RenametModalDialog.GetComponent<RenamePopup>();
        renamePopup.DeckID = this.DeckID;
        renamePopup.Jobtype = CardStatus.GetJobType(nowUserdeckdata.job_id);

        renamePopup.NameOrigin = nowUserdeckdata.deck_name;
        renamePopup.Deckunitcontroller2 = Deckunitcontroller2;
        renamePopup.menuModal = DeckMenuModal;
        renamePopup.DeckConfirmation = this;
    }

    public void CreateDeckList(int userdeckid)
    {
        this.DeckID = userdeckid;
        UserDeckData userdeckdata = SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.Find(x => x.deck_id == userdeckid);
        this.deckNameText.text = userdeckdata.deck_name;
        RankDraw(userdeckdata.job_id);

        int jobid = userdeckdata.job_id;
        // Job ids map to types by tens, so 23 gives NINJA. An id outside 10 to 49 leaves m_jobType
        // at its earlier value.
        if(jobid>=10 && jobid<20)
            m_jobType = JOB_TYPE.FIGHTER;
        else if(jobid>=20 && jobid<30)
            m_jobType = JOB_TYPE.NINJA;
        else if(jobid>=30 && jobid<40)
            m_jobType = JOB_TYPE.ELF;
        else if(jobid>=40 && jobid<50)
            m_jobType = JOB_TYPE.PRIEST;

        if (m_jobImageAsset[m_jobType] != null)
        {
            var assetInfo = m_jobImageAsset[m_jobType];
            m_jobImage.sprite = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>(assetInfo.bundleName, assetInfo.fileName);
        }


        // Each card_map entry is matched to the user's card with the same index. Entries with no
        // match are dropped, so later cards shift into earlier slots.
        List<CardStatus> userCards = userdeckdata.card_map.Select( index => 
            SingletonMonoBehaviour<UserData>.Instance.Usercarddata.Find(userdata => userdata.index == index))
            .Where(card => card != null).ToList();
        for(int i = 0; i < Decksetcard.Length; ++ i)
        {
            if (i < userCards.Count)
            {
                Decksetcard[i].gameObject.SetActive(true);
                // Only the first slot is passed true as the third argument.
                Decksetcard[i].Init(cardImagePrefab, userCards[i], i==0);
            }
            else
            {
                Decksetcard[i].gameObject.SetActive(false);
            }
        }

        float sum = userCards.Sum(card => card.cost);
        // Costs of 2, 3 and 4 give 9 / 3, which the F1 format shows as 3.0.
        float avgCost = sum / (float) userCards.Count;

        CostAverageVelue.text = avgCost.ToString("F1");
        this.RenameButton.SetActive(this.Renamable);
    }

    public void RankDraw(int job_id)
    {
        try{
            // If no job status matches, Find returns null and reading Joblevel throws. The empty
            // catch swallows that and leaves the rank number as it was.
            m_rankNumber.Number = SingletonMonoBehaviour<UserData>.Instance.NowJobStatus.Find(x => x.Jobid == job_id).Joblevel;
        }catch{
        }
    }

}
