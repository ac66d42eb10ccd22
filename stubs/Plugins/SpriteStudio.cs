// Stand-in for the SpriteStudio 5 player (Script_SpriteStudio_Root, its animation data, Library_SpriteStudio): plays an animation's length on the stand-in clock and reports its end; nothing is drawn.
using UnityEngine;

public static class Library_SpriteStudio
{
	/// <summary>
	/// Called when the play count is used up. Returning false (without starting another play)
	/// destroys the root's object.
	/// </summary>
	public delegate bool FunctionCallBackPlayEnd(Script_SpriteStudio_Root instanceRoot, GameObject objectControl);

	public static class Data
	{
		[System.Serializable]
		public class Animation
		{
			public int CountFrame;
			public int FramePerSecond = 30;
		}
	}
}

public class Script_SpriteStudio_DataAnimation : ScriptableObject
{
	/// <summary>
	/// A blank effect: one animation of no frames.
	/// </summary>
	public Library_SpriteStudio.Data.Animation[] ListDataAnimation = { new Library_SpriteStudio.Data.Animation() };

	public int CountGetAnimation()
	{
		return ListDataAnimation == null ? 0 : ListDataAnimation.Length;
	}
}

public class Script_SpriteStudio_Root : MonoBehaviour
{
	public enum PlayStyle
	{
		NO_CHANGE
	}

	public Script_SpriteStudio_DataAnimation DataAnimation;
	public Library_SpriteStudio.FunctionCallBackPlayEnd FunctionPlayEnd;
	public bool FlagHideForce;
	public float RateSpeedInitial = 1f;

	public int IndexAnimation { get; private set; }
	public float RateSpeed { get; set; }

	bool playing;
	bool paused;
	int timesLeft;
	float time;

	void Awake()
	{
		if (DataAnimation == null)
		{
			DataAnimation = new Script_SpriteStudio_DataAnimation();
		}
	}

	/// <summary>
	/// Starts animation indexAnimation (-1: the current one) for timesPlay plays (0 or less: for
	/// ever). A rateSpeed of 0 or less uses RateSpeedInitial. False when there is no such animation.
	/// </summary>
	public bool AnimationPlay(int indexAnimation = -1, int timesPlay = -1, int frameInitial = -1, float rateSpeed = 0f,
		PlayStyle kindStylePlay = PlayStyle.NO_CHANGE, string labelStart = "", int frameOffsetStart = int.MinValue,
		string labelEnd = "", int frameOffsetEnd = int.MaxValue)
	{
		int index = indexAnimation < 0 ? IndexAnimation : indexAnimation;
		if (DataAnimation == null || index >= DataAnimation.CountGetAnimation())
		{
			return false;
		}
		Library_SpriteStudio.Data.Animation animation = DataAnimation.ListDataAnimation[index];
		IndexAnimation = index;
		timesLeft = timesPlay;
		time = frameInitial > 0 && animation.FramePerSecond > 0 ? (float)frameInitial / animation.FramePerSecond : 0f;
		RateSpeed = rateSpeed > 0f ? rateSpeed : RateSpeedInitial;
		playing = true;
		paused = false;
		return true;
	}

	public void AnimationStop()
	{
		playing = false;
	}

	public bool AnimationPause(bool flagSwitch)
	{
		if (!playing)
		{
			return false;
		}
		paused = flagSwitch;
		return true;
	}

	void Update()
	{
		if (!playing || paused)
		{
			return;
		}
		Library_SpriteStudio.Data.Animation animation = DataAnimation.ListDataAnimation[IndexAnimation];
		float length = animation.FramePerSecond > 0 ? (float)animation.CountFrame / animation.FramePerSecond : 0f;
		time += Time.deltaTime * RateSpeed;
		if (time < length)
		{
			return;
		}
		time = length > 0f ? time - length : 0f;
		if (timesLeft <= 0 || --timesLeft > 0)
		{
			return;
		}
		playing = false;
		if (FunctionPlayEnd != null && !FunctionPlayEnd(this, gameObject) && !playing)
		{
			Destroy(gameObject);
		}
	}
}
