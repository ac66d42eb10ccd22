/// <summary>
/// Groups one instance each of the REP1110, REP1130 and REP1140 records.
/// </summary>
[System.Serializable]
public class NodeDataReplayAllData
{
    public NodeDataREP1110 nodeDataREP1110 {get;set;}
    public NodeDataREP1130 nodeDataREP1130 {get;set;}
    public NodeDataREP1140 nodeDataREP1140 {get;set;}
}
