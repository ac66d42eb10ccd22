// Stand-in for UniRx's Observable factories and operators (the ones the game calls), over System.IObservable<T>.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
	public struct Unit : IEquatable<Unit>
	{
		public static Unit Default { get { return new Unit(); } }

		public bool Equals(Unit other)
		{
			return true;
		}
	}

	public enum FrameCountType
	{
		Update,
	}

	public interface IConnectableObservable<T> : IObservable<T>
	{
		IDisposable Connect();
	}

	public static class Observable
	{
		// Slack for the float clock, which adds up one frame step at a time.
		const float Epsilon = 1e-4f;

		// ---- sources (time is Time.time, the stand-in clock; checked each frame by RxDispatcher) ----

		public static IObservable<T> Return<T>(T value)
		{
			return Rx.Make<T>(o =>
			{
				o.OnNext(value);
				o.OnCompleted();
				return Rx.Empty;
			});
		}

		/// <summary>Emits 0, 1, 2... first after dueTime, then every period.</summary>
		public static IObservable<long> Timer(TimeSpan dueTime, TimeSpan period)
		{
			return Rx.Make<long>(o =>
			{
				float start = Time.time;
				double next = dueTime.TotalSeconds;
				double step = period.TotalSeconds;
				long count = 0;
				return RxDispatcher.Add(() =>
				{
					double elapsed = Time.time - start + Epsilon;
					if (step <= 0)
					{
						if (elapsed >= next)
						{
							o.OnNext(count++);
						}
						return true;
					}
					while (elapsed >= next)
					{
						o.OnNext(count++);
						next += step;
					}
					return true;
				}, false);
			});
		}

		public static IObservable<long> Interval(TimeSpan period)
		{
			return Timer(period, period);
		}

		/// <summary>Emits 0 once after the given number of frames, then completes.</summary>
		public static IObservable<long> TimerFrame(int dueTimeFrameCount, FrameCountType frameCountType = FrameCountType.Update)
		{
			return Rx.Make<long>(o =>
			{
				int target = Time.frameCount + dueTimeFrameCount;
				return RxDispatcher.Add(() =>
				{
					if (Time.frameCount < target)
					{
						return true;
					}
					o.OnNext(0);
					o.OnCompleted();
					return false;
				}, false);
			});
		}

		/// <summary>Emits the frame count on every frame.</summary>
		public static IObservable<long> EveryUpdate()
		{
			return Rx.Make<long>(o => RxDispatcher.Add(() =>
			{
				o.OnNext(Time.frameCount);
				return true;
			}, false));
		}

		// ---- operators ----

		public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
		{
			return Rx.Make<T>(o => source.Subscribe(new Rx.Observer<T>(v =>
			{
				if (predicate(v))
				{
					o.OnNext(v);
				}
			}, o.OnError, o.OnCompleted)));
		}

		public static IObservable<TR> Select<T, TR>(this IObservable<T> source, Func<T, TR> selector)
		{
			return Rx.Make<TR>(o => source.Subscribe(new Rx.Observer<T>(v => o.OnNext(selector(v)), o.OnError, o.OnCompleted)));
		}

		public static IObservable<T> TakeWhile<T>(this IObservable<T> source, Func<T, bool> predicate)
		{
			return Rx.Make<T>(o => source.Subscribe(new Rx.Observer<T>(v =>
			{
				if (predicate(v))
				{
					o.OnNext(v);
				}
				else
				{
					o.OnCompleted();
				}
			}, o.OnError, o.OnCompleted)));
		}

		/// <summary>Completes when other emits its first value.</summary>
		public static IObservable<T> TakeUntil<T, TOther>(this IObservable<T> source, IObservable<TOther> other)
		{
			return Rx.Make<T>(o =>
			{
				var stop = other.Subscribe(new Rx.Observer<TOther>(_ => o.OnCompleted(), o.OnError, () => { }));
				var main = source.Subscribe(o);
				return new Rx.Disposable(() =>
				{
					stop.Dispose();
					main.Dispose();
				});
			});
		}

		/// <summary>Completes when the component (or its object) is destroyed.</summary>
		public static IObservable<T> TakeUntilDestroy<T>(this IObservable<T> source, Component target)
		{
			return Rx.Make<T>(o =>
			{
				if (target == null)
				{
					o.OnCompleted();
					return Rx.Empty;
				}
				var watch = RxDispatcher.Add(() =>
				{
					if (target != null)
					{
						return true;
					}
					o.OnCompleted();
					return false;
				}, true);
				var main = source.Subscribe(o);
				return new Rx.Disposable(() =>
				{
					watch.Dispose();
					main.Dispose();
				});
			});
		}

		/// <summary>Passes a value, then drops values for dueTime on the stand-in clock.</summary>
		public static IObservable<T> ThrottleFirst<T>(this IObservable<T> source, TimeSpan dueTime)
		{
			return Rx.Make<T>(o =>
			{
				bool open = true;
				float openAt = 0f;
				return source.Subscribe(new Rx.Observer<T>(v =>
				{
					if (!open && Time.time >= openAt - Epsilon)
					{
						open = true;
					}
					if (!open)
					{
						return;
					}
					open = false;
					openAt = Time.time + (float)dueTime.TotalSeconds;
					o.OnNext(v);
				}, o.OnError, o.OnCompleted));
			});
		}

		/// <summary>Passes each value and the completion on after dueTime on the stand-in clock.</summary>
		public static IObservable<T> Delay<T>(this IObservable<T> source, TimeSpan dueTime)
		{
			return Rx.Make<T>(o =>
			{
				var pending = new List<IDisposable>();
				Action<Action> later = act =>
				{
					float due = Time.time + (float)dueTime.TotalSeconds - Epsilon;
					pending.Add(RxDispatcher.Add(() =>
					{
						if (Time.time < due)
						{
							return true;
						}
						act();
						return false;
					}, false));
				};
				var main = source.Subscribe(new Rx.Observer<T>(v => later(() => o.OnNext(v)), o.OnError, () => later(o.OnCompleted)));
				return new Rx.Disposable(() =>
				{
					main.Dispose();
					foreach (var p in pending)
					{
						p.Dispose();
					}
				});
			});
		}

		/// <summary>One shared subscription to source, made by Connect; subscribers share its values.</summary>
		public static IConnectableObservable<T> Publish<T>(this IObservable<T> source)
		{
			return new Rx.Connectable<T>(source);
		}
	}

	public static class ObservableExtensions
	{
		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
		{
			return source.Subscribe(new Rx.Observer<T>(onNext, Rx.Rethrow, () => { }));
		}

		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError, Action onCompleted)
		{
			return source.Subscribe(new Rx.Observer<T>(onNext, onError, onCompleted));
		}
	}
}
