/*
 * Holds per-job-type level rows from the job_levels sheet of the csv bundle;
 * JOBLEVELSTATUS.JobLvDic copies them into a list on first access, callers search that list by LV
 * and JOBTYPE, and Release drops it so the next access reloads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// JOBLEVELSTATUSの使用
/// JOBLEVELSTATUS.JobLvDic[index].LV;
/// JOBLEVELSTATUS.JobLvDic[index].EXP;
/// JOBLEVELSTATUS.JobLvDic[index].HP;
/// </summary>
[Serializable]
public class JobLevelData
{
	public JOB_TYPE JOBTYPE;
	public int LV;
	public int EXP;
	public int HP;
	public float LV_CONST;
}

public class CSVJOBLevelData : ScriptableObject
{
	public List<JobLevelData> jobLevelData;
}

public class JOBLEVELSTATUS {
	static List<JobLevelData> _jobLvDic = null;
	public static List<JobLevelData> JobLvDic
    {
        get
        {
            if (_jobLvDic == null)
            {
				_jobLvDic = new List<JobLevelData>();
				var csv = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<CSVJOBLevelData>("csv", "job_levels");

				foreach (var item in csv.jobLevelData)
				{
					// Rows keep sheet order and no lookup structure is built, so each search scans
					// the whole list.
					_jobLvDic.Add(item);
				}
			}
            return _jobLvDic;
        }
    }

    public static void Release()
    {
        _jobLvDic = null;
    }
}
