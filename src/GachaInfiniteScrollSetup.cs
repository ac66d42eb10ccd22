/*
 * Passes InfiniteScroll item updates to UpdatedItem after adding InitialIndex to the reported
 * value, e.g. 5 and 2 give 7.
 */
using UnityEngine;

public class GachaInfiniteScrollSetup : MonoBehaviour, IInfiniteScrollSetup {

	public System.Action<int, GameObject> UpdatedItem;

	public int InitialIndex {
		get;set;
	}

	public void OnPostSetupItems() {
		GetComponent<InfiniteScroll>().onUpdateItem.AddListener(OnUpdateItem);
	}

	public void OnUpdateItem( int itemCount, GameObject obj )
	{
		if(UpdatedItem != null) UpdatedItem(InitialIndex + itemCount, obj);
	}
}
