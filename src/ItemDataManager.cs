/*
 * Maps reward and shop item descriptions to icon sprites and display names. GetImage switches on
 * an item type string: currency and ticket types return sprites assigned in the Inspector. CARD
 * and ITEM look the id up in CardStatus.CardStatusDic or Item.ItemDic and load the image through
 * AssetBundleManager or Item.GetSprite. GetGoldImage and GetGemImage pick a bundle sprite for
 * certain amounts or product ids and otherwise fall back to Inspector sprites chosen by quantity.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections.Generic;
using System;

public class ItemDataManager : SingletonMonoBehaviour<ItemDataManager>
{
	[Header ("画像の参照")]
	[SerializeField, Tooltip ("ゴールドのアイコン画像")]
	private Sprite gold;
	[SerializeField, Tooltip ("エーテルのアイコン画像")]
	private Sprite craftPoint1;
	[SerializeField, Tooltip ("スーパーエーテルのアイコン画像")]
	private Sprite craftPoint2;
	[SerializeField, Tooltip ("ウルトラエーテルのアイコン画像")]
	private Sprite craftPoint3;
	[SerializeField, Tooltip ("チャレンジチケットのアイコン画像")]
	private Sprite challengeTicket;
	[SerializeField, Tooltip ("ガチャチケットのアイコン画像")]
	private Sprite gachaTicket;
	[SerializeField, Tooltip ("ジェムのアイコン画像")]
	private Sprite crystal;
	[SerializeField, Tooltip ("ジェムの欠片のアイコン画像")]
	private Sprite crystalShard;
	[SerializeField]
	private Sprite gole1over;
	[SerializeField]
	private Sprite gole10000over;
	[SerializeField]
	private Sprite gole100000over;
	[SerializeField]
	private Sprite gem1;
	[SerializeField]
	private Sprite gem5over;
	[SerializeField]
	private Sprite gem100over;
	[SerializeField, Tooltip ("デフォルトアイテムのアイコン画像")]
	private Sprite defaultItem;

	/// <summary>
	/// Overload for callers that need only the sprite; the display name is discarded.
	/// </summary>
	public Sprite GetImage(string itemType,int itemId)
	{
		string itemName;
		return GetImage(itemType,itemId,out itemName);
	}

	public Sprite GetImage(string itemType,int itemId, out string itemName)
	{
		switch(itemType)
		{
		case "GOLD":
			itemName="ゴールド";
			return gold;
		case "CRAFT_POINT"://ServerCommon.ItemType.CRAFT_POINT使いたかったが他でも使われてるのでとりあえず
		// CRAFT_POINT is treated the same as CRAFT_POINT_1.
		case "CRAFT_POINT_1":
			itemName="ブルーエーテル";
			return craftPoint1;
		case "CRAFT_POINT_2":
			itemName="パープルエーテル";
			return craftPoint2;
		case "CRAFT_POINT_3":
			itemName="ゴールドエーテル";
			return craftPoint3;
		case "C_TICKET":
			itemName="チャレンジチケット";
			return challengeTicket;
		case "G_TICKET":
			itemName="ガチャチケット";
			return gachaTicket;
		case "CRYSTAL":
			itemName="ジェム";
			return crystal;
		case "CRYSTAL_SHARD":
			itemName="ジェムの欠片";
			return crystalShard;
		// A null sprite from the bundle is replaced by defaultItem. A missing id or null entry
		// falls through to the generic name and null. If the load throws, the exception is logged,
		// and the card name set above is overwritten with the generic name.
		case "CARD":
			CardData cardData;
			if(CardStatus.CardStatusDic.TryGetValue(itemId, out cardData) && cardData != null)
			{
				itemName=cardData.name;
				try{
					return AssetBundleManager.Instance.GetDataFromAssetBundle<Sprite>("card", cardData.image) ?? defaultItem;
				}catch(Exception e){
					Debug.LogException(e);
				}
			}
			break;
		case "ITEM":
			ItemData itemData;
			if(Item.ItemDic.TryGetValue(itemId, out itemData) && itemData != null)
			{
				itemName=itemData.name;
				try{
					return Item.GetSprite(itemData) ?? defaultItem;
				}catch(Exception e){
					Debug.LogException(e);
				}
			}
			break;
		}

		// Reached for unknown types and failed CARD or ITEM lookups. The out parameter needs a
		// value on every path, and callers get null rather than defaultItem.
		itemName="アイテム";
		return null;
	}

	/// <summary>
	/// ゴールドの量によって所持金欄の表示を切り替える
	/// </summary>
	/// <param name="num">ゴールドの量</param>
	public Sprite GetGoldImage(int num)
	{
		// Exactly 1000, 10000 and 100000 get dedicated sprites from the image bundle. Other
		// amounts use tiers: 5000 gives gole1over, 50000 gives gole10000over and 200000 gives
		// gole100000over. Zero and negative amounts fall in the first tier.
		if(num == 1000){
			return AssetBundleManager.Instance.GetDataFromAssetBundle<Sprite>("image", "gold1000");
		}
		else if(num == 10000){
			return AssetBundleManager.Instance.GetDataFromAssetBundle<Sprite>("image", "gold10000");
		}
		else if(num == 100000){
			return AssetBundleManager.Instance.GetDataFromAssetBundle<Sprite>("image", "gold100000");
		}
		if (num < 10000)
		{
			return gole1over;
		}
		else if (num < 100000)
		{
			return gole10000over;
		}
		
		return gole100000over;
	}

	public Sprite GetGemImage(int num,string product_id)
	{
		// Each listed store product id maps to a bundle sprite named after the id's last segment.
		switch (product_id)
		{
			case "com.zaltarix.darma.j5":
				return AssetBundleManager.Instance.GetDataFromAssetBundle<Sprite>("image", "j5");
			case "com.zaltarix.darma.j30":
				return AssetBundleManager.Instance.GetDataFromAssetBundle<Sprite>("image", "j30");
			case "com.zaltarix.darma.j65":
				return AssetBundleManager.Instance.GetDataFromAssetBundle<Sprite>("image", "j65");
			case "com.zaltarix.darma.j240":
				return AssetBundleManager.Instance.GetDataFromAssetBundle<Sprite>("image", "j240");
			case "com.zaltarix.darma.j370":
				return AssetBundleManager.Instance.GetDataFromAssetBundle<Sprite>("image", "j370");
			case "com.zaltarix.darma.j750":
				return AssetBundleManager.Instance.GetDataFromAssetBundle<Sprite>("image", "j750");
			case "com.zaltarix.darma.s10":
				return AssetBundleManager.Instance.GetDataFromAssetBundle<Sprite>("image", "s10");
			case "com.zaltarix.darma.s60":
				return AssetBundleManager.Instance.GetDataFromAssetBundle<Sprite>("image", "s60");
			case "com.zaltarix.darma.s130":
				return AssetBundleManager.Instance.GetDataFromAssetBundle<Sprite>("image", "s130");
			case "com.zaltarix.darma.s480":
				return AssetBundleManager.Instance.GetDataFromAssetBundle<Sprite>("image", "s480");
			case "com.zaltarix.darma.s740":
				return AssetBundleManager.Instance.GetDataFromAssetBundle<Sprite>("image", "s740");
			case "com.zaltarix.darma.s1500":
				return AssetBundleManager.Instance.GetDataFromAssetBundle<Sprite>("image", "s1500");
			case "com.zaltarix.darma.d7":
				return AssetBundleManager.Instance.GetDataFromAssetBundle<Sprite>("image", "d7");
			case "com.zaltarix.darma.d15":
				return AssetBundleManager.Instance.GetDataFromAssetBundle<Sprite>("image", "d15");
			case "com.zaltarix.darma.d30":
				return AssetBundleManager.Instance.GetDataFromAssetBundle<Sprite>("image", "d30");
			case "com.zaltarix.darma.jpack":
				return AssetBundleManager.Instance.GetDataFromAssetBundle<Sprite>("image", "jpack");
		}

		// Any other id uses the quantity: anything below 5 gives gem1, 5 to 99 give gem5over, and
		// 100 or more give gem100over.
		if (num < 5)
		{
			return gem1;
		}
		else if (num < 100)
		{
			return gem5over;
		}
		else
		{
			return gem100over;
		}
	}


	private static Dictionary<string, int> btt; 
	private static Dictionary<string, int> btu; 

	/// <summary>
	/// Unlike GetImage, this has no defaultItem fallback, and it returns null for an unknown card.
	/// </summary>
	public Sprite GetCardImage(int cardID)
	{
		CardData cardData =null;
		if(CardStatus.CardStatusDic.TryGetValue(cardID, out cardData) && cardData != null)
		{
			return AssetBundleManager.Instance.GetDataFromAssetBundle<Sprite>("card", cardData.image);
		}
		return null;
	}
	/// <summary>
	/// Same lookup as GetCardImage, but it loads the image name with an "i" prefix from the card
	/// bundle.
	/// </summary>
	public Sprite GetICardImage(int cardID)
	{
		CardData cardData =null;
		if(CardStatus.CardStatusDic.TryGetValue(cardID, out cardData) && cardData != null)
		{
			return AssetBundleManager.Instance.GetDataFromAssetBundle<Sprite>("card", "i"+cardData.image);
		}
		return null;
	}
}
