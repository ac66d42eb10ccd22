/*
 * Holds stamp rows loaded from a data asset and looks up the image name and voice key for a stamp
 * number and a job. The table is built on first access to StampDic and kept until ReleaseDic; the
 * next access after that loads it again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// スタンプデータ
/// </summary>
[Serializable]
public class StampData {
	public int stampID;
	public int group;
	public string stp_job1;
	public string stp_job2;
	public string stp_job3;
	public string stp_job4;
	public string vic_job1;
	public string vic_job2;
	public string vic_job3;
	public string vic_job4;
}

/// <summary>
/// スタンプCSV
/// </summary>
public class CSVStampData : ScriptableObject {
	public List<StampData> stampData;
}

/// <summary>
/// スタンプデータ
/// </summary>
public class BattleStamp {
	// スタンプ辞書
	private static Dictionary<int, StampData> _stampDic = null;
	public static Dictionary<int, StampData> StampDic {
		get {
			if (_stampDic == null) {
				_stampDic = new Dictionary<int, StampData>();
				var csv = AssetBundleManager.Instance.GetDataFromAssetBundle<CSVStampData>("csv", "stamp");
				foreach (var data in csv.stampData) {
					var stampID = data.stampID;
					// Dictionary.Add throws on a repeated stampID, so ids in the data must be
					// unique.
					_stampDic.Add(stampID, data);
				}
			}
			return _stampDic;
		}
	}

	// 辞書をリリース
	public static void ReleaseDic() {
		_stampDic = null;
	}

	/// <summary>
	/// スタンプ画像名取得
	/// </summary>
	public static string GetStampImageName(JOB_TYPE type, int no) {
		// An unknown number throws KeyNotFoundException, while a job outside the four listed
		// returns "0". Example: ELF with a known number returns stp_job3.
		var stampData = StampDic[no];
		switch(type) {
		case JOB_TYPE.FIGHTER:
			return stampData.stp_job1;
		case JOB_TYPE.NINJA:
			return stampData.stp_job2;
		case JOB_TYPE.ELF:
			return stampData.stp_job3;
		case JOB_TYPE.PRIEST:
			return stampData.stp_job4;
		}
		return "0";
	}
	public static string GetStampVoiceKey(JOB_TYPE type, int no) {
		// Same lookup as the image name, reading the voice columns instead.
		var stampData = StampDic[no];
		switch(type) {
		case JOB_TYPE.FIGHTER:
			return stampData.vic_job1;
		case JOB_TYPE.NINJA:
			return stampData.vic_job2;
		case JOB_TYPE.ELF:
			return stampData.vic_job3;
		case JOB_TYPE.PRIEST:
			return stampData.vic_job4;
		}
		return "0";
	}
}
