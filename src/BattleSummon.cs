/*
 * Holds a lazily built static lookup of summon data by SUMMON_TYPE, loaded from the "summon" asset
 * in the "csv" bundle on first access; ReleaseDic drops it, so the next access reloads it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Summon処理を切り出し CSV 読み込み対象 

/// <summary>
/// 召喚UI
/// </summary>
public class BattleSummon : MonoBehaviour
{
	#region parameter

	private static Dictionary<SUMMON_TYPE, SummonData> _summonDic = null;
	/// <summary>
	/// 召喚ディクショナリ
	/// </summary>
	public static Dictionary<SUMMON_TYPE, SummonData> SummonDic {
		get {
			if (_summonDic == null) {
				// 初回参照の場合は初期化
				_summonDic = new Dictionary<SUMMON_TYPE, SummonData>();

				// CSV 読み込み
				var summonDataSource = AssetBundleManager.Instance.GetDataFromAssetBundle<CSVSummonData>( "csv" , "summon" );
			
				foreach ( var summonData in summonDataSource.summonData ) 
				{
					var key = summonData.type;
					// Add throws if two rows share a type, so each type must appear only once in
					// the asset.
					_summonDic.Add( key, summonData );
				}
			}

			return _summonDic;
		}
	}

	/// <summary>
	/// 召喚ディクショナリを解除
	/// </summary>
	public static void ReleaseDic() {
		_summonDic = null;
	}

	#endregion parameter
}
