/*
 * Serializable record pairing a result code with a RepGradeList list.
 */
using System.Collections.Generic;

[System.Serializable]
public class NodeDataREP1130
{
    public int result {get;set;}
    public List<RepGradeList> grade_list {get;set;}
}
