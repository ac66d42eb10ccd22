/*
 * NodeDataQST1210 is a response body with a result, a Status for the player, hand and deck card
 * lists, an EnemyStatus and a seed. Hand cards use Card, which carries an index, while deck cards
 * use Card2, which carries premium instead.
 */
using System.Collections.Generic;
using System.Security.Principal;
using UnityEngine;

[System.Serializable]
public class NodeDataQST1210
{
    public int result { get; set; }
    public Status status { get; set; }
    public HandCards hand_cards { get; set; }
    public DeckCards deck_cards { get; set; }
    public EnemyStatus enemy_status { get; set; }
    public int seed { get; set; }
}

public class Status
{
    public int act_first { get; set; }
    public int job_id { get; set; }
    public int player { get; set; }
    public int index { get; set; }
    public int def { get; set; }
    public int charge1 { get; set; }
    public int charge2 { get; set; }
}

public class Card
{
    public int index { get; set; }
    public int card_id { get; set; }
    public int lv { get; set; }
}

/// <summary>
/// Each list element wraps a single card under a card key, so reading a card takes one extra step
/// through the wrapper.
/// </summary>
public class Cardarray
{
    public Card card { get; set; }
}

public class HandCards
{
    public List<Cardarray> cardarray { get; set; }
}

public class Card2
{
    public int card_id { get; set; }
    public int lv { get; set; }
    public int premium { get; set; }
}

/// <summary>
/// Same wrapper pattern as Cardarray, holding a Card2 for deck entries.
/// </summary>
public class Cardarray2
{
    public Card2 card { get; set; }
}

public class DeckCards
{
    public List<Cardarray2> cardarray { get; set; }
}

public class EnemyStatus
{
    public int player { get; set; }
    public int enemy_id { get; set; }
    public int index { get; set; }
    public int def { get; set; }
}
