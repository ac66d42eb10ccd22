// Stand-in for GoKit's tween collections: GoTweenChain (one after another), GoTweenFlow (at given times) and their config.
using System;
using System.Collections.Generic;

public class GoTweenCollectionConfig
{
	internal int iterations = 1;
	internal Action<AbstractGoTween> onCompleteHandler;

	/// <summary>-1 loops forever; each pass starts the collection over.</summary>
	public GoTweenCollectionConfig setIterations(int iterations)
	{
		this.iterations = iterations;
		return this;
	}

	public GoTweenCollectionConfig onComplete(Action<AbstractGoTween> onComplete)
	{
		onCompleteHandler = onComplete;
		return this;
	}
}

/// <summary>
/// Holds tweens at start times and drives them from its own clock, in start order. A tween added
/// here is taken out of Go's list (the collection runs it). Each child calls its onComplete when
/// it reaches its end and is then left alone until the next pass; a child that was destroyed or
/// completed on its own is skipped.
/// </summary>
public abstract class AbstractGoTweenCollection : AbstractGoTween
{
	sealed class Item
	{
		public float start;
		public AbstractGoTween tween;
	}

	readonly List<Item> items = new List<Item>();
	readonly int iterations;
	int iteration;

	protected AbstractGoTweenCollection(GoTweenCollectionConfig config)
	{
		iterations = config.iterations;
		onCompleteHandler = config.onCompleteHandler;
		updateDuration(0f);
	}

	protected void add(float start, AbstractGoTween tween)
	{
		Go.removeTween(tween);
		tween.inCollection = true;
		int index = items.Count;
		while (index > 0 && items[index - 1].start > start)
		{
			index--;
		}
		items.Insert(index, new Item { start = start, tween = tween });
		updateDuration(Math.Max(duration, start + tween.fullLength));
	}

	protected void updateDuration(float length)
	{
		duration = length;
		totalDuration = iterations < 0 ? float.PositiveInfinity : length * iterations;
	}

	internal void collectWithTarget(object target, List<GoTween> list)
	{
		foreach (var item in items)
		{
			var tween = item.tween as GoTween;
			if (tween != null && tween.state != GoTweenState.Destroyed && ReferenceEquals(tween.target, target))
			{
				list.Add(tween);
			}
			var collection = item.tween as AbstractGoTweenCollection;
			if (collection != null)
			{
				collection.collectWithTarget(target, list);
			}
		}
	}

	internal override bool goTo(float time)
	{
		float e = Math.Min(time, totalDuration);
		totalElapsedTime = e;
		int target = 0;
		if (duration > 0f)
		{
			target = (int)(e / duration);
			if (iterations >= 0 && target >= iterations)
			{
				target = iterations - 1;
			}
		}
		while (iteration < target)
		{
			run(duration);
			foreach (var item in items)
			{
				item.tween.rewind();
			}
			iteration++;
		}
		run(e - iteration * duration);
		return e >= totalDuration;
	}

	void run(float local)
	{
		foreach (var item in items.ToArray())
		{
			var tween = item.tween;
			if (state == GoTweenState.Destroyed)
			{
				return;
			}
			if (local < item.start || tween.finished || tween.state == GoTweenState.Destroyed || tween.state == GoTweenState.Complete)
			{
				continue;
			}
			if (tween.goTo(local - item.start))
			{
				tween.fireComplete();
			}
		}
	}

	internal override void jumpToEnd()
	{
		foreach (var item in items.ToArray())
		{
			var tween = item.tween;
			if (tween.state != GoTweenState.Destroyed && tween.state != GoTweenState.Complete)
			{
				tween.jumpToEnd();
			}
		}
	}

	internal override void rewind()
	{
		base.rewind();
		iteration = 0;
		foreach (var item in items)
		{
			item.tween.rewind();
		}
	}
}

public class GoTweenChain : AbstractGoTweenCollection
{
	public GoTweenChain() : base(new GoTweenCollectionConfig())
	{
	}

	/// <summary>Runs the tween after everything added so far.</summary>
	public GoTweenChain append(AbstractGoTween tween)
	{
		add(duration, tween);
		return this;
	}

	public GoTweenChain appendDelay(float delay)
	{
		updateDuration(duration + delay);
		return this;
	}
}

public class GoTweenFlow : AbstractGoTweenCollection
{
	public GoTweenFlow() : base(new GoTweenCollectionConfig())
	{
	}

	public GoTweenFlow(GoTweenCollectionConfig config) : base(config)
	{
	}

	/// <summary>Runs the tween from startTime on the flow's clock.</summary>
	public GoTweenFlow insert(float startTime, AbstractGoTween tween)
	{
		add(startTime, tween);
		return this;
	}
}
