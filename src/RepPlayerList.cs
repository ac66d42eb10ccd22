/*
 * Serializable player record: number, name, job_id, user_code, leader_card_id and a RepDeckCards
 * list.
 */
using System.Collections.Generic;

[System.Serializable]
public class RepPlayerList
{
    public int player {get;set;}
    public string name {get;set;}
    public int job_id {get;set;}
    public string user_code {get;set;}
    public int leader_card_id {get;set;}
    public List<RepDeckCards> deck_cards {get;set;}
}
