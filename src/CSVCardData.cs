/*
 * ScriptableObject holding the card rows that CardStatus indexes by card_id.
 */
using System.Collections.Generic;
using UnityEngine;

public class CSVCardData : ScriptableObject
{
    public List<CardData> cardData;
}
