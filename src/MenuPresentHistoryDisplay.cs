using UnityEngine;

/// <summary>
/// The page of received presents: ScrollContent recycles copies of prefabScrollItem.
/// </summary>
public class MenuPresentHistoryDisplay : MonoBehaviour
{
	public GameObject objScrollContent;
	public GameObject prefabScrollItem;
	public InfiniteScroll ScrollContent;
}
