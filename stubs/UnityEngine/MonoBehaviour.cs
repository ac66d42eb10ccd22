// Stand-in for Unity's UnityEngine.MonoBehaviour: script life cycle (run by StandIn.Life), coroutines and Invoke.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		// Life-cycle state kept by StandIn.Life.
		internal bool awoken;
		internal bool enableCalled;
		internal bool startCalled;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return StandIn.Scheduler.Start(this, routine);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			StandIn.Scheduler.Stop(this, routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			StandIn.Scheduler.Stop(this, routine);
		}

		public void StopAllCoroutines()
		{
			StandIn.Scheduler.StopAll(this);
		}

		public void Invoke(string methodName, float time)
		{
			StandIn.Scheduler.Invoke(this, methodName, time);
		}
	}
}
