/*
 * Popup for renaming a deck. When it starts, the input field is prefilled with the current name.
 * OK works out the name to send: input longer than 15 characters is cut, and empty input falls
 * back to the old name or the job name. The rename request's response then replaces the user's
 * deck data and closes this popup along with any menu or confirmation modal attached to it.
 */
using UnityEngine;
using UnityEngine.UI;
using PrideTor;

public class RenamePopup : MonoBehaviour {
    public Text DeckName;
    public int DeckID;
    public InputField Inputfield;
	public DeckUnitController2 Deckunitcontroller2;
	public JOB_TYPE Jobtype;
    public string NameOrigin;

    public DeckMenuModal menuModal { get; set; }
    public DeckConfirmation DeckConfirmation { get; set; }

	void Start()
	{
        if(NameOrigin != string.Empty)
        {
            Inputfield.text = NameOrigin;
        }
	}

	// #UI関数
	public void OnClickOKButton()
	{
        string newdeckname = string.Empty;
        // Longer input is cut to its first 15 characters, so a 20-character name keeps only
        // characters 1 to 15.
        if (DeckName.text.Length > 15)
        {
            newdeckname = DeckName.text.Substring(0, 15);
        }
        else
        {
            if (DeckName.text.Length == 0)
            {
                // Empty input keeps the existing name; without one, the job type's default name is
                // used, and any other job type leaves the name empty.
                if (NameOrigin != string.Empty)
                {
                    newdeckname = NameOrigin;
                }
                else if (Jobtype == JOB_TYPE.FIGHTER)
                {
                    newdeckname = "ファイター";
                }
                else if (Jobtype == JOB_TYPE.NINJA)
                {
                    newdeckname = "ニンジャ";
                }
                else if (Jobtype == JOB_TYPE.ELF)
                {
                    newdeckname = "エルフ";
                }
                else if (Jobtype == JOB_TYPE.PRIEST)
                {
                    newdeckname = "プリースト";
                }
            }
            else
            {
                newdeckname = DeckName.text;
            }
        }
        RenameDeck(newdeckname, DeckID);
	}

    public void OnClickCancelButton()
    {
        ModalWindow.SetClose(base.gameObject);
    }


    public void RenameDeck(string newdeckname, int deckID)
    {
        Deck1230Done(newdeckname, deckID);
    }




    private void Deck1230Done(string newdeckname, int deckID)
    {
		Debug.Log("Dec1230 Done!!");
        var init_param = new System.Collections.Generic.Dictionary<string, object>()
            {
                {"code", "dec1230"},
                {"deck_id", deckID},
                {"deck_name", newdeckname},
            };

        System.Collections.Generic.Dictionary<string, object> request = new System.Collections.Generic.Dictionary<string, object>()
            {
                { "node_param", init_param },
            };

        // The response carries the full updated deck data, not just the renamed deck.
        NetworkManager.Instance.Connect(
            ConnectionCode.dec1240,
            request,
            (NodeDataDEC1240 check) =>
            {
				NodeDataDEC1240 ConData = check;
                // Only result 1 counts as success; any other value leaves the popup open with an
                // error dialog so the user can edit the name.
                if (ConData.result == 1)
                {
					SingletonMonoBehaviour<UserData>.Instance.Userdeckdata = ConData.user_deck_data;
					Deckunitcontroller2.ShowDeckList();
                    // Unity's object-to-bool check skips modals that were never set or have
                    // already been destroyed.
                    if (DeckConfirmation)
                    {
                        DeckConfirmation.OnClickCloseButton();
                    }
                    if (menuModal)
                    {
                        menuModal.OnClickCloseButton();
                    }
                    ModalWindow.SetClose(base.gameObject);
                }
                else
                {
					ModalWindow.ModalOk("デッキ名変更失敗", "入力された内容に\n不適切な文字列が含まれている可能性があります", null);
                }
            });
    }

}
