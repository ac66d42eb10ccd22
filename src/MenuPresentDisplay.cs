using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The present page: the unopened count, the list (ScrollContent recycles copies of
/// prefabScrollItem), receive-all and the way to the history.
/// </summary>
public class MenuPresentDisplay : MonoBehaviour
{
	public bool flagInit;

	public Button btnBulkReceive;
	public Button btnGotoHistory;

	public Text txtUnopendCount;

	public GameObject objScrollContent;
	public GameObject prefabScrollItem;
	public InfiniteScroll ScrollContent;
}
