/*
 * Holds the base image and the two text fields of a battle message box. Callers set the speaker
 * name, which is skipped when no name text is assigned, and the message body.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleMessageUI : MonoBehaviour
{
	[SerializeField, Tooltip("イメージ Image")]
	private Image baseImage;
	[SerializeField, Tooltip("名前表示 Text")]
	private Text NameText;
	[SerializeField, Tooltip("メッセージ表示 Text")]
	private Text MessageText;

	//======================================

	public Image BaseImage { get { return baseImage; } }

	//======================================

	public void SetTextName(string name)
	{
		if(NameText != null)
			NameText.text = name;
	}

	public void SetTextMessage(string message)
	{
		MessageText.text = message;
	}
}
