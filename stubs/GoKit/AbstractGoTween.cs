// Stand-in for GoKit's AbstractGoTween: the play/pause/complete/destroy life of a tween, a chain or a flow.
using System;

public abstract class AbstractGoTween
{
	// Tweens are never given an id by the game, so all carry 0 (see Go.tweensWithId).
	internal int id;
	// Time run so far, delay included; advanced by Go (top level) or set by the owning collection.
	internal float elapsed;
	// Owned by a chain or flow, which drives it; Go does not.
	internal bool inCollection;
	// onComplete already called for this run.
	internal bool finished;
	internal Action<AbstractGoTween> onCompleteHandler;

	/// <summary>Not running until play(), Go.addTween or Go.to.</summary>
	public GoTweenState state { get; protected set; } = GoTweenState.Paused;
	/// <summary>One iteration.</summary>
	public float duration { get; protected set; }
	/// <summary>All iterations (infinite for endless loops), delay not included.</summary>
	public float totalDuration { get; protected set; }
	public float totalElapsedTime { get; protected set; }
	public float timeScale { get; set; } = 1f;
	public bool autoRemoveOnComplete { get; set; } = true;

	public void setOnCompleteHandler(Action<AbstractGoTween> onComplete)
	{
		onCompleteHandler = onComplete;
	}

	/// <summary>Starts (registering with Go when not in a collection) or resumes.</summary>
	public void play()
	{
		if (state == GoTweenState.Destroyed)
		{
			return;
		}
		if (state == GoTweenState.Complete)
		{
			rewind();
		}
		state = GoTweenState.Running;
		if (!inCollection)
		{
			Go.register(this);
		}
	}

	public void pause()
	{
		if (state == GoTweenState.Running)
		{
			state = GoTweenState.Paused;
		}
	}

	/// <summary>Jumps to the end values at once and stops. onComplete is not called.</summary>
	public void complete()
	{
		if (state == GoTweenState.Destroyed)
		{
			return;
		}
		jumpToEnd();
		finished = true;
		state = GoTweenState.Complete;
		Go.removeTween(this);
	}

	public void destroy()
	{
		state = GoTweenState.Destroyed;
		Go.removeTween(this);
	}

	/// <summary>Plays again from the start.</summary>
	public void restart(bool skipDelay = true)
	{
		if (state == GoTweenState.Destroyed)
		{
			return;
		}
		rewind();
		if (skipDelay)
		{
			elapsed = startDelay;
		}
		state = GoTweenState.Running;
		if (!inCollection)
		{
			Go.register(this);
		}
	}

	/// <summary>Time before the first iteration starts.</summary>
	internal virtual float startDelay
	{
		get { return 0f; }
	}

	/// <summary>Length inside a collection: delay plus all iterations.</summary>
	internal float fullLength
	{
		get { return startDelay + totalDuration; }
	}

	internal virtual void rewind()
	{
		elapsed = 0f;
		totalElapsedTime = 0f;
		finished = false;
	}

	/// <summary>Moves a top-level tween on by dt of the clock; true when it has reached its end.</summary>
	internal bool advance(float dt)
	{
		elapsed += dt * timeScale;
		return goTo(elapsed);
	}

	/// <summary>Applies the state at the given time (delay included); true when at the end.</summary>
	internal abstract bool goTo(float time);

	internal abstract void jumpToEnd();

	/// <summary>A top-level tween reached its end on its own.</summary>
	internal void end()
	{
		state = GoTweenState.Complete;
		if (autoRemoveOnComplete)
		{
			Go.removeTween(this);
		}
		fireComplete();
	}

	internal void fireComplete()
	{
		if (finished)
		{
			return;
		}
		finished = true;
		onCompleteHandler?.Invoke(this);
	}

	internal static bool isDead(object target)
	{
		var unityObject = target as UnityEngine.Object;
		return !ReferenceEquals(unityObject, null) && unityObject == null;
	}
}
