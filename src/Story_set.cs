/*
 * Loads a named story CSV asset and returns its command rows for a single page.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class StoryData
{
	public int page;
	//使うコマンドを指定
	public STORY_COMMAND command;
	public string P1;
	public string P2;
}

public class CSVStoryData : ScriptableObject
{
	public List<StoryData> storyData; //リストとして宣言
}

public class Story
{
    public static List<StoryData> StoryDataListPage(string name,int page)
    {
		// The asset is fetched again on every call. Rows keep their asset order, and a page with
		// no rows gives an empty list.
		var data = AssetBundleManager.Instance.GetDataFromAssetBundle<CSVStoryData>("csv", name);
		List<StoryData> storyList = new List<StoryData>();
		foreach (var item in data.storyData)
		{
			if (page == item.page)
			{
				storyList.Add(item);
			}
		}
		return storyList;
    }
}
