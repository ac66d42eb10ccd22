/// <summary>
/// Serializable record holding a single integer result property.
/// </summary>
[System.Serializable]
public class NodeDataLBY1210
{
    public int result {get;set;}
}
