/*
 * Loads the rows of the "opening" asset from the "csv" asset bundle and returns only the rows for
 * one page. OpeningData is a serializable row of page, key and text, and CSVOpeningData is a
 * ScriptableObject that holds the full list of rows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class OpeningData
{
    public int page;
    public string key;
    public string text;
}

public class CSVOpeningData : ScriptableObject
{
    public List<OpeningData> opData;
}

public class TutorialOpening
{
    //ページ数をわたしてページ数のデータのリストを渡す
    public static List<OpeningData> OpeningDataListPage(int page)
    {
        CSVOpeningData csvOpeningData = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<CSVOpeningData>("csv", "opening");
        List<OpeningData> pageData = new List<OpeningData>();
        // Rows keep their asset order, and a page with no rows gives an empty list.
        foreach (OpeningData p in csvOpeningData.opData)
        {
            if (page == p.page)
            {
                pageData.Add(p);
            }
        }
        return pageData;
    }

}
