/*
 * Defines a job row and the asset holding the job_status sheet; JOBSTATUS.JobDic builds a
 * JOB_ID-keyed table from the csv bundle on first access, and Release drops it so the next access
 * rebuilds it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Jobの使用
/// JOBSTATUS.JobDic[job_id].JOB_TYPE;
/// JOBSTATUS.JobDic[job_id].NAME;
/// JOBSTATUS.JobDic[job_id].IMAGE;
/// </summary>
[Serializable]
public class JobData
{
	public int JOB_ID;
	public JOB_TYPE JOB_TYPE;
	public string NAME;
	public string IMAGE;
	public int SP_ID_1;
}

public class CSVJOBData : ScriptableObject
{
	public List<JobData> jobData;
}

public class JOBSTATUS {
	static Dictionary<int, JobData> _jobDic = null;
	public static Dictionary<int, JobData> JobDic
    {
        get
        {
            if (_jobDic == null)
            {
				_jobDic = new Dictionary<int, JobData>();
				var csv = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<CSVJOBData>("csv", "job_status");

				foreach (var item in csv.jobData)
				{
					int key = item.JOB_ID;
					// Dictionary.Add throws ArgumentException if two rows share a JOB_ID, so the
					// sheet's ids must be distinct.
					_jobDic.Add(key, item);
				}
			}
            return _jobDic;
        }
    }

    public static void Release()
    {
        _jobDic = null;
    }
}
