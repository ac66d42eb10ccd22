// Stand-in for Unity's asset bundles: UnityEngine.AssetBundle, AssetBundleManifest, AssetBundleCreateRequest, Caching. A bundle is one JSON file listing its assets (see StandIn.Bundles).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// StandIn.Bundles parses a bundle into a list of JSON asset entries. LoadAsset returns the
	/// first entry whose name matches and that can be built as the asked type. Each built object is
	/// kept per name and type until Unload.
	/// </summary>
	public sealed class AssetBundle : Object
	{
		internal readonly List<JsonElement> assets = new List<JsonElement>();
		readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		internal AssetBundle()
		{
		}

		public static AssetBundle LoadFromMemory(byte[] binary)
		{
			return StandIn.Bundles.Parse(binary);
		}

		/// <summary>
		/// In this stub the request is already done when it is returned and holds the bundle. In
		/// Unity the request completes on a later frame.
		/// </summary>
		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
		{
			AssetBundleCreateRequest request = new AssetBundleCreateRequest();
			request.bundle = StandIn.Bundles.Parse(binary);
			request.done = true;
			return request;
		}

		public string[] GetAllAssetNames()
		{
			return assets.Select(a => StandIn.Bundles.NameOf(a).ToLowerInvariant()).ToArray();
		}

		public T LoadAsset<T>(string name) where T : Object
		{
			return (T)LoadAsset(name, typeof(T));
		}

		internal Object LoadAsset(string name, Type type)
		{
			if (destroyed)
			{
				return null;
			}
			foreach (JsonElement asset in assets)
			{
				if (StandIn.Bundles.Matches(StandIn.Bundles.NameOf(asset), name))
				{
					Object obj = Load(asset, type);
					if (obj != null)
					{
						return obj;
					}
				}
			}
			return null;
		}

		public T[] LoadAllAssets<T>() where T : Object
		{
			if (destroyed)
			{
				return new T[0];
			}
			return assets.Select(a => Load(a, typeof(T))).OfType<T>().ToArray();
		}

		// Loaded once per bundle and type, as Unity hands out the same object again.
		Object Load(JsonElement asset, Type type)
		{
			string key = StandIn.Bundles.NameOf(asset) + "|" + type.FullName;
			Object obj;
			if (loaded.TryGetValue(key, out obj) && obj != null)
			{
				return obj;
			}
			obj = StandIn.Bundles.Make(asset, type);
			if (obj != null)
			{
				loaded[key] = obj;
			}
			return obj;
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
			{
				foreach (Object obj in loaded.Values)
				{
					if (!(obj is GameObject))
					{
						obj.destroyed = true;
					}
				}
			}
			loaded.Clear();
			destroyed = true;
		}
	}

	public class AssetBundleManifest : Object
	{
		internal readonly Dictionary<string, string> hashes = new Dictionary<string, string>();
		internal readonly Dictionary<string, string[]> dependencies = new Dictionary<string, string[]>();

		internal AssetBundleManifest()
		{
		}

		public string[] GetAllAssetBundles()
		{
			return hashes.Keys.ToArray();
		}

		public Hash128 GetAssetBundleHash(string assetBundleName)
		{
			string hash;
			return new Hash128(hashes.TryGetValue(assetBundleName, out hash) ? hash : "");
		}
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		internal AssetBundle bundle;

		public AssetBundle assetBundle
		{
			get { return bundle; }
		}
	}

	public sealed class Caching
	{
		public static bool ready
		{
			get { return true; }
		}

		public static bool IsVersionCached(string url, Hash128 hash)
		{
			return StandIn.Bundles.CachedFile(url, hash) != null;
		}

		public static bool ClearCache()
		{
			string dir = StandIn.Bundles.CacheDir;
			if (Directory.Exists(dir))
			{
				Directory.Delete(dir, true);
			}
			return true;
		}
	}
}
