/*
 * Wires banner items of an InfiniteScroll to their data. After the scroll has set up its items,
 * OnUpdateItem is registered for item updates and any parent ScrollRect is switched to
 * unrestricted movement. Each recycled item object then gets its BannerButton refilled from the
 * banner manager.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(InfiniteScroll))]
public class BannerScrollItemController : UIBehaviour, IInfiniteScrollSetup
{
    [SerializeField]
    private CanpainBanner bannerManager;

    public void OnPostSetupItems()
    {
        GetComponent<InfiniteScroll>().onUpdateItem.AddListener(OnUpdateItem);
        var ScrollRect = GetComponentInParent<ScrollRect>();
        if (ScrollRect)
        {
            ScrollRect.movementType = UnityEngine.UI.ScrollRect.MovementType.Unrestricted;
        }
    }

	public void OnUpdateItem(int itemCount, GameObject obj)
	{
        // Falls back to the nearest CanpainBanner in the parents when none was assigned in the
        // Inspector; the lookup runs once and the result is kept.
        if(bannerManager == null)
        {
            bannerManager = GetComponentInParent<CanpainBanner>();
        }

		BannerButton buttonControll = obj.GetComponentInChildren<BannerButton>();
        buttonControll.UpdateItem(bannerManager.GetInfo(itemCount));
	}
}
