/*
 * Feeds pickup cards to a looping InfiniteScroll. After setup it listens for item updates. For
 * each update it passes the item object and a card to Updated. The card is chosen by wrapping the
 * item index over the array given to SetPickupCards, and no cards yields null.
 */
using UnityEngine;
using System;
using UnityEngine.Events;

public class GachaPickupInfiniteScrollSetup : MonoBehaviour, IInfiniteScrollSetup
{
    CardData[] _cards;

    public Action<GameObject, CardData> Updated;

    public void SetPickupCards(CardData[] cards)
    {
        _cards = cards;
    }

    public void OnPostSetupItems()
    {
        GetComponent<InfiniteScroll>().onUpdateItem.AddListener(OnUpdateItem);
    }

    public void OnUpdateItem(int itemCount, GameObject obj)
    {
        if(Updated != null)
        {
            if(_cards == null || _cards.Length == 0)
            {
                Updated(obj, null);
            }
            else
            {
                // The index is wrapped into the array. With 3 cards, index 4 maps to card 1 and
                // index -1 maps to card 2.
                var idx = itemCount % _cards.Length;
                if(idx < 0) { idx += _cards.Length; }

                Updated(obj, _cards[idx]);
            }
            
        }
    }
}
