/*
 * Fills a frame overlay for screenshots with the selected deck's leader card, player name, deck
 * type and leader name. FrameInit starts a coroutine that does the work once. It finds the deck by
 * SelectedDeckID, maps card_map indices to the user's cards, takes the first as leader, fills the
 * texts, then hides the frame. FrameSwitch toggles the frame's visibility afterward.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ARScreenShotFrame : MonoBehaviour {

    [SerializeField]
    [Header("カードデータ")]
    CardImageUI cardImageUi;
    [SerializeField]
    Transform leaderParent;
    [SerializeField]
    private GameObject screenShotFrame;

    [SerializeField]
    [Header("テキスト")]
    private Text txtPlayerName;
    [SerializeField]
    private Text txtDeckType;
    [SerializeField]
    private Text txtLeaderName;

    bool frameinit = false;

    UserDeckData deckData = new UserDeckData();

    /// <summary>
    /// Kept in deck order with unmatched indices dropped; element 0 is treated as the leader.
    /// </summary>
    List<CardStatus> cardstatus = new List<CardStatus>();

    int selectUserDeck { get { return SingletonMonoBehaviour<UserData>.Instance.SelectedDeckID; } }
	
	public void FrameInit()
    {
        StartCoroutine(frameInit());
    }

    IEnumerator frameInit()
    {
        // Once frameinit is set, later calls do nothing.
        if (frameinit) yield break;

        deckData = SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.Find(x => x.deck_id == selectUserDeck);
        // For card_map [5, 9, 7] where no user card has index 9, this gives the cards for 5 and 7,
        // and 5 becomes the leader.
        cardstatus = deckData.card_map
                    .Select(index => SingletonMonoBehaviour<UserData>.Instance.Usercarddata.Find(userdata => userdata.index == index))
                    .Where(card => card != null)
                    .ToList();

        if (cardImageUi != null)
        {
            CardImageUI cardLeaderSprite = Instantiate<CardImageUI>(cardImageUi, leaderParent, false);
            // Needs at least one matched card in the deck.
            cardLeaderSprite.SetStatus(cardstatus[0], CARD_IMAGE_TYPE.DEFAULT);
            cardLeaderSprite.transform.localScale = new Vector2(0.5f, 0.5f);
        }

        txtPlayerName.SetText(SingletonMonoBehaviour<UserData>.Instance.UserName);
        txtDeckType.SetText(JobName(deckData.job_id));
        txtLeaderName.SetText(cardstatus[0].name);

        screenShotFrame.SetActive(false);

        // The frame was just hidden, so this wait ends on its first check unless something
        // re-shows the frame.
        yield return new WaitUntil(() => !screenShotFrame.activeSelf);

        frameinit = true;


    }

    public void FrameSwitch()
    {
        screenShotFrame.SetActive(screenShotFrame.activeSelf ? false : true);
    }

    string JobName(int job_id)
    {
        string jobname = string.Empty;

        // A job id that falls in none of the four bands returns an empty string.
        if(job_id.IsRange(10,19))
        {
            jobname = "Fighter";
 
        } else if(job_id.IsRange(20, 29))
        {
            jobname = "Ninja";
        }
        else if (job_id.IsRange(30, 39))
        {
            jobname = "Elf";
        }
        else if (job_id.IsRange(40, 49))
        {
            jobname = "Priest";
        }

        return jobname;
    }
}
