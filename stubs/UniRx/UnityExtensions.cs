// Stand-in for UniRx's Unity bindings: AddTo, ObserveEveryValueChanged and Button.OnClickAsObservable.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UniRx
{
	public static class DisposableExtensions
	{
		/// <summary>Disposes when the component (or its object) is destroyed.</summary>
		public static T AddTo<T>(this T disposable, Component gameObjectComponent) where T : IDisposable
		{
			if (gameObjectComponent == null)
			{
				disposable.Dispose();
				return disposable;
			}
			RxDispatcher.Add(() =>
			{
				if (gameObjectComponent != null)
				{
					return true;
				}
				disposable.Dispose();
				return false;
			}, true);
			return disposable;
		}
	}

	public static class ObserveExtensions
	{
		/// <summary>Emits the current value at once, then on each frame it differs from the last;
		/// completes when a Unity object source is destroyed.</summary>
		public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source, Func<TSource, TProperty> propertySelector, FrameCountType frameCountType = FrameCountType.Update, bool fastDestroyCheck = false) where TSource : class
		{
			return Rx.Make<TProperty>(o =>
			{
				if (IsDead(source))
				{
					o.OnCompleted();
					return Rx.Empty;
				}
				var last = propertySelector(source);
				o.OnNext(last);
				return RxDispatcher.Add(() =>
				{
					if (IsDead(source))
					{
						o.OnCompleted();
						return false;
					}
					var value = propertySelector(source);
					if (!EqualityComparer<TProperty>.Default.Equals(value, last))
					{
						last = value;
						o.OnNext(value);
					}
					return true;
				}, false);
			});
		}

		static bool IsDead(object source)
		{
			var unityObject = source as UnityEngine.Object;
			return source == null || (!ReferenceEquals(unityObject, null) && unityObject == null);
		}
	}

	public static class UnityUIComponentExtensions
	{
		public static IObservable<Unit> OnClickAsObservable(this Button button)
		{
			return Rx.Make<Unit>(o =>
			{
				bool live = true;
				button.onClick.AddListener(() =>
				{
					if (live)
					{
						o.OnNext(Unit.Default);
					}
				});
				return new Rx.Disposable(() => live = false);
			});
		}
	}
}
