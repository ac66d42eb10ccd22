using System;
using System.Collections.Generic;
using System.Linq;

public static class IEnumerableExtensions
{
	/// <summary>
	/// Returns the first element closest to target, so ties go to the earlier one: {1, 5} with
	/// target 3 gives 1. The sequence is enumerated twice, and an empty one makes Min throw
	/// InvalidOperationException.
	/// </summary>
	public static int Nearest(this IEnumerable<int> self, int target)
	{
		int min = self.Min(c => Math.Abs(c - target));
		return self.First(c => Math.Abs(c - target) == min);
	}

	public static float Nearest(this IEnumerable<float> self, float target)
	{
		float min = self.Min(c => Math.Abs(c - target));
		return self.First(c => Math.Abs(c - target) == min);
	}
}
