// Stand-in for GoKit's GoSpline: a path through the given nodes (a Catmull-Rom curve, or straight lines).
using System;
using UnityEngine;

public class GoSpline
{
	readonly Vector3[] nodes;
	readonly bool useStraightLines;

	public GoSpline(Vector3[] nodes, bool useStraightLines = false)
	{
		this.nodes = nodes;
		this.useStraightLines = useStraightLines;
	}

	/// <summary>The point at progress t (0 = first node, 1 = last), each segment an equal share of t.</summary>
	internal Vector3 getPoint(float t)
	{
		int last = nodes.Length - 1;
		if (last < 1)
		{
			return nodes[0];
		}
		t = Math.Max(0f, Math.Min(1f, t));
		int seg = Math.Min((int)(t * last), last - 1);
		float u = t * last - seg;
		Vector3 p1 = nodes[seg];
		Vector3 p2 = nodes[seg + 1];
		if (useStraightLines)
		{
			return p1 + (p2 - p1) * u;
		}
		Vector3 p0 = nodes[Math.Max(seg - 1, 0)];
		Vector3 p3 = nodes[Math.Min(seg + 2, last)];
		return (p1 * 2f
			+ (p2 - p0) * u
			+ (p0 * 2f - p1 * 5f + p2 * 4f - p3) * (u * u)
			+ (p1 * 3f - p0 - p2 * 3f + p3) * (u * u * u)) * 0.5f;
	}
}
