/*
 * A UI selection entry that shows whether it is selected. When selected, its own Image, found
 * lazily with GetComponent, blinks; otherwise the Image is hidden. The name and summary texts
 * switch between full and half opacity. The getters only expose the serialized references, so the
 * IsSelect setter does all the visual work.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialSelect : MonoBehaviour
{
    [SerializeField, Tooltip("Text")]
    private Text nameText;

    [SerializeField, Tooltip("Text")]
    private Text sumText;

    [SerializeField, Tooltip("Image")]
    private Image clearImage;

    /// <summary>
    /// Cached from GetComponent on first use by either SelectImage or IsSelect.
    /// </summary>
    private Image selectImage;

    private bool isSelect;

    public Image SelectImage
    {
        get
        {
            if(selectImage == null)
            {
                selectImage = GetComponent<Image>();
            }
            return selectImage;
        }
    }


    public Text NameText
    {
        get { return nameText; }
    }

    public Text SumText
    {
        get { return sumText; }
    }

    public Image ClearImage
    {
        get { return clearImage; }
    }

    public bool IsSelect
    {
        get { return isSelect; }
        set
        {
            isSelect = value;
            // This repeats the lazy lookup because the setter can run before SelectImage is ever
            // read.
            if (selectImage == null)
            {
                selectImage = GetComponent<Image>();
            }
            if (isSelect)
            {
                //有効
                selectImage.enabled = true;
                //文字
                Color colorname = nameText.color;
                Color colorsum = sumText.color;
                colorname.a = 1.0f;
                colorsum.a = 1.0f;
                nameText.color = colorname;
                sumText.color = colorsum;
                //点滅
                GoTweenConfig selectconfig = new GoTweenConfig().
                colorProp("color", new Color(1.0f, 1.0f, 1.0f, 0.0f)).setIterations(-1, GoLoopType.PingPong);

                GoTween selecttween = new GoTween(selectImage, 1.0f, selectconfig);

                Go.addTween(selecttween);
            }
            else
            {
                selectImage.enabled = false;
                //文字
                Color colorname = nameText.color;
                Color colorsum = sumText.color;
                // Only alpha changes, so the texts keep their RGB and just dim to half.
                colorname.a = 0.5f;
                colorsum.a = 0.5f;
                nameText.color = colorname;
                sumText.color = colorsum;
            }
        }
    }
}
