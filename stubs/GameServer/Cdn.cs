// Stand-in for the game's CDN: serves data/bundles/<bundle name>.json as the asset bundles of every resource
// version, with the manifest made from the files present (layout: /work/notes/cdn-layout.md).
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using LitJson;

namespace GameServer
{
	public class Cdn
	{
		readonly string bundleDir;

		public Cdn(string dataDir)
		{
			bundleDir = Path.Combine(dataDir, "bundles");
		}

		/// <summary>
		/// A path ending in "Android/&lt;resource&gt;/Android" is the manifest bundle, "Android/&lt;resource&gt;/&lt;name&gt;" the
		/// bundle of that name. null when there is no such file.
		/// </summary>
		public byte[] Get(string path)
		{
			string[] parts = path.Split('/');
			int folder;
			if (parts.Length < 3 || parts[parts.Length - 3] != "Android" || !int.TryParse(parts[parts.Length - 2], out folder))
			{
				return null;
			}
			string name = Uri.UnescapeDataString(parts[parts.Length - 1]);
			if (name == "Android")
			{
				return Manifest();
			}
			string file = Path.Combine(bundleDir, name + ".json");
			if (name.Length == 0 || name.IndexOfAny(new[] { '/', '\\' }) >= 0 || name.StartsWith(".") || !File.Exists(file))
			{
				return null;
			}
			byte[] bytes = File.ReadAllBytes(file);
			return IsCrypted(name) ? Wrap(name, bytes) : bytes;
		}

		/// <summary>The bundles AssetBundleManager decodes with Mcrypt: names holding "csv" or "text".</summary>
		static bool IsCrypted(string name)
		{
			return name.Contains("csv") || name.Contains("text");
		}

		/// <summary>One TextAsset named as the bundle, its bytes the inner bundle under MasterDataCryptKey.</summary>
		static byte[] Wrap(string name, byte[] inner)
		{
			Dictionary<string, object> asset = new Dictionary<string, object>();
			asset["name"] = name;
			asset["bytes"] = Convert.ToBase64String(new Mcrypt().encode(inner, Mcrypt.MasterDataCryptKey));
			return Bundle(asset);
		}

		/// <summary>The AssetBundleManifest: every data/bundles/*.json, hash = MD5 of the file, no dependencies.</summary>
		byte[] Manifest()
		{
			Dictionary<string, object> bundles = new Dictionary<string, object>();
			if (Directory.Exists(bundleDir))
			{
				string[] files = Directory.GetFiles(bundleDir, "*.json");
				Array.Sort(files, StringComparer.Ordinal);
				foreach (string file in files)
				{
					Dictionary<string, object> entry = new Dictionary<string, object>();
					entry["hash"] = Convert.ToHexString(MD5.HashData(File.ReadAllBytes(file))).ToLowerInvariant();
					entry["dependencies"] = new List<string>();
					bundles[Path.GetFileNameWithoutExtension(file)] = entry;
				}
			}
			Dictionary<string, object> asset = new Dictionary<string, object>();
			asset["name"] = "AssetBundleManifest";
			asset["manifest"] = bundles;
			return Bundle(asset);
		}

		static byte[] Bundle(Dictionary<string, object> asset)
		{
			Dictionary<string, object> bundle = new Dictionary<string, object>();
			bundle["assets"] = new List<object> { asset };
			return Encoding.UTF8.GetBytes(JsonMapper.ToJson(bundle));
		}
	}
}
