/*
 * Copies the rows of the "memory_world_content" CSV asset into a static list on first access and
 * returns that same list on later reads. ReleaseDic sets it to null, so the next read loads the
 * rows from the asset bundle again.
 */
using System.Collections.Generic;

public class WORLDMEMORYCONTENTSTATUS
{
	private static List<MemoryWorldContentData> _MemoryWorldContent;

	public static List<MemoryWorldContentData> MemoryWorldContent
	{
		get
		{
			if (_MemoryWorldContent == null)
			{
				_MemoryWorldContent = new List<MemoryWorldContentData>();
				var table = AssetBundleManager.Instance.GetDataFromAssetBundle<CSVMemoryWorldContentData>("csv", "memory_world_content");

				// For each row in the loaded CSV file
				foreach (MemoryWorldContentData tmp in table.memoryworldcontentData)
				{
					_MemoryWorldContent.Add(tmp);
				}
			}

			return _MemoryWorldContent;
		}
	}

	public static void ReleaseDic()
	{
		_MemoryWorldContent = null;
	}
	public WORLDMEMORYCONTENTSTATUS()
	{
	}
}
