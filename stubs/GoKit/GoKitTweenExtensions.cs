// Stand-in for GoKit's Transform extension shortcuts (localPositionTo, the one the game calls).
using UnityEngine;

public static class GoKitTweenExtensions
{
	/// <summary>Starts a tween of the local position, as Go.to does.</summary>
	public static GoTween localPositionTo(this Transform self, float duration, Vector3 endValue, bool isRelative = false)
	{
		return Go.to(self, duration, new GoTweenConfig().localPosition(endValue, isRelative));
	}
}
