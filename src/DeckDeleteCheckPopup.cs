/*
 * Asks the player to confirm deleting a deck. Yes sends a dec1240 request with DeckID through
 * NetworkManager. On success, the server's deck list and displayed deck replace those in UserData,
 * the deck list is redrawn, and both the menu modal and this popup close. DeckID,
 * Deckunitcontroller2 and menuModal must be set before Yes is pressed.
 */
using System.Collections.Generic;
using PrideTor;
using UnityEngine;
using UnityEngine.UI;

public class DeckDeleteCheckPopup : MonoBehaviour
{
    public Text DeckName;
    public Image LeaderImage;
    public int DeckID;

    public DeckUnitController2 Deckunitcontroller2;
    public GameObject DeckDeleteCheckPopupBG;

    public string DeckName_OR{
        set{DeckName.text = value;}
    }

    public DeckMenuModal menuModal {get; set;}

    public void OnClickYESButton()
    {
        // The deck name passed on is read back from the label that DeckName_OR wrote.
        DeckDeleteDone(DeckID, DeckName.text);
    }

    public void OnClickNoButton()
    {
        ModalWindow.SetClose(this.gameObject); 
    }

    public void DeckDeleteDone(int deckid, string deckname)
    {
        Dec1240Done(deckid, deckname);
    }

    // request@dec1240
    private void Dec1240Done(int deckid, string deckname)
    {
        Debug.Log("Dec1240 Done!!");

        // The request nests the code and deck id under node_param.
        Dictionary<string, object> node_param = new Dictionary<string, object>
        {
            {"code", "dec1240"},
            {"deck_id", deckid}
        };
        Dictionary<string, object> param = new Dictionary<string, object>
        {
            {"node_param", node_param}
        };
        SingletonMonoBehaviour<NetworkManager>.Instance
            .Connect<NodeDataDEC1240>(ConnectionCode.dec1240, param, (Success) =>
            {
                NodeDataDEC1240 response = Success as NodeDataDEC1240;
                SingletonMonoBehaviour<UserData>.Instance.Userdeckdata = response.user_deck_data;
                SingletonMonoBehaviour<UserData>.Instance.NowSelectDeckID = response.deck_display;
                // The list is redrawn only after UserData holds the server's new deck data.
                Deckunitcontroller2.ShowDeckList();
                menuModal.OnClickCloseButton();
                ModalWindow.SetClose(this.gameObject); 
            }, true);
    }
}
