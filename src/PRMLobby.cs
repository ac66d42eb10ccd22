/// <summary>
/// Serializable entry in a PRMLobby list with a guid and name string, followed by six integer
/// properties.
/// </summary>
[System.Serializable]
public class PRMLobby
{
    public string guid {get;set;}
    public string name {get;set;}
    public int is_host {get;set;}
    public int status {get;set;}
    public int job_id {get;set;}
    public int message_id {get;set;}
    public int leader_card_id {get;set;}
    public int connection {get;set;}
}
