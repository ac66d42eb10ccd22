// Stand-in for GoKit's GoTween: moves the configured properties of one target over its duration.
using System;
using System.Collections.Generic;

public sealed class GoTween : AbstractGoTween
{
	internal readonly object target;
	readonly float delay;
	readonly int iterations;
	readonly bool pingPong;
	readonly GoEaseType easeType;
	readonly List<Func<object, Action<float>>> properties;
	readonly Action<AbstractGoTween> onInitHandler;
	readonly Action<AbstractGoTween> onUpdateHandler;
	// Setters made when the tween first starts (start values read then); null before.
	List<Action<float>> setters;

	public GoTween(object target, float duration, GoTweenConfig config, Action<AbstractGoTween> onComplete = null)
	{
		this.target = target;
		this.duration = duration;
		delay = config.delay;
		iterations = config.iterations;
		pingPong = config.pingPong;
		easeType = config.easeType;
		properties = new List<Func<object, Action<float>>>(config.properties);
		onInitHandler = config.onInitHandler;
		onUpdateHandler = config.onUpdateHandler;
		onCompleteHandler = onComplete ?? config.onCompleteHandler;
		totalDuration = iterations < 0 ? float.PositiveInfinity : duration * iterations;
	}

	internal override float startDelay
	{
		get { return delay; }
	}

	internal override bool goTo(float time)
	{
		if (time < delay)
		{
			return false;
		}
		float e = Math.Min(time - delay, totalDuration);
		totalElapsedTime = e;
		if (!isDead(target))
		{
			init();
			apply(e);
			onUpdateHandler?.Invoke(this);
		}
		return e >= totalDuration;
	}

	internal override void jumpToEnd()
	{
		if (isDead(target))
		{
			return;
		}
		init();
		// An endless loop ends at the end of its first iteration.
		float e = iterations < 0 ? duration : totalDuration;
		totalElapsedTime = e;
		apply(e);
	}

	void init()
	{
		if (setters != null)
		{
			return;
		}
		setters = new List<Action<float>>();
		foreach (var property in properties)
		{
			setters.Add(property(target));
		}
		onInitHandler?.Invoke(this);
	}

	void apply(float e)
	{
		float t = 1f;
		if (duration > 0f)
		{
			int iteration = (int)(e / duration);
			float within = e - iteration * duration;
			if (iterations >= 0 && iteration >= iterations)
			{
				iteration = iterations - 1;
				within = duration;
			}
			t = within / duration;
			if (pingPong && iteration % 2 == 1)
			{
				t = 1f - t;
			}
		}
		float eased = GoEasing.Ease(easeType, t);
		foreach (var setter in setters)
		{
			setter(eased);
		}
	}
}
