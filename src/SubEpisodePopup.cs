/*
 * Replaces "<br>" with line breaks, shows the first line as the title and the remaining text as
 * the body.
 */
using UnityEngine;
using UnityEngine.UI;


//サブエピソードテキスト表示用ポップアップ
public class SubEpisodePopup : MonoBehaviour
{
    [SerializeField]
    private Text bodyTxt;
    [SerializeField]
    private Text titleTxt;

    public void Init(string txtData)
    {
        string str = txtData.Replace("<br>","\n" );
        // Relies on at least one break; IndexOf returns -1 without one, and Substring then throws.
        string title = str.Substring(0, str.IndexOf("\n"));
        titleTxt.text = title;

        str = str.Replace(title + "\n", string.Empty);
        bodyTxt.text = str;


    }
}
