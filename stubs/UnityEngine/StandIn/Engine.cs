// Stand-in for the Unity player loop: the world's objects, the frame loop, deferred Destroy, resources, settings and logs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
	public static class Engine
	{
		// The fixed step of the stand-in clock per frame.
		public const float FrameStep = 1f / 30f;

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>(StringComparer.Ordinal);
		static string home;

		// In creation order; destroyed objects are removed at once.
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();

		static Engine()
		{
			home = ReadHome();
		}

		// Folder of the player's files: PlayerPrefs, persistent data, caches (env UNITY_HOME).
		public static string Home
		{
			get
			{
				Directory.CreateDirectory(home);
				return home;
			}
		}

		// When true (the default) a frame first waits for the HTTP requests in flight (up to 10 s each),
		// so the stand-in clock never runs ahead of the network.
		public static bool AwaitHttp { get; set; } = true;

		// Urls given to Application.OpenURL, in order.
		public static IReadOnlyList<string> OpenedUrls
		{
			get { return Application.openedUrls; }
		}

		// Whether Application.Quit was called.
		public static bool QuitRequested
		{
			get { return Application.quitRequested; }
		}

		// Scene roots in creation order (inactive objects and templates included).
		public static IEnumerable<GameObject> RootObjects
		{
			get { return objects.Where(o => !o.destroyed && o.transform.parent == null).ToList(); }
		}

		// Env UNITY_RESOURCES, else the folder data/Resources found above the current or the program's directory.
		internal static string ResourcesDir
		{
			get
			{
				string env = Environment.GetEnvironmentVariable("UNITY_RESOURCES");
				if (!string.IsNullOrEmpty(env))
				{
					return env;
				}
				foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
				{
					for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
					{
						string candidate = Path.Combine(dir.FullName, "data", "Resources");
						if (Directory.Exists(candidate))
						{
							return candidate;
						}
					}
				}
				return null;
			}
		}

		static string ReadHome()
		{
			string env = Environment.GetEnvironmentVariable("UNITY_HOME");
			return string.IsNullOrEmpty(env) ? Path.Combine(Path.GetTempPath(), "game-home") : env;
		}

		// A fresh world: every object destroyed at once, clock and registered resources cleared.
		public static void Reset()
		{
			foreach (GameObject go in objects.ToList())
			{
				if (!go.destroyed && go.transform.parent == null)
				{
					try
					{
						DestroyNow(go);
					}
					catch (Exception e)
					{
						LogException(e);
					}
				}
			}
			objects.Clear();
			behaviours.Clear();
			pendingDestroy.Clear();
			resources.Clear();
			Scheduler.Clear();
			Http.Clear();
			Time.ResetClock();
			UnityEngine.Random.Seed(0);
			Debug.ResetLogger();
			Application.openedUrls.Clear();
			Application.quitRequested = false;
			AndroidJavaObject.calls.Clear();
			Device.Reset();
			Handheld.indicatorStyle = AndroidActivityIndicatorStyle.DontShow;
			home = ReadHome();
			PlayerPrefs.Reload();
		}

		// Sets the sequence of UnityEngine.Random.
		public static void Seed(int seed)
		{
			UnityEngine.Random.Seed(seed);
		}

		// What Resources.Load(path) returns first.
		public static void RegisterResource(string path, Object obj)
		{
			resources[path] = obj;
		}

		internal static Object RegisteredResource(string path)
		{
			Object obj;
			return resources.TryGetValue(path, out obj) && obj != null ? obj : null;
		}

		// An inactive prefab template holding the given components; Instantiate makes active copies.
		public static GameObject Template(string name, params Type[] components)
		{
			return Placeholders.MakeTemplate(name, components);
		}

		// One frame: HTTP, the clock moves on one step, Start, coroutines and Invoke, physics, Update, LateUpdate, end of frame, deferred Destroy.
		public static void Frame()
		{
			Http.Complete(AwaitHttp);
			Time.frames++;
			Time.now += FrameStep * Time.timeScale;
			Time.realNow += FrameStep;
			Life.RunStarts();
			Scheduler.RunFrame();
			Rigidbody2D.Simulate(FrameStep * Time.timeScale);
			Life.RunMessage("Update");
			Life.RunMessage("LateUpdate");
			Scheduler.RunEndOfFrame();
			RunDestroys();
		}

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++)
			{
				Frame();
			}
		}

		public static void RunSeconds(float seconds)
		{
			RunFrames((int)Math.Ceiling(seconds / FrameStep - 1e-4));
		}

		internal static void Register(GameObject go)
		{
			objects.Add(go);
		}

		// For look-ups that do not change the world while they run.
		internal static IEnumerable<GameObject> LiveObjects()
		{
			return objects.Where(o => !o.destroyed);
		}

		internal static int RootIndex(GameObject go)
		{
			return objects.Where(o => !o.destroyed && o.transform.parent == null).ToList().IndexOf(go);
		}

		internal static void SetRootIndex(GameObject go, int index)
		{
			List<GameObject> roots = objects.Where(o => !o.destroyed && o.transform.parent == null && o != go).ToList();
			objects.Remove(go);
			if (index >= roots.Count)
			{
				objects.Add(go);
			}
			else
			{
				objects.Insert(objects.IndexOf(roots[Math.Max(0, index)]), go);
			}
		}

		internal static void QueueDestroy(Object obj, float delay)
		{
			if (obj == null)
			{
				return;
			}
			pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void RunDestroys()
		{
			List<KeyValuePair<Object, float>> due = pendingDestroy.Where(p => p.Value <= Time.time + 1e-5f).ToList();
			pendingDestroy.RemoveAll(p => p.Value <= Time.time + 1e-5f);
			foreach (KeyValuePair<Object, float> p in due)
			{
				try
				{
					DestroyNow(p.Key);
				}
				catch (Exception e)
				{
					LogException(e);
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null)
			{
				return;
			}
			GameObject go = obj as GameObject;
			if (go != null)
			{
				Life.DestroyGameObject(go);
				objects.Remove(go);
				return;
			}
			Component c = obj as Component;
			if (c != null)
			{
				Life.DestroyComponent(c);
				return;
			}
			obj.destroyed = true;
		}

		internal static void Forget(GameObject go)
		{
			objects.Remove(go);
		}

		internal static void WriteLog(string kind, string message)
		{
			Console.Out.WriteLine("[" + kind + "] " + message);
		}

		// An exception caught by the engine in a callback or coroutine: logged with its stack trace, the frame goes on.
		internal static void LogException(Exception e)
		{
			while (e is System.Reflection.TargetInvocationException && e.InnerException != null)
			{
				e = e.InnerException;
			}
			WriteLog("Exception", e.ToString());
		}
	}
}
