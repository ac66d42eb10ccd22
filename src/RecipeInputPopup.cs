/*
 * Popup for entering a deck recipe ID. OK closes the popup, then passes the ID to the deck
 * controller if it is purely ASCII letters and digits, or otherwise shows an error dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class RecipeInputPopup : MonoBehaviour
{
	public DeckUnitController2 Deckunitcontroller2;
	public Text InputRecipeID;
	public JOB_TYPE Jobtype;
	public InputField IDInput;

	void Start()
	{

	}

	void Update()
	{

	}

	// #UI関数
	public void OnClickOKButton()
	{
		OnClickCloseButton();

		if (IsAlphanumeric(InputRecipeID.text))
		{
			Deckunitcontroller2.InputRecipeID(InputRecipeID.text);
		}
		else
		{
			ModalWindow.ModalOk("レシピ読み込みエラー", "存在しないレシピが入力されています。\nレシピを確認して、再度入力してください。", null);
        }
	}

	public static bool IsAlphanumeric(string target)
	{
		// The anchors and + require at least one character, all from 0-9, a-z or A-Z, so an empty
		// entry or "ab-12" fails.
		Regex regex = new Regex("^[0-9a-zA-Z]+$");
		return regex.IsMatch(target);
	}

	public void OnClickCloseButton()
	{
		ModalWindow.SetClose(base.gameObject);
	}
}
