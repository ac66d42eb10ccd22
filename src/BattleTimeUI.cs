/*
 * Counts battle time down each frame and shows it as minutes:seconds, redrawing the text only when
 * the whole second changes.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// バトル時間表示の制御
/// </summary>
public class BattleTimeUI : MonoBehaviour
{
	#region parameter

	[SerializeField, Tooltip("時間表示Text")]
	private Text timeText;

	private bool isCounterStart = false;

	private float _battleTime;

	private static readonly Color NormalColor = Color.white;
	private static readonly Color AdditionalTimeColor = new Color32( 255 , 215 , 0 , 255 );

	public bool IsCounterStart {
		get { return this.isCounterStart; }
		set { this.isCounterStart = value; }
	}

	public float BattleTime {
		get { return _battleTime; }
		set { 
			if ( _battleTime < 0 ) { _battleTime = 0; }
			int prevSec = ( int )value;
			int tempSec  = ( int )_battleTime;
			_battleTime = value;

			if ( prevSec != tempSec )
			{

				string timeStr = string.Empty;
				float currTime = _battleTime;
				// Above 60 s the first minute is hidden and the text is white; at 60 s or less the
				// time is shown whole in gold. Examples: 130 → 70 → "1:10"; 65.3 → 5.3 → "0:05"
				// with a countdown pulse; 45 → "0:45" in gold.
				if ( currTime > 60f ) {
					currTime -= 60f ;

					if ( currTime < 10 ) 
					{
						CountDown();
					}

					timeText.color = NormalColor;
				} else {
					timeText.color = AdditionalTimeColor;
				}
				int tempMinute = (int)currTime / 60;
				int tempScond = (int)currTime % 60;
				timeStr = tempMinute.ToString() + ":" + tempScond.ToString("D2");
				timeText.text = timeStr;
			}

		}
	}

	public string BattleTimeString {
		get { return this.timeText.text; }
	}

	#endregion parameter

	/// <summary>
	/// Pulse for the final ten displayed seconds: the text snaps to 1.5x scale and full
	/// transparency, then returns to normal size and opaque white over 0.9 s.
	/// </summary>
	private void CountDown()
	{
		GoKitEx.TweensDestroy( timeText, false );

		timeText.transform.localScale = new Vector3( 1.5f , 1.5f, 1.5f );

		Go.addTween( new GoTween(timeText.transform , 0.9f , new GoTweenConfig()
			.scale( 1f , false ) 
			.setEaseType(GoEaseType.Linear) 
		));

		timeText.color = new Color( 1 , 1 , 1 , 0 );

		Go.addTween( new GoTween(timeText , 0.9f , new GoTweenConfig()
			.colorProp( "color" , Color.white , false ) 
			.setEaseType(GoEaseType.SineIn)
		));
	}


	// Update is called once per frame
	void Update () 
	{
		if ( isCounterStart ) 
		{
			if ( !BattleWait.isPause ) 
			{
				// Time stops while the counter is off or the battle is paused, and otherwise
				// follows the battle's time scale.
				BattleTime -= Time.deltaTime * BattleWait.timeScale;
			}
		}
	}

}
