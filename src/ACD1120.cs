/*
 * Data shape for a ranking response: NodeDataACD1120 holds a result, a total count and a list of
 * ArcadeRanking rows with rank, point, name, level and job fields.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class NodeDataACD1120
{
    public int result { get; set; }
    public int total_num { get; set; }
    public List<ArcadeRanking> arcade_ranking { get; set; }
}


[System.Serializable]
public class ArcadeRanking
{
    public int ranking { get; set; }
    public int point { get; set; }
    public string name { get; set; }
    public int lv { get; set; }
    public int job_id { get; set; }
    public int own_type { get; set; }
}
