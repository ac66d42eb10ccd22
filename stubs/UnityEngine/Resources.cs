// Stand-in for Unity's UnityEngine.Resources: registered objects first (StandIn.Engine.RegisterResource), else text files under the Resources folder, else blank art.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public sealed class Resources
	{
		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object registered = StandIn.Engine.RegisteredResource(path);
			if (registered != null && systemTypeInstance.IsInstanceOfType(registered))
			{
				return registered;
			}
			if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
			{
				string file = FindFile(path);
				if (file != null)
				{
					TextAsset text = new TextAsset();
					text.data = File.ReadAllBytes(file);
					text.name = Path.GetFileName(path);
					return text;
				}
			}
			// These types never come back null here, even for a path with nothing behind it; Unity
			// returns null for a missing asset.
			if (systemTypeInstance == typeof(Sprite) || systemTypeInstance == typeof(Texture) || systemTypeInstance == typeof(Texture2D) || systemTypeInstance == typeof(AudioClip))
			{
				return StandIn.Placeholders.BlankAsset(systemTypeInstance, Path.GetFileName(path));
			}
			return null;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation { done = true };
		}

		static string FindFile(string path)
		{
			string dir = StandIn.Engine.ResourcesDir;
			if (dir == null)
			{
				return null;
			}
			string folder = Path.GetDirectoryName(Path.Combine(dir, path));
			if (!Directory.Exists(folder))
			{
				return null;
			}
			string name = Path.GetFileName(path);
			return Directory.GetFiles(folder).Where(f => Path.GetFileNameWithoutExtension(f) == name).OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
		}
	}
}
