/// <summary>
/// Serializable record holding a single integer result property.
/// </summary>
[System.Serializable]
public class NodeDataPRM1230
{
    public int result {get;set;}
}
