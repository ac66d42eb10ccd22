// Stand-in for UniRx's MainThreadDispatcher: runs the UniRx stand-in's per-frame work on the engine's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
	/// <summary>
	/// Lives on a root object "UniRx" made on first use (a fresh world makes a fresh one). Each
	/// Update first runs the destroy watchers (AddTo, TakeUntilDestroy), then the timers and
	/// per-frame sources, in the order they were added. Work added while it runs starts on the next frame.
	/// </summary>
	internal sealed class RxDispatcher : MonoBehaviour
	{
		sealed class Job : IDisposable
		{
			public Func<bool> step;

			public void Dispose()
			{
				step = null;
			}
		}

		static RxDispatcher instance;

		readonly List<Job> watchers = new List<Job>();
		readonly List<Job> jobs = new List<Job>();

		/// <summary>Runs step once per frame until it returns false or the result is disposed.</summary>
		public static IDisposable Add(Func<bool> step, bool watcher)
		{
			if (instance == null)
			{
				var go = new GameObject("UniRx");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<RxDispatcher>();
			}
			var job = new Job { step = step };
			(watcher ? instance.watchers : instance.jobs).Add(job);
			return job;
		}

		void Update()
		{
			Run(watchers);
			Run(jobs);
		}

		static void Run(List<Job> list)
		{
			foreach (var job in list.ToArray())
			{
				if (job.step == null)
				{
					continue;
				}
				try
				{
					if (!job.step())
					{
						job.step = null;
					}
				}
				catch (Exception e)
				{
					job.step = null;
					Debug.LogException(e);
				}
			}
			list.RemoveAll(j => j.step == null);
		}
	}
}
