/// <summary>
/// Serializable record holding two integer properties, result and is_start.
/// </summary>
[System.Serializable]
public class NodeDataLBY1220
{
    public int result {get;set;}
    public int is_start {get;set;}
}
