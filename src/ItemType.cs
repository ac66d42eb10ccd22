/*
 * Defines string codes for gold, craft point tiers, tickets, crystals, cards and items, and turns
 * a code into a Japanese display name. For card and item codes the name comes from lookup tables
 * in CardStatus and Item, keyed by the id passed with the code.
 */
using System.Collections.Generic;

using UnityEngine;


public class ItemType
{
	// users ： gold
	public const string mGold = "GOLD";
	// users ： craft_point
	public const string mCraftPoint = "CRAFT_POINT";
	public const string mCraftPoint1 = "CRAFT_POINT_1";
	public const string mCraftPoint2 = "CRAFT_POINT_2";
	public const string mCraftPoint3 = "CRAFT_POINT_3";
	// users ： c_ticket
	public const string mChallengeTicket = "C_TICKET";
	// users ： g_ticket
	public const string mGachaTicket = "G_TICKET";
	// users ： crystal
	public const string mCrystal = "CRYSTAL";
	// users ： crystal_shard
	public const string mCrystalShard = "CRYSTAL_SHARD";
	//カード
	public const string mCard = "CARD";
	//アイテム
	public const string mItem = "ITEM";

	static Dictionary<string, int> bvs;

	/// <summary>
	/// ItemType で名前を取得する
	/// </summary>
	public static string GetItemName( string someItemType, int someItemId = 0 )
	{
		// Matching is exact and case-sensitive on the constant strings; for example "GOLD" gives
		// the gold label, but "gold" falls through to the default branch.
		switch( someItemType )
		{
			case mGold: 				return "ゴールド";
			case mCraftPoint:			return "エーテル";
			case mCraftPoint1:			return "ブルーエーテル";
			case mCraftPoint2:			return "パープルエーテル";
			case mCraftPoint3:			return "ゴールドエーテル";
			case mChallengeTicket:		return "チャレンジチケット";
			case mGachaTicket:			return "ガチャチケット";
			case mCrystal:				return "ジェム";
			case mCrystalShard:	 		return "ジェムの欠片";
			// Card names are read through the CardStatusDic indexer with someItemId, which
			// defaults to 0 when the caller passes only the type.
			case mCard:					return CardStatus.CardStatusDic[someItemId].name;
			case mItem:
				ItemData itemData;
				// Item names fall back to the generic item label when the id is absent from
				// ItemDic or its entry is null, so this branch never returns an empty string.
				if(Item.ItemDic.TryGetValue(someItemId, out itemData) && itemData != null){
					return itemData.name;
				}
				else{
					return "アイテム"; 
				}
			// An unknown code only logs a warning and breaks out, so the caller receives
			// string.Empty from the final return.
			default:					Debug.LogWarning( "PresentType ： GetItemName ： Switch Case Not Found!!" );	break;
		}

		return string.Empty;
	}

}
