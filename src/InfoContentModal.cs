/*
 * Fills a notice detail modal with a title, body text, up to two images and close, back and jump
 * buttons. InfoInit routes close and back to the same closeAction and every jump button to the
 * optional jumpAction, then fills in the body. A body longer than 10000 characters is cut at blank
 * lines by StringSprit into several clones of txtMainContent under parentTxtMainContent, and a
 * shorter one goes into txtMainContent itself. A null texture hides its image.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class InfoContentModal : MonoBehaviour
{
    [Header("TEXT")]
    [SerializeField]
    private Text txtModalTitle;

    [SerializeField]
    private Text  txtMainContent;

    [SerializeField]
    private Text txtTimeLine;

    [Header("IMAGE")]
    [SerializeField]
    private RawImage infoContentImg;

    [SerializeField]
    private RawImage LinkBtnImage;

    [Header("BUTTON")]
    [SerializeField]
    private Button btnClose;

    [SerializeField]
    private Button btnBack;

    [SerializeField]
    private Button[] btnJump;

    [SerializeField]
    [Space(10)]
    private Transform parentTxtMainContent;

    public void InfoInit(string modalTitle, string modalContent,Texture infoImage,Texture infoImage2, Action closeAction,Action jumpAction = null)
    {
        btnClose.onClick.AddListener(() =>
        {
            closeAction();
        });

        btnBack.onClick.AddListener(() =>
        {
            closeAction(); 
        });

        foreach (var btn in btnJump)
        {
            btn.onClick.AddListener(() => 
            { 
                // jumpAction defaults to null, in which case the jump buttons do nothing.
                jumpAction?.Invoke(); 
            });
        }
             
        txtModalTitle.SetText(modalTitle);

        // On the long path txtMainContent is not activated and serves only as the template for the
        // clones.
        if (modalContent.Length > 10000)
        { 
            StringSprit(modalContent, new string[] { "\n\n" }, StringSplitOptions.None);
        }
        else
        {
            txtMainContent.SetText(modalContent);
            txtMainContent.gameObject.SetActive(true);
        }

        if(infoImage != null)
        {
            infoContentImg.texture = infoImage;
        }
        else
        {
            infoContentImg.gameObject.SetActive(false);
        }

        if (infoImage2 != null)
        {
            LinkBtnImage.texture = infoImage2;
        }
        else
        {
            LinkBtnImage.gameObject.SetActive(false);
        }
    }

    private void StringSprit(string rule, string[] split, StringSplitOptions option = StringSplitOptions.None)
    {
        // Split drops the separator, so every piece after the first gets "\n\n" put back in front:
        // "a\n\nb" becomes "a" and "\n\nb", which keeps the blank line between clones.
        string[] stringSprit = rule.Split(split, option);
        int count = 0;
        foreach (var item in stringSprit)
        {
            count++;

            Text txtContent = Instantiate(txtMainContent,
                                           parentTxtMainContent);

            txtContent.SetText((count == 1 ? item : split[0] + item));
            txtContent.gameObject.SetActive(true);
        }
    }
}
