/*
 * Serializable record linking one grade number to a RepReplayList list.
 */
using System.Collections.Generic;

[System.Serializable]
public class RepGradeList
{
    public int grade {get;set;}
    public List<RepReplayList> replay_list {get;set;}
}
