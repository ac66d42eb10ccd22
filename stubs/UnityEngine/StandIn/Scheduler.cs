// Stand-in for Unity's coroutine and Invoke scheduler, on the stand-in clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace StandIn
{
	/// <summary>
	/// Start runs a coroutine at once up to its first wait. RunFrame resumes coroutines whose wait
	/// is over and calls due Invokes by reflection, and RunEndOfFrame resumes WaitForEndOfFrame
	/// waits. A yielded IEnumerator is pushed on the coroutine's stack and run as a nested step.
	/// </summary>
	internal static class Scheduler
	{
		sealed class Pending
		{
			public MonoBehaviour owner;
			public string method;
			public float due;
		}

		static readonly List<Coroutine> running = new List<Coroutine>();
		static readonly List<Pending> invokes = new List<Pending>();
		static bool inEndOfFrame;

		internal static void Clear()
		{
			foreach (Coroutine c in running)
			{
				c.done = true;
			}
			running.Clear();
			invokes.Clear();
			inEndOfFrame = false;
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
			{
				throw new NullReferenceException("routine is null");
			}
			if (owner.destroyed || owner.gameObject == null || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(owner, routine);
			running.Add(c);
			Step(c);
			return c;
		}

		internal static void Stop(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine c in running.Where(c => c.owner == owner && c.root == routine).ToList())
			{
				Finish(c);
			}
		}

		internal static void Stop(MonoBehaviour owner, Coroutine routine)
		{
			if (routine != null && routine.owner == owner)
			{
				Finish(routine);
			}
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine c in running.Where(c => c.owner == owner).ToList())
			{
				Finish(c);
			}
			invokes.RemoveAll(p => p.owner == owner && owner.destroyed);
		}

		internal static void Invoke(MonoBehaviour owner, string methodName, float time)
		{
			invokes.Add(new Pending { owner = owner, method = methodName, due = Time.time + time });
		}

		static void Finish(Coroutine c)
		{
			if (c.done)
			{
				return;
			}
			c.done = true;
			running.Remove(c);
			// A coroutine waiting on this one goes on at once, as in Unity.
			foreach (Coroutine waiter in running.Where(w => w.waitFor == c).ToList())
			{
				if (!waiter.done && Alive(waiter))
				{
					waiter.waitFor = null;
					Step(waiter);
				}
			}
		}

		static bool Alive(Coroutine c)
		{
			return !c.owner.destroyed && c.owner.gameObject != null && c.owner.gameObject.activeInHierarchy;
		}

		// Runs the coroutine until its next wait.
		static void Step(Coroutine c)
		{
			c.waitFor = null;
			while (!c.done)
			{
				IEnumerator top = c.stack[c.stack.Count - 1];
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Engine.LogException(e);
					Finish(c);
					return;
				}
				if (c.done)
				{
					return;
				}
				if (!moved)
				{
					c.stack.RemoveAt(c.stack.Count - 1);
					if (c.stack.Count == 0)
					{
						Finish(c);
						return;
					}
					continue;
				}
				object y = top.Current;
				IEnumerator nested = y as IEnumerator;
				if (nested != null)
				{
					c.stack.Add(nested);
					continue;
				}
				// Any yield not handled below, WaitForFixedUpdate among them, resumes on the next
				// frame like null, whereas Unity resumes WaitForFixedUpdate after the next physics
				// step.
				c.resumeFrame = Time.frameCount + 1;
				if (y is WaitForSeconds)
				{
					c.resumeTime = Time.time + ((WaitForSeconds)y).seconds;
					c.waitFor = y;
				}
				else if (y is WaitForEndOfFrame)
				{
					c.resumeFrame = inEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
					c.waitFor = y;
				}
				else if (y is Coroutine)
				{
					if (((Coroutine)y).done)
					{
						continue;
					}
					c.waitFor = y;
				}
				else if (y is AsyncOperation)
				{
					c.waitFor = y;
				}
				return;
			}
		}

		static bool Ready(Coroutine c)
		{
			object w = c.waitFor;
			if (w == null)
			{
				return Time.frameCount >= c.resumeFrame;
			}
			if (w is WaitForSeconds)
			{
				return Time.frameCount >= c.resumeFrame && Time.time >= c.resumeTime - 1e-5f;
			}
			if (w is Coroutine)
			{
				return ((Coroutine)w).done;
			}
			if (w is AsyncOperation)
			{
				return ((AsyncOperation)w).isDone;
			}
			return false;
		}

		// The coroutine step of a frame: waits that are over go on, then due Invokes run.
		internal static void RunFrame()
		{
			foreach (Coroutine c in running.ToList())
			{
				if (!c.done && !(c.waitFor is WaitForEndOfFrame) && Alive(c) && Ready(c))
				{
					Step(c);
				}
			}
			foreach (Pending p in invokes.Where(p => p.due <= Time.time + 1e-5f).ToList())
			{
				invokes.Remove(p);
				if (p.owner.destroyed)
				{
					continue;
				}
				MethodInfo method = null;
				for (Type t = p.owner.GetType(); t != null && method == null; t = t.BaseType)
				{
					method = t.GetMethod(p.method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				}
				if (method == null)
				{
					Debug.LogError("Trying to Invoke method: " + p.owner.GetType().Name + "." + p.method + " couldn't be called.");
					continue;
				}
				try
				{
					method.Invoke(p.owner, null);
				}
				catch (Exception e)
				{
					Engine.LogException(e);
				}
			}
		}

		internal static void RunEndOfFrame()
		{
			inEndOfFrame = true;
			try
			{
				foreach (Coroutine c in running.ToList())
				{
					if (!c.done && c.waitFor is WaitForEndOfFrame && Time.frameCount >= c.resumeFrame && Alive(c))
					{
						Step(c);
					}
				}
			}
			finally
			{
				inEndOfFrame = false;
			}
		}
	}
}
