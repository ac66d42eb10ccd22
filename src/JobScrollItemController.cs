/*
 * Hooks into InfiniteScroll setup for job items. After the items are set up, the parent ScrollRect
 * is switched to unrestricted movement and a flag is set, which OnUpdateItem checks before passing
 * the item index to the JobNode under the recycled object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(InfiniteScroll))]
public class JobScrollItemController : UIBehaviour, IInfiniteScrollSetup
{
    bool isSetuped = false;

    public void OnPostSetupItems()
    {
        var scrollRect = GetComponentInParent<ScrollRect>();
        scrollRect.movementType = ScrollRect.MovementType.Unrestricted;

        isSetuped = true;
    }

	public void OnUpdateItem(int itemCount, GameObject obj)
    {
        if(isSetuped)
        {
            return;
        }
		JobNode jbctrl = obj.GetComponentInChildren<JobNode>();
		jbctrl.UpdateItem(itemCount);
	}
}
