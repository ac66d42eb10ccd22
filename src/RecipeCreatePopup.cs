/*
 * Popup shown after a deck recipe is created. It closes itself, copies the recipe ID text to the
 * clipboard, or opens a URL-escaped share message with the recipe ID on Twitter or LINE.
 */
using UnityEngine;
using UnityEngine.UI;

public class RecipeCreatePopup : MonoBehaviour
{
	public Text DeckName;
	public Text RecipeID;

	void Start()
	{

	}

	void Update()
	{

	}

	public void OnClickOKButton()
	{
		ModalWindow.SetClose(base.gameObject);
	}

	public void OnClickCopyButton()
	{
		UniClipboard.SetText(RecipeID.text);
	}

	public void OnClickTwitterButton()
	{
		// The share message takes its ID from RecpeIDSetter.RecipeidStatic, not from the RecipeID
		// text that the copy button uses.
		string shareText = string.Format("『カード＆ダークネス』のデッキレシピを作成しました。レシピIDは「{0}」です。バトルで活用してください！",
		                                 RecpeIDSetter.RecipeidStatic);
		Application.OpenURL("http://twitter.com/intent/tweet?text=" + WWW.EscapeURL(shareText));
	}

	public void OnClickLineButton()
	{
		string shareText = string.Format("『カード＆ダークネス』のデッキレシピを作成しました。レシピIDは「{0}」です。バトルで活用してください！",
			RecpeIDSetter.RecipeidStatic);
		Application.OpenURL("http://line.naver.jp/R/msg/text/?" + WWW.EscapeURL(shareText, System.Text.Encoding.UTF8));
	}
}
