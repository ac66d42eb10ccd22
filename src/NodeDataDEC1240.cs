/*
 * Response body with a result, the user's deck list and a deck_display value.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class NodeDataDEC1240
{
    public int result { get; set; }
    public List<UserDeckData> user_deck_data { get; set; }
    public int deck_display { get; set; }
}
