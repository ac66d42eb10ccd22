/*
 * Holds the label and rect references that MapIcon shows, hides and reads.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapName : MonoBehaviour
{
	public RectTransform RootRecttransform;

	public RectTransform Recttransform;

	public Text NameText;

	private void OnEnable()
	{
	}
}
