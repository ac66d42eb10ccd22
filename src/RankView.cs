/*
 * Sets a job's rank number and fills the gauge with progress through the current level, using the
 * user's job status and the level table for that job type.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class RankView : MonoBehaviour
{
	[SerializeField][Tooltip("Number")] private NumberUI rankNumber;
	[SerializeField] private Image Gauge;

	public void SetRank(int jobid, JOB_TYPE jobtype)
	{
		var nowStatus = SingletonMonoBehaviour<UserData>.Instance.NowJobStatus.Find((NowJOBStatus x) => { return x.Jobid == jobid; });

		int lastexp = nowStatus.JobExp;
		int lastLv = nowStatus.Joblevel;
		var LVstatus = JOBLEVELSTATUS.JobLvDic.Where((it) => it.JOBTYPE == jobtype).ToList();

		int nowRunk = 1;
		int nowStartExp = 0;
		// Sums the EXP needed by levels below the current one. With level 1 needing 100, level 2
		// needing 200, current level 3 needing 400 and JobExp 350, the level starts at 300, so the
		// gauge is 50 / 400 = 0.125.
		for (int c = nowRunk; c < lastLv; c++)
		{
			nowStartExp += LVstatus.Find((JobLevelData x) => { return x.LV == c; }).EXP;
		}

		int LvstartExp = lastexp - nowStartExp;
		int reqMaxExp = LVstatus.Find((JobLevelData x) => { return x.LV == lastLv; }).EXP;

		Gauge.fillAmount = (float)LvstartExp / (float)reqMaxExp;

		rankNumber.Number = lastLv;
	}
}
