// Stand-in for GoKit's Go: the tween list, run each frame on the stand-in clock by a root object "GoKit".
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each Update moves every running tween on by Time.deltaTime times its timeScale. A tween whose
/// target was destroyed is dropped without onComplete. A tween that reaches its end is marked
/// Complete, taken out of the list (autoRemoveOnComplete) and calls onComplete once. A fresh
/// engine world makes a fresh, empty list.
/// </summary>
public class Go : MonoBehaviour
{
	static Go instance;

	readonly List<AbstractGoTween> tweens = new List<AbstractGoTween>();

	static Go Instance
	{
		get
		{
			if (instance == null)
			{
				var go = new GameObject("GoKit");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<Go>();
			}
			return instance;
		}
	}

	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		var tween = new GoTween(target, duration, config);
		addTween(tween);
		return tween;
	}

	/// <summary>Starts the tween.</summary>
	public static void addTween(AbstractGoTween tween)
	{
		tween.play();
	}

	internal static void register(AbstractGoTween tween)
	{
		var list = Instance.tweens;
		if (!list.Contains(tween))
		{
			list.Add(tween);
		}
	}

	internal static void removeTween(AbstractGoTween tween)
	{
		if (instance != null)
		{
			instance.tweens.Remove(tween);
		}
	}

	/// <summary>The tweens in the list on this target; with traverseCollections also those inside chains and flows.</summary>
	public static List<GoTween> tweensWithTarget(object target, bool traverseCollections = false)
	{
		var list = new List<GoTween>();
		if (instance == null)
		{
			return list;
		}
		foreach (var item in instance.tweens)
		{
			var tween = item as GoTween;
			if (tween != null && ReferenceEquals(tween.target, target))
			{
				list.Add(tween);
			}
			var collection = item as AbstractGoTweenCollection;
			if (traverseCollections && collection != null)
			{
				collection.collectWithTarget(target, list);
			}
		}
		return list;
	}

	/// <summary>The tweens in the list with this id (the game sets none, so every tween has id 0).</summary>
	public static List<AbstractGoTween> tweensWithId(int id)
	{
		var list = new List<AbstractGoTween>();
		if (instance != null)
		{
			list.AddRange(instance.tweens.FindAll(t => t.id == id));
		}
		return list;
	}

	public static void killAllTweensWithTarget(object target)
	{
		foreach (var tween in tweensWithTarget(target, true))
		{
			tween.destroy();
		}
	}

	void Update()
	{
		float dt = Time.deltaTime;
		foreach (var tween in tweens.ToArray())
		{
			if (tween.state != GoTweenState.Running || !tweens.Contains(tween))
			{
				continue;
			}
			var goTween = tween as GoTween;
			if (goTween != null && AbstractGoTween.isDead(goTween.target))
			{
				tween.destroy();
				continue;
			}
			try
			{
				if (tween.advance(dt) && tween.state == GoTweenState.Running)
				{
					tween.end();
				}
			}
			catch (Exception e)
			{
				tween.destroy();
				Debug.LogException(e);
			}
		}
	}
}
