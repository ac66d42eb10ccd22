/*
 * Serializable wrapper whose payload returns a result code, gold, the user's card and job lists,
 * and a reward.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CRD1210
{
	public NodeHead node_head;
    public NodeDataCRD1210 node_data;
}

[Serializable]
public class NodeDataCRD1210
{
    public int result{ get; set; }
    public int gold{ get; set; }
    public List<UserCardData> user_card_data { get; set; }
    public List<UserJobData> user_job_data { get; set; }
    public RewardCRD1210 reward { get; set; }
}

[Serializable]
public class RewardCRD1210
{
    /// <summary>
    /// An array rather than a list; each entry pairs a job_type string with an exp amount.
    /// </summary>
    public JExpCRD1210[] j_exp;
}

[Serializable]
public class JExpCRD1210
{
    public string job_type;
    public int exp;
}
