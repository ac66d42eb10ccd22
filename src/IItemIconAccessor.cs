/*
 * Contract for looking up an item's icon sprite by type and id.
 */
using UnityEngine;

	public interface IItemIconAccessor
	{
		Sprite GetItemIcon(string type, int id);
	}
