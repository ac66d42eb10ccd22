/*
 * One clickable map point. Init labels it and marks it with the top sprite and cursor when its
 * symbol is the latest one. Hovering shows the name, and clicking records the choice in UserData
 * before asking the controller for the story check.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MapIcon : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
	[SerializeField]
	private MapName Mapname;

	[SerializeField]
	private Image Icon;

	[SerializeField]
	private Sprite TopIcon;

	[SerializeField]
	private Image Cursor;

	public QuestMainController Questmaincontroller;

	private int SymbolID;

	public void Init(MapData mapData, int symbleID)
	{
		Mapname.NameText.text = mapData.NAME;
		SymbolID = mapData.SYMBOL_ID;
		if (mapData.SYMBOL_ID == symbleID)
		{
			Icon.sprite = TopIcon;
			Cursor.gameObject.SetActive(true);
		}
		else
		{
			Cursor.gameObject.SetActive(false);
		}
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		Mapname.gameObject.SetActive(true);
		// Moving to the last sibling draws this icon and its name above the other icons under the
		// same parent.
		base.gameObject.transform.SetAsLastSibling();
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		Mapname.gameObject.SetActive(false);
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		SingletonMonoBehaviour<UserData>.Instance.SelectedMapName = Mapname.NameText.text;
		SingletonMonoBehaviour<UserData>.Instance.SelectedSymbolID = SymbolID;
		Questmaincontroller.ShowStoryCheck(SymbolID, true);
	}
}
