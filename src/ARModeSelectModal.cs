using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The AR mode choice: the deck appears on a detected plane (plane mode) or in mid-air (space mode).
/// </summary>
public class ARModeSelectModal : MonoBehaviour
{
	public Text txtTitle;
	public Text txtMain;
	public Button btnPlane;
	public Button btnSpace;

	public void TextSetting(string someTitle, string someMain, string somePlane, string someSpace)
	{
		txtTitle.SetText(someTitle);
		txtMain.SetText(someMain);
		btnPlane.GetComponentInChildren<Text>().SetText(somePlane);
		btnSpace.GetComponentInChildren<Text>().SetText(someSpace);
	}

	public void EventSetting(Action somePlaneAction, Action someSpaceAction)
	{
		btnPlane.onClick.AddListener(() => { somePlaneAction(); });
		btnSpace.onClick.AddListener(() => { someSpaceAction(); });
	}
}
