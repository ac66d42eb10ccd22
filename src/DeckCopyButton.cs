/*
 * Picks which popup the copy button opens from the number of saved decks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DeckCopyButton : MonoBehaviour
{
    public GameObject Grayout;
    public GameObject DeckCopyCheckPopup;
    public GameObject DeckMaxPopup;
    public Button ThisButton;

    private void Start()
    {
    }

    public void OnClickCopyButton()
    {
        // Four or fewer decks opens nothing. Exactly 16 shows the maximum popup, and any other
        // count, such as 5, shows the copy check popup.
        if (SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.Count <= 4)
            return;

        if(SingletonMonoBehaviour<UserData>.Instance.Userdeckdata.Count==16)
        {
          DeckMaxPopup.SetActive(true);
        }
        else
        {
          DeckCopyCheckPopup.SetActive(true);
        }
    }
}
