/*
 * Finds an enemy's deck row in the "enemydeck" CSV asset from the "csv" bundle and turns its ten
 * card id and level pairs into a list shaped as {"card": {"card_id": long, "lv": long}}. The asset
 * is requested on every call. Any exception while loading or searching is swallowed and yields
 * null, as does an unknown id, and GetEnemyDeckCardArray passes that null on.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public static class EnemyDeck
{
    public static EnemyDeckData GetEnemyDeckData(int enemy_id)
    {
        try
        {
            CSVEnemyDeckData dataEnemyDeckData = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<CSVEnemyDeckData>("csv", "enemydeck");
            // If several rows share the id, only the first is used.
            return dataEnemyDeckData.enemyDeckData.FirstOrDefault(x => x.enemy_id == enemy_id);
        }
        catch
        {
        }
        return null;
    }
    
    public static List<object> GetEnemyDeckCardArray(int enemy_id)
    {
        var data = GetEnemyDeckData(enemy_id);
        if (data == null) return null;
        return new List<object>() {
			ToCardStatusTable(data.card_id0, data.card_lv0),
			ToCardStatusTable(data.card_id1, data.card_lv1),
			ToCardStatusTable(data.card_id2, data.card_lv2),
			ToCardStatusTable(data.card_id3, data.card_lv3),
			ToCardStatusTable(data.card_id4, data.card_lv4),
			ToCardStatusTable(data.card_id5, data.card_lv5),
			ToCardStatusTable(data.card_id6, data.card_lv6),
			ToCardStatusTable(data.card_id7, data.card_lv7),
			ToCardStatusTable(data.card_id8, data.card_lv8),
			ToCardStatusTable(data.card_id9, data.card_lv9),
        };
    }

    static Dictionary<string, object> ToCardStatusTable(int card_id, int lv)
    {
        Dictionary<string, object> table = new Dictionary<string, object>();
        table["card"] = new Dictionary<string, object>()
        {
            { "card_id", (long)card_id },
            { "lv", (long)lv }
        };
        return table;
    }
}
