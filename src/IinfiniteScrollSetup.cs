/*
 * Callbacks for an infinite scroll, fired after item setup and for each item update.
 */
using UnityEngine;

public interface IInfiniteScrollSetup
{
	void OnPostSetupItems();

	void OnUpdateItem(int itemCount, GameObject obj);
}
