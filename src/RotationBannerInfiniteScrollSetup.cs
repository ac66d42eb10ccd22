/*
 * Once the sibling InfiniteScroll has set up its items, this forwards each item update to
 * ItemUpdated with the index and object unchanged. RotationBanner subscribes to ItemUpdated in
 * Awake.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

public class RotationBannerInfiniteScrollSetup : MonoBehaviour, IInfiniteScrollSetup {

    public System.Action<int, GameObject> ItemUpdated;
    
    public void OnPostSetupItems()
    {
        GetComponent<InfiniteScroll>().onUpdateItem.AddListener(OnUpdateItem);
    }

    public void OnUpdateItem(int itemCount, GameObject obj)
    {
        if(ItemUpdated != null)
        {
            ItemUpdated(itemCount, obj);
        }
    }
}
