/*
 * A single entry in the copy-source popup shows one deck's name and leader image, and after
 * confirmation asks the server to copy that deck into a free deck ID. DeckMenuModal's copy handler
 * fills the public fields and references before showing the panel. On success the local deck list
 * is replaced with the server's list, both open modals close and the deck screen redraws.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using PrideTor;

public class DeckNamePanelCopyOR : MonoBehaviour
{

    public Text DeckName;

    public int DeckID;

    public Image LeaderGraphic;

    public DeckUnitController2 Deckunitcontroller2;
    public DeckMenuModal menuModal { get; set; }
    public CopyOriginPopup Copyoriginpopup;
    // 初期化
    //============================
    void Start()
    {
    }
    void Update()
    {
    }
    //============================

    public void OnClickThisPanel()
    {
        // Cancel passes null, so it only closes the dialog.
        ModalWindow.ModalOkCancel("コピー確認", string.Format("{0}を\nコピーしますか？",DeckName.text), () =>
        {
            // The target ID is chosen when the user confirms.
            var unusedDeckID = Deckunitcontroller2.GetUnusedDeckID();

            DuplicateDeck(DeckID, unusedDeckID);

        }, null);
    }

    public void DuplicateDeck(int originaldeckID, int copydeckID) {
        Dec1220Done(originaldeckID, copydeckID);
    }

    private void Dec1220Done(int originaldeckID, int copydeckID)
    {
        Debug.Log("Dec1220 Done!!");

        var nodeParam = new Dictionary<string, object>()
        {
            {"code","dec1220"},
            {"src_deck_id",originaldeckID},
            {"dst_deck_id",copydeckID}
        };


        var param = new Dictionary<string, object>()
        {
            {"node_param", nodeParam}
        };

        // The response is read as NodeDataDEC1240 and carries the full deck list.
        SingletonMonoBehaviour<NetworkManager>.Instance.Connect<NodeDataDEC1240>(ConnectionCode.dec1240, param, (Success) =>
        {
            SingletonMonoBehaviour<UserData>.Instance.QID_OR += 1;

            var result = Success;

            // The local list is cleared and rebuilt from the response, so it ends up matching the
            // server's list exactly.
            SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.Clear();
            for (int i = 0; i < result.user_deck_data.Count; ++i) {
                UserDeckData userDeckData = new UserDeckData();
                userDeckData.deck_id = result.user_deck_data[i].deck_id;
                userDeckData.deck_name = result.user_deck_data[i].deck_name;
                userDeckData.deck_type = result.user_deck_data[i].deck_type;
                userDeckData.job_id = result.user_deck_data[i].job_id;
                userDeckData.card_map = result.user_deck_data[i].card_map;
                userDeckData.leader_id = result.user_deck_data[i].leader_id;
                SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.Add(userDeckData);
            }

            // Both modals are closed before the deck list is redrawn from the new data.
            menuModal.OnClickCloseButton();
            Copyoriginpopup.OnClickCloseButton();
            Deckunitcontroller2.ShowDeckList();

        }, true);
    }
}
