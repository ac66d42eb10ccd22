/*
 * Loads the rows of the "memory_world" CSV asset into a static list on first access and keeps
 * returning that list until ReleaseDic sets it to null, which forces a reload on the next read.
 */
using System.Collections.Generic;

public class WORLDMEMORYSTATUS
{
	private static List<MemoryWorldData> _MemoryWorld;

	public static List<MemoryWorldData> MemoryWorld
	{
		get
		{
			if (_MemoryWorld == null)
			{
				_MemoryWorld = new List<MemoryWorldData>();
				var table = AssetBundleManager.Instance.GetDataFromAssetBundle<CSVMemoryWorldData>("csv", "memory_world");

				// For each row in the loaded CSV file
				foreach (MemoryWorldData tmp in table.memoryworldData)
				{
					_MemoryWorld.Add(tmp);
				}
			}

			return _MemoryWorld;
		}
	}

	public static void ReleaseDic()
	{
		_MemoryWorld = null;
	}
}
