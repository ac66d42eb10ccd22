/*
 * Normal challenge row that keeps the base row's name, close time and banner unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class NormalChallengeSelectListItem : ChallengeSelectListItem
{
}
