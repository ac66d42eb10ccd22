/*
 * Helpers that apply one fixed colour, parsed from an HTML hex code, to a Button, Image or Text,
 * with the alpha supplied by the caller. The button helpers also make the Image the button's
 * target graphic and replace its whole ColorBlock. Two of them also register a click listener.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// カラーコード設定用
/// Text,Image,ImageButtonの色をアルファ値込みでカラーコードから設定
/// UnityEngine.uiのUIが必要
/// </summary>
/// <remarks>
/// ShopScenの時は0.7fを渡す　それ以外の場合は1fを渡す。
/// </remarks>
public static partial class HexColorChange
{
    /// <summary>
    /// Needs a Button and an Image on the same GameObject. The highlighted alpha is alfer minus
    /// 0.25, so 1 gives 0.75 and 0.7 gives 0.45.
    /// </summary>
    public static void GetButtonAddListener(GameObject button,UnityAction function,float alfer = 1f)
    {
        Button btn = button.GetComponent<Button>();
        Image img = button.GetComponent<Image>();
        string colorCode = "#00ABFFFF";
        Color colorHex; //Color型
        // Only selectedColor keeps the parsed alpha. Every other state built from this colour
        // swaps in alfer.
        ColorUtility.TryParseHtmlString(colorCode, out colorHex);   // Html用カラーコードを変換
        btn.targetGraphic = img;
        // AddListener adds to any existing listeners. Calling this twice on one button runs the
        // function twice per click.
        btn.onClick.AddListener(function);
        // The pressed state is plain white at alfer, not the blue.
        btn.colors = new ColorBlock()
        {
            selectedColor = colorHex,
            colorMultiplier = 1,
            fadeDuration = 0.1f,
            normalColor = new Color(colorHex.r, colorHex.g, colorHex.b, alfer),
            highlightedColor = new Color(colorHex.r, colorHex.g, colorHex.b, alfer - 0.25f),
            disabledColor = Color.gray,
            pressedColor = new Color(Color.white.r, Color.white.g, Color.white.b, alfer)
        };
    }
    /// <summary>
    /// Does the same as GetButtonAddListener, but takes the Button itself instead of its
    /// GameObject.
    /// </summary>
    public static void ButtonAddListener(Button btn,UnityAction function, float alfer = 1f)
    {
        Image img = btn.GetComponent<Image>();
        string colorCode = "#00ABFFFF";
        Color colorHex; //Color型
        ColorUtility.TryParseHtmlString(colorCode, out colorHex);   // Html用カラーコードを変換
        btn.targetGraphic = img;
        btn.onClick.AddListener(function);
        btn.colors = new ColorBlock()
        {
            selectedColor = colorHex,
            colorMultiplier = 1,
            fadeDuration = 0.1f,
            normalColor = new Color(colorHex.r, colorHex.g, colorHex.b, alfer),
            highlightedColor = new Color(colorHex.r, colorHex.g, colorHex.b, alfer - 0.25f),
            disabledColor = Color.gray,
            pressedColor = new Color(Color.white.r, Color.white.g, Color.white.b, alfer)
        };
    }
    /// <summary>
    /// Sets the colours only, with no listener and fixed alphas: 0.7 for normal and pressed, 0.5
    /// for highlighted.
    /// </summary>
    public static void GetButtonColorBlock(Button button)
    {
        Button btn = button.GetComponent<Button>();
        Image img = button.GetComponent<Image>();
        string colorCode = "#00ABFFFF";
        Color colorHex; //Color型
        ColorUtility.TryParseHtmlString(colorCode, out colorHex);   // Html用カラーコードを変換
        btn.targetGraphic = img;
        btn.colors = new ColorBlock()
        {
            selectedColor = colorHex,
            colorMultiplier = 1,
            fadeDuration = 0.1f,
            normalColor = new Color(colorHex.r, colorHex.g, colorHex.b, 0.7f),
            highlightedColor = new Color(colorHex.r, colorHex.g, colorHex.b, 0.5f),
            disabledColor = Color.gray,
            pressedColor = new Color(Color.white.r, Color.white.g, Color.white.b, 0.7f)
        };
    }
    /// <summary>
    /// Needs an Image on the object. Its colour becomes the fixed blue at alpha alfer.
    /// </summary>
    public static void ImageColorChange(GameObject image,float alfer = 1f)
    {
        Image img = image.GetComponent<Image>();
        string colorCode = "#00ABFFFF";
        Color colorHex; //Color型
        ColorUtility.TryParseHtmlString(colorCode, out colorHex);   // Html用カラーコードを変換
        img.color = new Color(colorHex.r, colorHex.g, colorHex.b, alfer);
    }
    /// <summary>
    /// Works the same way for a Text component.
    /// </summary>
    public static void TextColorChange(GameObject text, float alfer = 1f)
    {
        Text txt = text.GetComponent<Text>();
        string colorCode = "#00ABFFFF";
        Color colorHex; //Color型
        ColorUtility.TryParseHtmlString(colorCode, out colorHex);   // Html用カラーコードを変換
        txt.color = new Color(colorHex.r, colorHex.g, colorHex.b, alfer);
    }
}
