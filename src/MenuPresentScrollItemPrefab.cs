/*
 * Holds references for one present row (image, card parent, texts, receive button and its
 * PresentData) plus links to the menu scene manager and the present display. UpdateItem has an
 * empty body.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MenuPresentScrollItemPrefab: UIBehaviour
{
    public Image imgPresent;
    public GameObject cardObjectParent;
    public Text txtItemData;
    public Text txtDetailData;
    public Text txtDateData; 
    public Button btnReceive;

    public PresentData presentData;

    public MenuSceneManager2 MenuSceneManager2;

    public MenuPresentDisplay MenuPresentDisplay;


    public void UpdateItem(int count)
    {
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so the children still exist during the current
    /// frame.
    /// </summary>
    void DeleteChildObject(GameObject someParentObject)
    {
        foreach (Transform n in someParentObject.transform)
        {
            GameObject.Destroy(n.gameObject);
        }
    }
}
