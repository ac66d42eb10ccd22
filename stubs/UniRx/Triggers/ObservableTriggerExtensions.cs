// Stand-in for UniRx.Triggers' UpdateAsObservable: a value on each frame the component's Update would run.
using System;
using UnityEngine;

namespace UniRx.Triggers
{
	public static class ObservableTriggerExtensions
	{
		/// <summary>Emits on every frame while the component is active and enabled; completes when it is destroyed.</summary>
		public static IObservable<Unit> UpdateAsObservable(this Component component)
		{
			return Rx.Make<Unit>(o =>
			{
				if (component == null)
				{
					o.OnCompleted();
					return Rx.Empty;
				}
				return RxDispatcher.Add(() =>
				{
					if (component == null)
					{
						o.OnCompleted();
						return false;
					}
					var behaviour = component as Behaviour;
					if (behaviour != null ? behaviour.isActiveAndEnabled : component.gameObject.activeInHierarchy)
					{
						o.OnNext(Unit.Default);
					}
					return true;
				}, false);
			});
		}
	}
}
