// Stand-in for GoKit's enums (GoEaseType, GoLoopType, GoTweenState, GoLookAtType) and its easing formulas.
using System;

public enum GoEaseType
{
	Linear,
	SineIn,
	SineOut,
	QuadIn,
	QuadOut,
	QuadInOut,
	CubicOut,
	QuartIn,
	QuartOut,
	QuintOut,
	CircOut,
	BackIn,
	BackOut,
	ElasticOut,
}

/// <summary>How an iterated tween repeats. Without one (setIterations(n)) it restarts from the
/// beginning; PingPong and Yoyo both go back and forth, each way counting as one iteration.</summary>
public enum GoLoopType
{
	PingPong,
	Yoyo,
}

public enum GoTweenState
{
	Running,
	Paused,
	Complete,
	Destroyed,
}

public enum GoLookAtType
{
	None,
}

internal static class GoEasing
{
	const float Back = 1.70158f;

	/// <summary>Maps the linear progress t (0..1) to the eased progress.</summary>
	public static float Ease(GoEaseType type, float t)
	{
		float u = t - 1f;
		switch (type)
		{
		case GoEaseType.SineIn:
			return 1f - (float)Math.Cos(t * Math.PI / 2);
		case GoEaseType.SineOut:
			return (float)Math.Sin(t * Math.PI / 2);
		case GoEaseType.QuadIn:
			return t * t;
		case GoEaseType.QuadOut:
			return t * (2f - t);
		case GoEaseType.QuadInOut:
			return t < 0.5f ? 2f * t * t : 1f - 2f * u * u;
		case GoEaseType.CubicOut:
			return u * u * u + 1f;
		case GoEaseType.QuartIn:
			return t * t * t * t;
		case GoEaseType.QuartOut:
			return 1f - u * u * u * u;
		case GoEaseType.QuintOut:
			return u * u * u * u * u + 1f;
		case GoEaseType.CircOut:
			return (float)Math.Sqrt(Math.Max(0f, 1f - u * u));
		case GoEaseType.BackIn:
			return t * t * ((Back + 1f) * t - Back);
		case GoEaseType.BackOut:
			return u * u * ((Back + 1f) * u + Back) + 1f;
		case GoEaseType.ElasticOut:
			if (t <= 0f || t >= 1f)
			{
				return t <= 0f ? 0f : 1f;
			}
			return (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * Math.PI / 3))) + 1f;
		default:
			return t;
		}
	}
}
