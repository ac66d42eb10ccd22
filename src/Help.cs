/*
 * Lazily builds a lookup from id to HelpData out of the "help" CSV in the "csv" asset bundle, and
 * keeps it until ReleaseDic clears it.
 */
using System.Collections.Generic;

public static class Help
{
    private static Dictionary<int, HelpData> _helpDic = null;

    public static Dictionary<int, HelpData> HelpDic
    {
        get
        {
            if (_helpDic == null)
            {
                _helpDic = new Dictionary<int, HelpData>();
                var helpData = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<CSVHelpData>("csv", "help");
                foreach (var data in helpData.helpData)
                {
                    // Assigning by index means a duplicate id keeps the last row.
                    _helpDic[data.id] = data;
                }
            }
            return _helpDic;
        }
    }

    public static void ReleaseDic()
    {
        // The next HelpDic access reloads the data from the asset bundle.
        _helpDic = null;
    }

}
