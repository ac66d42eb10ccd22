/*
 * Holds map symbol rows loaded from an asset bundle and serves them through a static lookup keyed
 * by SYMBOL_ID. MapDic builds the dictionary on first access, and ReleaseDic drops it so that the
 * next access loads it again.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MapData
{
    public int		SYMBOL_ID;
    public string	NAME;
    public string	IMAGE;
    public int		MAP_X;
    public int		MAP_Y;
    public int		PAGE_ID;
}

public class CSVMapData : ScriptableObject
{
    public List<MapData> mapData;
}

public class MAPSTATUS
{
    static Dictionary<int, MapData> _mapDic = null;

    public static Dictionary<int, MapData> MapDic
    {
        get
        {
            if (_mapDic == null)
            {
                _mapDic = new Dictionary<int, MapData>();
                CSVMapData data = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<CSVMapData>("csv", "map");
                foreach (MapData mdata in data.mapData)
                {
                    int id = mdata.SYMBOL_ID;
                    // Dictionary.Add throws on a repeated key, so every row must carry a distinct
                    // SYMBOL_ID.
                    _mapDic.Add(id, mdata);
                }
            }
            return _mapDic;
        }
    }

    public static void ReleaseDic()
    {
        _mapDic = null;
    }
}
