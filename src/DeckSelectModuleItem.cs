/*
 * Represents one slot in the deck list: it holds the deck it shows along with its icon, name,
 * select button, grey-out, warning text and selection highlight, and it pulses the highlight while
 * flagSelected is true.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeckSelectModuleItem : MonoBehaviour
{
    public Image imgIcon;

    public Button btnSelect;

    public Text txtName;

    public Image imgGrayout;

    public Text txtWarning;

    public bool flagSelected = false;

    public Image imgSelected;

    public float animAlphaValue = 0.01f;

    public UserDeckData userDeckData = new UserDeckData();

    /// <summary>
    /// Resets the slot to blank: button shown, grey-out on, highlight hidden and unselected. The
    /// deck reference and button listeners are left unchanged.
    /// </summary>
    public void Init()
    {
        this.btnSelect.gameObject.SetActive(true);
        this.txtName.SetText(string.Empty);
        this.imgGrayout.gameObject.SetActive(true);
        this.txtWarning.SetText(string.Empty);
        this.imgSelected.gameObject.SetActive(false);
        this.flagSelected = false;
    }

    /// <summary>
    /// While selected, the first frame only activates the highlight; later frames step its alpha by
    /// 0.01, turning down at 1 and up at 0.5, so one full pulse takes about 100 frames. Deselecting
    /// hides it and restores alpha 1.
    /// </summary>
    private void Update()
    {
        if (this.flagSelected)
        {
            if (this.imgSelected.gameObject.activeSelf)
            {
                if (this.imgSelected.color.a >= 1f)
                {
                    this.animAlphaValue = -0.01f;
                }
                if (this.imgSelected.color.a <= 0.5f)
                {
                    this.animAlphaValue = 0.01f;
                }
                this.imgSelected.color = new Color(
                    this.imgSelected.color.r,
                    this.imgSelected.color.g,
                    this.imgSelected.color.b,
                    this.imgSelected.color.a + this.animAlphaValue);
            }
            else
            {
                this.imgSelected.gameObject.SetActive(true);
            }
        }
        else if (this.imgSelected.gameObject.activeSelf)
        {
            this.imgSelected.gameObject.SetActive(false);
            this.imgSelected.color = new Color(
                this.imgSelected.color.r,
                this.imgSelected.color.g,
                this.imgSelected.color.b,
                1f);
        }
    }
}
