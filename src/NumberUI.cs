/*
 * Renders an integer as a row of child Image objects, one per digit, plus NumberImage, which shows
 * the sign and is also the template cloned for new digit children. Most property setters store the
 * value and call RefreshNumber, while the Digits setter also recomputes maxNumber and rebuilds the
 * children through RefreshNumberDigits. RefreshNumber picks a sprite list by ImageType, writes
 * digits from the least significant one into NumberObjects[0] onward, hides unused ones, then
 * places them right to left from a start x set by Alignment. Each sprite list is indexed 0-9 for
 * digits, 10 for minus and 11 for plus.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class NumberUI : MonoBehaviour {

    [SerializeField]
    GameObject NumberImage;
    [SerializeField]
    List<Sprite> whiteBNumberSprites;
    [SerializeField]
    List<Sprite> italicBNumberSprites;
    [SerializeField]
    List<Sprite> redBNumberSprites;
    [SerializeField]
    List<Sprite> greenBNumberSprites;
    [SerializeField]
    List<Sprite> blackWNumberSprites;
    [SerializeField]
    List<Sprite> redWNumberSprites;
    [SerializeField]
    List<Sprite> white2NumberSprites;
    [SerializeField]
    List<Sprite> green2NumberSprites;
    [SerializeField]
    List<Sprite> blue2NumberSprites;
    [SerializeField]
    List<Sprite> red2NumberSprites;

    [SerializeField]
    bool _visible = true;

    public bool Visible
    {
        get{ return _visible; }
        set
        {
            if(_visible != value)
            {
                _visible = value;
                RefreshNumber();
            }
        }
    }

    [SerializeField]
    int _number;

    public int Number
    {
        get { return _number; }
        set
        {
            if(_number != value)
            {
                _number = value;
                RefreshNumber();
            }
        }
    }

    [SerializeField]
    int maxNumber;

    [SerializeField]
    Vector2 _size = new Vector2(50f, 70f);
    public Vector2 Size
    {
        get{ return _size; }
        set
        {
            _size = value;
            if(NumberImage != null)
            {
                var rect = NumberImage.GetComponent<RectTransform>();
                if(rect.sizeDelta != _size)
                {
                    Debug.Log("Size()");
                    rect.sizeDelta = _size;
                    // NumberObjects stays null until RefreshNumberObjects first runs, so it is
                    // built here before every digit child is resized.
                    if (NumberObjects == null) { RefreshNumberObjects(); }
                    foreach (var obj in NumberObjects)
                    {
                        obj.GetComponent<RectTransform>().sizeDelta = _size;
                    }
                    RefreshNumber();
                }
            }
        }
    }

    [SerializeField]
    float _gap = 40f;

    public float Gap
    {
        get { return _gap; }
        set
        {
            if(_gap != value)
            {
                _gap = value;
                RefreshNumber();
            }
        }
    }

    [SerializeField]
    float _signGap = 30f;
    public float SignGap
    {
        get { return _signGap; }
        set
        {
            if(_signGap != value)
            {
                _signGap = value;
                RefreshNumber();
            }
        }
    }

    [SerializeField]
	[Range(0,10)]
    int _digits;
    /// <summary>
    /// Digit count the children were last built for; RefreshNumber compares it with Digits to
    /// decide on a rebuild.
    /// </summary>
    int _oldDigits;
    public int Digits
    {
        get { return _digits; }
        set
        {
            if(_digits != value)
            {
                _digits = value;
                setMaxNumber();
                RefreshNumberDigits();
            }
        }
    }

    [SerializeField]
    bool _zeroPad;
    public bool ZeroPad
    {
        get { return _zeroPad; }
        set
        {
            _zeroPad = value;
            RefreshNumber();
        }
    }
    
    [SerializeField,Tooltip("符号を必ず表示するか")]
    bool _forceSign;
    public bool ForceSign
    {
        get { return _forceSign; }
        set
        {
            _forceSign = value;
            RefreshNumber();
        }
    }

    /// <summary>
    /// Alignment and ImageType are plain fields, so changing them takes effect only on the next
    /// RefreshNumber call.
    /// </summary>
    public NUMBER_ALIGNMENT Alignment = NUMBER_ALIGNMENT.CENTER;

    public NUMBER_IMAGE ImageType;

	/// <summary>
	/// Sets maxNumber to 10 to the power Digits, minus one: Digits 3 gives 999. With Digits 0 it is
	/// 0, which turns off both the minus sign and the clamp in RefreshNumber.
	/// </summary>
	private void setMaxNumber()
	{
		int max = Digits;
		maxNumber = 1;
		while (max > 0)
		{
			maxNumber *= 10;
			max--;
		}
		maxNumber -= 1;
	}

    List<GameObject> NumberObjects;
    public void RefreshNumber()
    {
        // Without the sign template there is nothing to clone or position, and zero digits draws
        // nothing.
        if(NumberImage == null || Digits <= 0)
        {
            return;
        }
        // RefreshNumberDigits sets _oldDigits before calling back into RefreshNumber, so the
        // nested call skips this branch; the outer call then continues and draws again.
        if(Digits != _oldDigits)
        {
            RefreshNumberDigits();
        }
        List<Sprite> sprites;
        switch (ImageType)
        {
            case NUMBER_IMAGE.WHITE:
                sprites = whiteBNumberSprites;
                break;
            case NUMBER_IMAGE.BLACK:
                sprites = blackWNumberSprites;
                break;
            case NUMBER_IMAGE.RED:
                sprites = redBNumberSprites;
                break;
            case NUMBER_IMAGE.RED2:
                sprites = redWNumberSprites;
                break;
            case NUMBER_IMAGE.GREED:
                sprites = greenBNumberSprites;
                break;
            case NUMBER_IMAGE.ITALIC:
                sprites = italicBNumberSprites;
                break;
            case NUMBER_IMAGE.WHITE2:
                sprites = white2NumberSprites;
                break;
            case NUMBER_IMAGE.GREEN2:
                sprites = green2NumberSprites;
                break;
            case NUMBER_IMAGE.BLUE2:
                sprites = blue2NumberSprites;
                break;
            case NUMBER_IMAGE.RED3:
                sprites = red2NumberSprites;
                break;
            default:
                sprites = whiteBNumberSprites;
                break;
        }

        bool isSignVisible = false;

        bool isMinus = false;
        int newDigits = 0;
        // With fewer children than Digits, newDigits stays 0 and only the layout and sign steps
        // below run.
        if (NumberObjects.Count >= Digits)
        {
            if (Visible)
            {
                int num = Mathf.Abs(Number);
                if (maxNumber > 0 && Number < 0)
                {
                    isMinus = true;
                    isSignVisible = true;
                }
                else if (ForceSign)
                {
                    isMinus = false;
                    isSignVisible = true;
                }
                // Values beyond the digit count are clamped and the sign image is shown as an
                // overflow marker: Digits 2 and Number 150 give 99 with the plus sprite, since
                // isMinus stays false.
                if (maxNumber > 0 && maxNumber < num)
                {
                    num = maxNumber;
                    isSignVisible = true;
                }
                // Writes the ones digit first and stops once the remaining value is 0, unless
                // ZeroPad is set. Number 305 with Digits 5 fills objects 0 to 2 with 5, 0, 3, and
                // ZeroPad adds 0, 0. Number 0 still writes one 0 because the check follows the
                // write.
                while (newDigits < Digits)
                {
                    int one = num % 10;
                    Image image = NumberObjects[newDigits].GetComponent<Image>();
                    image.color = new Color(1, 1, 1, 1);
                    image.sprite = sprites[one];
                    num /= 10;
                    newDigits++;
                    if (num == 0 && ZeroPad == false)
                    {
                        break;
                    }

				}
            }
            // Unused digits are hidden by zero alpha rather than deactivated, so they keep their
            // last sprite.
            for(int j = newDigits; j < NumberObjects.Count; j++)
            {
                Image image = NumberObjects[j].GetComponent<Image>();
                image.color = new Color(1, 1, 1, 0);
            }
        }
        RectTransform rt = GetComponent<RectTransform>();
        Vector2 numbersize = rt.sizeDelta;
        Vector2 pos = new Vector2(0, 0);
        // pos.x is the x of NumberObjects[0], the rightmost digit, and the loop below steps each
        // further digit Gap to the left. CENTER with Gap 40 and three digits gives 40, 0, -40, and
        // a shown sign adds SignGap/2 to each.
        switch (Alignment)
        {
            case NUMBER_ALIGNMENT.LEFT:
                // With centered pivots this puts the leftmost digit's left edge on this object's
                // left edge, and a shown sign pushes the digits right by SignGap to make room.
                pos.x = Gap * (newDigits - 1) + (Size.x - numbersize.x) / 2;
                if (isSignVisible) { pos.x += SignGap; }
                break;
            case NUMBER_ALIGNMENT.RIGHT:
                // With centered pivots this puts the ones digit's right edge on this object's
                // right edge; the sign gets no extra room here.
                pos.x = (numbersize.x - Size.x) / 2;
                break;
            case NUMBER_ALIGNMENT.CENTER:
            default:
                pos.x = Gap * (newDigits - 1) / 2;
                if (isSignVisible) { pos.x += SignGap / 2; }
                break;
        }
        for (int i = 0; i < newDigits; i++) {
            NumberObjects[i].transform.localPosition = pos;
            pos.x -= Gap;
        }
        // The loop leaves pos one Gap past the last digit, so this puts the sign SignGap left of
        // it: with Gap 40, SignGap 30 and a last digit at -25, the sign lands at -55.
        pos.x += (Gap - SignGap);
        NumberImage.transform.localPosition = pos;
        if (isSignVisible)
        {
            Image image = NumberImage.GetComponent<Image>();
            image.color = new Color(1, 1, 1, 1);
            if (isMinus)
            {
                image.sprite = sprites[10];
            }
            else
            {
                image.sprite = sprites[11];
            }
        }
        else
        {
            Image image = NumberImage.GetComponent<Image>();
            image.sprite = null;
            image.color = new Color(1, 1, 1, 0);
        }
    }

    /// <summary>
    /// Collects every direct child except NumberImage in hierarchy order, which decides which child
    /// shows which digit.
    /// </summary>
    void RefreshNumberObjects()
    {
        NumberObjects = new List<GameObject>();
        foreach (Transform obj in transform)
        {
            if(NumberImage == obj.gameObject) { continue; }
            NumberObjects.Add(obj.gameObject);
        }
    }
    /// <summary>
    /// Brings the child count to Digits: extra children are destroyed from the end with
    /// DestroyImmediate and trimmed from the list, and missing ones are cloned from NumberImage at
    /// its current position. RefreshNumber runs afterwards even when the count already matched.
    /// </summary>
    public void RefreshNumberDigits()
    {
        RefreshNumberObjects();
        if (Digits != _oldDigits)
        {
            _oldDigits = Digits;
            int Count = NumberObjects.Count;
            if (Count > Digits)
            {
                for (int i = NumberObjects.Count - 1; i >= Digits; i--)
                {
                    var obj = NumberObjects[i];
                    GameObject.DestroyImmediate(obj);
                }
                NumberObjects.RemoveRange(Digits, NumberObjects.Count - Digits);
            }
            else if (Count < Digits)
            {
                while (NumberObjects.Count < Digits)
                {
                    var position = NumberImage.transform.localPosition;
                    var add = Object.Instantiate(NumberImage);
                    add.transform.SetParent(transform,false);
                    add.transform.localPosition = position;
                    NumberObjects.Add(add);
                }
            }
        }
        RefreshNumber();
    }
}
