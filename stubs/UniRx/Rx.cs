// Stand-in for UniRx's internal plumbing (observers, disposables, publish): helpers of the UniRx stand-in only.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;

namespace UniRx
{
	/// <summary>
	/// Make wraps a subscribe function in an observable whose Subscribe hands that function a Sink;
	/// the sink passes values on until the first OnError or OnCompleted, then disposes the handle
	/// the function returned, at once if the function ended the stream before returning.
	/// Connectable feeds all current subscribers from the one source subscription made by Connect,
	/// and tells later subscribers how the stream ended.
	/// </summary>
	internal static class Rx
	{
		public static readonly IDisposable Empty = new Disposable(null);

		public static void Rethrow(Exception e)
		{
			ExceptionDispatchInfo.Capture(e).Throw();
		}

		/// <summary>An observable whose subscribe function gets a sink that stops after the end
		/// and then disposes what the function returned.</summary>
		public static IObservable<T> Make<T>(Func<IObserver<T>, IDisposable> subscribe)
		{
			return new AnonymousObservable<T>(subscribe);
		}

		sealed class AnonymousObservable<T> : IObservable<T>
		{
			readonly Func<IObserver<T>, IDisposable> subscribe;

			public AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe)
			{
				this.subscribe = subscribe;
			}

			public IDisposable Subscribe(IObserver<T> observer)
			{
				var sink = new Sink<T>(observer);
				sink.SetUpstream(subscribe(sink));
				return sink;
			}
		}

		sealed class Sink<T> : IObserver<T>, IDisposable
		{
			readonly IObserver<T> target;
			IDisposable upstream;
			bool stopped;

			public Sink(IObserver<T> target)
			{
				this.target = target;
			}

			public void SetUpstream(IDisposable d)
			{
				if (stopped)
				{
					d?.Dispose();
				}
				else
				{
					upstream = d;
				}
			}

			public void OnNext(T value)
			{
				if (!stopped)
				{
					target.OnNext(value);
				}
			}

			public void OnError(Exception error)
			{
				if (stopped)
				{
					return;
				}
				Dispose();
				target.OnError(error);
			}

			public void OnCompleted()
			{
				if (stopped)
				{
					return;
				}
				Dispose();
				target.OnCompleted();
			}

			public void Dispose()
			{
				stopped = true;
				var d = upstream;
				upstream = null;
				d?.Dispose();
			}
		}

		public sealed class Observer<T> : IObserver<T>
		{
			readonly Action<T> onNext;
			readonly Action<Exception> onError;
			readonly Action onCompleted;

			public Observer(Action<T> onNext, Action<Exception> onError, Action onCompleted)
			{
				this.onNext = onNext;
				this.onError = onError;
				this.onCompleted = onCompleted;
			}

			public void OnNext(T value)
			{
				onNext(value);
			}

			public void OnError(Exception error)
			{
				onError(error);
			}

			public void OnCompleted()
			{
				onCompleted();
			}
		}

		public sealed class Disposable : IDisposable
		{
			Action dispose;

			public Disposable(Action dispose)
			{
				this.dispose = dispose;
			}

			public void Dispose()
			{
				var d = dispose;
				dispose = null;
				d?.Invoke();
			}
		}

		/// <summary>Publish: a subject fed by one subscription to the source, made on Connect.</summary>
		public sealed class Connectable<T> : IConnectableObservable<T>
		{
			readonly IObservable<T> source;
			readonly List<IObserver<T>> observers = new List<IObserver<T>>();
			IDisposable connection;
			bool done;
			Exception error;

			public Connectable(IObservable<T> source)
			{
				this.source = source;
			}

			public IDisposable Connect()
			{
				if (connection == null)
				{
					var sub = source.Subscribe(new Observer<T>(Next, Error, Completed));
					connection = new Disposable(() =>
					{
						sub.Dispose();
						connection = null;
					});
				}
				return connection;
			}

			public IDisposable Subscribe(IObserver<T> observer)
			{
				if (done)
				{
					if (error != null)
					{
						observer.OnError(error);
					}
					else
					{
						observer.OnCompleted();
					}
					return Empty;
				}
				observers.Add(observer);
				return new Disposable(() => observers.Remove(observer));
			}

			void Next(T value)
			{
				foreach (var o in observers.ToArray())
				{
					o.OnNext(value);
				}
			}

			void Error(Exception e)
			{
				done = true;
				error = e;
				var all = observers.ToArray();
				observers.Clear();
				foreach (var o in all)
				{
					o.OnError(e);
				}
			}

			void Completed()
			{
				done = true;
				var all = observers.ToArray();
				observers.Clear();
				foreach (var o in all)
				{
					o.OnCompleted();
				}
			}
		}
	}
}
