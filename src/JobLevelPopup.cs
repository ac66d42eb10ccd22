/*
 * Fills a reward popup with per-job experience results, one row per job type named in the reward.
 * Init reads each experience entry and routes it by job name to InitItem with that job's row.
 * InitItem looks up the player's current status for the job in the shared UserData singleton and
 * takes away the gained experience to get the earlier total. GetLevel turns that total into a
 * level using the job level table, and the row is given the gained experience, that earlier level
 * and the current level.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class JobLevelPopup : MonoBehaviour
{
    [SerializeField]
    private JobLevelPopupItem fighterStatus;
    [SerializeField]
    private JobLevelPopupItem ninjaStatus;
    [SerializeField]
    private JobLevelPopupItem elfStatus;
    [SerializeField]
    private JobLevelPopupItem priestStatus;

    public void Init(RewardCRD1210 reward)
    {
        // A null reward leaves every row untouched; rows are only activated by their own Init.
        if (reward == null) return;
        if (reward.j_exp != null) {
            foreach (var jExpCrd1210 in reward.j_exp) {
                // Job names outside these four cases are skipped without error.
                switch (jExpCrd1210.job_type) {
                    case "FIGHTER":
                        InitItem(fighterStatus, JOB_TYPE.FIGHTER,jExpCrd1210.exp);
                        break;
                    case "NINJA":
                        InitItem(ninjaStatus, JOB_TYPE.NINJA, jExpCrd1210.exp);
                        break;
                    case "ELF":
                        InitItem(elfStatus, JOB_TYPE.ELF, jExpCrd1210.exp);
                        break;
                    case "PRIEST":
                        InitItem(priestStatus, JOB_TYPE.PRIEST, jExpCrd1210.exp);
                        break;
                }
            }
        }
    }

    private void InitItem(JobLevelPopupItem item, JOB_TYPE job, int exp)
    {
        NowJOBStatus nowJob = null;
        // Each job is matched to its status record by a fixed id; if no record is found, the row
        // stays hidden.
        switch (job) {
            case JOB_TYPE.FIGHTER:
                nowJob = SingletonMonoBehaviour<UserData>.Instance.NowJobStatus.FirstOrDefault(x => x.Jobid == 11);
                break;
            case JOB_TYPE.NINJA:
                nowJob = SingletonMonoBehaviour<UserData>.Instance.NowJobStatus.FirstOrDefault(x => x.Jobid == 21);
                break;
            case JOB_TYPE.ELF:
                nowJob = SingletonMonoBehaviour<UserData>.Instance.NowJobStatus.FirstOrDefault(x => x.Jobid == 31);
                break;
            case JOB_TYPE.PRIEST:
                nowJob = SingletonMonoBehaviour<UserData>.Instance.NowJobStatus.FirstOrDefault(x => x.Jobid == 41);
                break;
        }

        if (nowJob == null) return;
        // Experience before the reward, e.g. a current total of 500 with 120 gained gives 380.
        var nowExp = nowJob.JobExp - exp;
        var oldLv = GetLevel(job, nowExp);
        item.Init(job, exp, oldLv, nowJob.Joblevel);
    }

    /// <summary>
    /// Walks the job's levels in ascending order, adding up each level's EXP, and returns the first
    /// level whose running sum is above the total; with EXP 100 then 200 for levels 1 and 2, a
    /// total of 150 is not below 100 but is below 300, giving level 2.
    /// </summary>
    private int GetLevel(JOB_TYPE job, int totalExp)
    {
        int now = 0;
        foreach (var data in JOBLEVELSTATUS.JobLvDic.Where(x => x.JOBTYPE == job).OrderBy(x => x.LV)) {
            if (totalExp < now + data.EXP) {
                return data.LV;
            }
            now += data.EXP;
        }

        // A total at or above the sum of every level's EXP gets the job's highest level.
        return JOBLEVELSTATUS.JobLvDic.Where(x => x.JOBTYPE == job).Max(x => x.LV);
    }
}
