/*
 * Challenge quest version of the list row, plus shared helpers. QuestNode.Init fills the row from
 * ChallengeQuestData and sets the same -1, 0 or 1 flagComplete as the base class. It uses the
 * user's challenge data and the controller's challenge battle records. QuestUtility offers the
 * page map sprite lookup and the same three-way check as static methods that tolerate null lists.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;

public class QuestNode : EpisodeNode
{

	[SerializeField] private Text ActionValue ;

	public void Init(ChallengeQuestData chlQstData )
	{
		Story.gameObject.SetActive( false );

		this.EpisodeText.text = chlQstData.NAME;
		ActionValue.text = "消費LP：" + chlQstData.COST;
		this.Challengequestdata = chlQstData;
		ClearQuest.SetActive( false );
		ClearStory.SetActive( false );

		//--　クエストクリア判定
		//-- 挑戦クエストクリア判定
		if( ClearCheck( chlQstData.CHALLENGE_ID ,chlQstData.QUEST_ID) )
		{
			List<BattleRecordListChallenge> _records = Questmaincontroller.Battlerecordlistchallenge.FindAll( data => 
				data.quest_id == chlQstData.QUEST_ID && 
				data.challenge_id == chlQstData.CHALLENGE_ID );

			// A cleared challenge with no matching records counts as complete.
			if( _records.Count == 0 )
			{
				flagComplete = 1;
				ClearQuest.SetActive( true );
				return;
			}

			List<bool> _clearFlags = new List<bool>();
			for( int i = 0; i < _records.Count; i++ )
			{
				_clearFlags.Add( _records[i].status != 0 );
			}

			if( _clearFlags.FindAll( flag => !flag ).Count == 0 )
			{
				flagComplete = 1;
				ClearQuest.SetActive( true );
			}
			else
			{
				flagComplete = 0;
				ClearStory.SetActive( true );
			}
		}
		else
		{
			flagComplete = -1;
		}

	}

	private bool ClearCheck( int challenge_id, int quest_id )
	{
		// Cleared means the user's challenge data has an entry with both the same challenge ID and
		// the same quest ID.
		var challengeData = SingletonMonoBehaviour<UserData>.Instance.Userchallangedata.Find(x => x.challenge_id == challenge_id && x.quest_id == quest_id);
		if( challengeData != null )
		{
			return true;
		}

		return false;
	}

	public void OnClickThisButton()
	{
		this.Questmaincontroller.Transition( () => { } );
	}
}

public static class QuestUtility
{
	/// <summary>
	/// クエスト画面のUIスプライト名
	/// </summary>
	public static Sprite GetQuestMapSprite( int pageId )
	{
		// Uses the same name pattern as MapParts, so page 3 becomes quest_bg_map03.
		var spriteName = string.Format( "quest_bg_map{0:d2}", pageId );
		return SingletonMonoBehaviour<AssetBundleManager>.Instance.GetDataFromAssetBundle<Sprite>( "image", spriteName );
	}

	/// <summary>
	/// status取得よんどころなし関数
	/// </summary>
	public static int GetBattleRecordCompleteFlag( int challenge_id, int quest_id, List<BattleRecordListChallenge> records )
	{
		if( IsChallengeQuestCleared( challenge_id, quest_id ) )
		{
			// Returns 0 as soon as any matching record has status 0. Null lists and null entries
			// are skipped, so having no records gives 1.
			if( records != null && 
				records.Where( x => x != null && x.challenge_id == challenge_id && x.quest_id == quest_id ).Any( x => x.status == 0 ) )
			{
				// わからない時の為にバトル戦績がある場合はクエストをクリアしてないにする
				return 0;
			}
			return 1;
		}
		return -1;
	}

	/// <summary>
	/// チャレンジクエストのクリア判定
	/// </summary>
	public static bool IsChallengeQuestCleared( int challenge_id, int quest_id )
	{
		if( SingletonMonoBehaviour<UserData>.Instance.Userchallangedata == null )
		{
			return false;
		}
		
		var challengeData = SingletonMonoBehaviour<UserData>.Instance.Userchallangedata.Find(x => x.challenge_id == challenge_id && x.quest_id == quest_id);
		return (challengeData != null);
	}
}
