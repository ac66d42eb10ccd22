/*
 * Challenge list item that, after the base setup, also shows the record clear count when its text
 * is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleRecordChallengeSelectListItem : ChallengeSelectListItem
{
		[SerializeField] private Text battleRecordClearCountText = null;

		public override void Initialize (ChallengeDataHolder data)
		{
				base.Initialize(data);

				if( battleRecordClearCountText )
				{
						battleRecordClearCountText.text = data.RecordClearNum.ToString();
				}
		}
}
