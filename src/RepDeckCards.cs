/// <summary>
/// Serializable deck entry holding a card_id and its lv.
/// </summary>
[System.Serializable]
public class RepDeckCards
{
    public int card_id {get;set;}
    public int lv {get;set;}
}
