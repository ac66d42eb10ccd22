/*
 * Normal challenge detail view that uses the base ChallengeQuestSelect2 behaviour unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class NormalChallengeQuestSelect : ChallengeQuestSelect2 {
	
}
