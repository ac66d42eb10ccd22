/*
 * Popup holding DeckNamePanelCopyOR panels; its close button passes the popup's own object to
 * ModalWindow.SetClose.
 */
using UnityEngine;
using UnityEngine.UI;

public class CopyOriginPopup : MonoBehaviour
{
    public DeckNamePanelCopyOR[] Decknamepanel;

    public void OnClickCloseButton()
    {
        ModalWindow.SetClose(base.gameObject);
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
