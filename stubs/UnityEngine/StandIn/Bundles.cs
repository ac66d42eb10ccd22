// Stand-in for Unity's asset-bundle reader and bundle cache: the JSON bundle format of the contract, object fields set from JSON by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
	/// <summary>
	/// Reads a bundle as JSON holding an assets array and builds each requested asset from its
	/// text, bytes, manifest or fields entry, setting fields by reflection and falling back to
	/// blank placeholders, whereas Unity reads binary bundles and loads the stored objects
	/// themselves.
	/// </summary>
	internal static class Bundles
	{
		internal static string CacheDir
		{
			get { return Path.Combine(Engine.Home, "bundles"); }
		}

		// Home/bundles/<bundle name>/<hash>: one file per bundle version.
		internal static string CachePath(string url, Hash128 hash)
		{
			string version = hash.ToString();
			if (string.IsNullOrEmpty(version))
			{
				return null;
			}
			string path = url;
			Uri uri;
			if (Uri.TryCreate(url, UriKind.Absolute, out uri))
			{
				path = uri.AbsolutePath;
			}
			string name = path.TrimEnd('/');
			name = name.Substring(name.LastIndexOf('/') + 1);
			foreach (char bad in Path.GetInvalidFileNameChars())
			{
				name = name.Replace(bad, '_');
				version = version.Replace(bad, '_');
			}
			return Path.Combine(CacheDir, name, version);
		}

		internal static string CachedFile(string url, Hash128 hash)
		{
			string path = CachePath(url, hash);
			return path != null && File.Exists(path) ? path : null;
		}

		internal static void Store(string url, Hash128 hash, byte[] data)
		{
			string path = CachePath(url, hash);
			if (path == null)
			{
				return;
			}
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, data);
		}

		// A bundle from its JSON bytes; null (with an error logged) when they are not a bundle.
		internal static AssetBundle Parse(byte[] data)
		{
			try
			{
				int start = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
				using (JsonDocument doc = JsonDocument.Parse(new ReadOnlyMemory<byte>(data, start, data.Length - start)))
				{
					AssetBundle bundle = new AssetBundle();
					JsonElement assets;
					if (doc.RootElement.TryGetProperty("assets", out assets))
					{
						foreach (JsonElement asset in assets.EnumerateArray())
						{
							bundle.assets.Add(asset.Clone());
						}
					}
					return bundle;
				}
			}
			catch (Exception e)
			{
				Debug.LogError("Failed to decompress data for the AssetBundle: " + e.Message);
				return null;
			}
		}

		internal static string NameOf(JsonElement asset)
		{
			JsonElement name;
			return asset.TryGetProperty("name", out name) ? name.GetString() ?? "" : "";
		}

		// Names match case-insensitively, also without a folder path or an extension.
		internal static bool Matches(string assetName, string requested)
		{
			if (string.Equals(assetName, requested, StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}
			return string.Equals(Path.GetFileNameWithoutExtension(assetName), Path.GetFileNameWithoutExtension(requested), StringComparison.OrdinalIgnoreCase);
		}

		internal static Object Make(JsonElement asset, Type type)
		{
			string name = NameOf(asset);
			JsonElement value;
			if (asset.TryGetProperty("text", out value) || asset.TryGetProperty("bytes", out value))
			{
				if (!type.IsAssignableFrom(typeof(TextAsset)))
				{
					return null;
				}
				TextAsset text = new TextAsset();
				JsonElement plain;
				text.data = asset.TryGetProperty("text", out plain) ? Encoding.UTF8.GetBytes(plain.GetString() ?? "") : Convert.FromBase64String(value.GetString() ?? "");
				text.name = Path.GetFileNameWithoutExtension(name);
				return text;
			}
			if (asset.TryGetProperty("manifest", out value))
			{
				if (!type.IsAssignableFrom(typeof(AssetBundleManifest)))
				{
					return null;
				}
				AssetBundleManifest manifest = new AssetBundleManifest();
				manifest.name = name;
				foreach (JsonProperty entry in value.EnumerateObject())
				{
					JsonElement hash;
					JsonElement deps;
					manifest.hashes[entry.Name] = entry.Value.TryGetProperty("hash", out hash) ? hash.ToString() : "";
					manifest.dependencies[entry.Name] = entry.Value.TryGetProperty("dependencies", out deps) ? deps.EnumerateArray().Select(d => d.GetString()).ToArray() : new string[0];
				}
				return manifest;
			}
			if (asset.TryGetProperty("fields", out value))
			{
				if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type) || (type.Assembly == typeof(Engine).Assembly && type.Namespace == "UnityEngine"))
				{
					return null;
				}
				Object obj = (Object)Activator.CreateInstance(type, true);
				obj.name = Path.GetFileNameWithoutExtension(name);
				SetFields(obj, value);
				return obj;
			}
			// An asset with no text, bytes, manifest or fields entry comes back as an empty
			// placeholder of the requested type (a template GameObject, a component on one, or a
			// blank asset), whereas Unity loads the stored object with its contents.
			string shortName = Path.GetFileNameWithoutExtension(name);
			if (type == typeof(GameObject))
			{
				return Placeholders.MakeTemplate(shortName, new Type[0]);
			}
			if (typeof(Component).IsAssignableFrom(type))
			{
				return type.IsAbstract ? null : Placeholders.MakeTemplate(shortName, new[] { type }).GetComponent(type);
			}
			return type == typeof(Object) ? null : Placeholders.BlankAsset(type, shortName);
		}

		// Sets the object's public/[SerializeField] fields from the JSON object, by name.
		internal static void SetFields(object target, JsonElement fields)
		{
			if (fields.ValueKind != JsonValueKind.Object)
			{
				return;
			}
			Dictionary<string, FieldInfo> byName = new Dictionary<string, FieldInfo>();
			foreach (FieldInfo f in Placeholders.SerializedFields(target.GetType()))
			{
				if (!byName.ContainsKey(f.Name))
				{
					byName[f.Name] = f;
				}
			}
			foreach (JsonProperty p in fields.EnumerateObject())
			{
				FieldInfo field;
				if (!byName.TryGetValue(p.Name, out field))
				{
					continue;
				}
				try
				{
					field.SetValue(target, Read(p.Value, field.FieldType));
				}
				catch (Exception e)
				{
					Debug.LogWarning("Bundle field " + target.GetType().Name + "." + p.Name + ": " + e.Message);
				}
			}
		}

		static object Read(JsonElement el, Type type)
		{
			if (el.ValueKind == JsonValueKind.Null || el.ValueKind == JsonValueKind.Undefined)
			{
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
			Type nullable = Nullable.GetUnderlyingType(type);
			if (nullable != null)
			{
				return Read(el, nullable);
			}
			if (type == typeof(string))
			{
				return el.ValueKind == JsonValueKind.String ? el.GetString() : el.GetRawText();
			}
			if (type == typeof(bool))
			{
				switch (el.ValueKind)
				{
					case JsonValueKind.True:
						return true;
					case JsonValueKind.False:
						return false;
					case JsonValueKind.Number:
						return el.GetDouble() != 0;
					default:
						string s = el.GetString();
						return s == "1" || string.Equals(s, "true", StringComparison.OrdinalIgnoreCase);
				}
			}
			if (type.IsEnum)
			{
				if (el.ValueKind == JsonValueKind.Number)
				{
					return Enum.ToObject(type, el.GetInt64());
				}
				string s = el.GetString();
				long n;
				return long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out n) ? Enum.ToObject(type, n) : Enum.Parse(type, s, true);
			}
			if (type.IsPrimitive || type == typeof(decimal))
			{
				string text = el.ValueKind == JsonValueKind.String ? el.GetString() : el.GetRawText();
				if (string.IsNullOrEmpty(text))
				{
					return Activator.CreateInstance(type);
				}
				if (type == typeof(float) || type == typeof(double) || type == typeof(decimal))
				{
					return Convert.ChangeType(double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
				}
				return Convert.ChangeType(decimal.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
			}
			if (type.IsArray)
			{
				Type element = type.GetElementType();
				List<object> items = el.ValueKind == JsonValueKind.Array ? el.EnumerateArray().Select(e => Read(e, element)).ToList() : new List<object>();
				Array array = Array.CreateInstance(element, items.Count);
				for (int i = 0; i < items.Count; i++)
				{
					array.SetValue(items[i], i);
				}
				return array;
			}
			if (Placeholders.IsList(type))
			{
				Type element = type.GetGenericArguments()[0];
				IList list = (IList)Activator.CreateInstance(type);
				if (el.ValueKind == JsonValueKind.Array)
				{
					foreach (JsonElement e in el.EnumerateArray())
					{
						list.Add(Read(e, element));
					}
				}
				return list;
			}
			if (typeof(Object).IsAssignableFrom(type))
			{
				// A reference to another asset by name: a blank asset of that name.
				return el.ValueKind == JsonValueKind.String ? Placeholders.BlankAsset(type, el.GetString()) : null;
			}
			if (el.ValueKind == JsonValueKind.Object)
			{
				object nested = type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(type, true)
					: System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
				SetFields(nested, el);
				return nested;
			}
			return type.IsValueType ? Activator.CreateInstance(type) : null;
		}
	}
}
