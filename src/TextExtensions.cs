/*
 * Chainable helpers that set a UI Text's content and return the same Text. Every overload goes
 * through the string version, which on a null Text only logs and returns null. Numbers are
 * converted with the current culture.
 */
using UnityEngine;
using UnityEngine.UI;

public static class TextExtensions
{
    public static Text SetText(this Text _text, string str)
    {
        if (_text == null) {
            Debug.Log("テキストがNULL");
            return _text;
        }
        _text.text = str;
        return _text;
    }
    public static Text SetText(this Text _text, int str)
    {
        return _text.SetText(str.ToString());
    }
    public static Text SetText(this Text _text, float str)
    {
        return _text.SetText(str.ToString());
    }
    public static Text SetText(this Text _text, double str)
    {
        return _text.SetText(str.ToString());
    }

    public static Text SetFormatText(this Text _text, int num, string format)
    {
        return _text.SetText(num.ToString(format));
    }
    
    /// <summary>
    /// string.Format throws FormatException if the format refers to more arguments than are
    /// supplied.
    /// </summary>
    public static Text SetText(this Text _text, string format, params object[] args)
    {
        return SetText(_text, string.Format(format, args));
    }
}
