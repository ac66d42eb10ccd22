using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Download cache for banners and other remote pictures: the bytes of each address are kept in a
/// file under Application.temporaryCachePath, and a later load of the same address reads that
/// file instead of the network.
/// </summary>
public static class CachedWWWLoader
{
	private static Runner runner;

	/// <summary>
	/// Runs on a hidden object, so it works both with and without yield return. onLoaded gets the
	/// finished WWW (check its error); onProgress, when given, gets the progress each frame.
	/// </summary>
	public static Coroutine Load(string url, Action<WWW> onLoaded, Action<float> onProgress = null)
	{
		if (runner == null)
		{
			GameObject obj = new GameObject("CachedWWWLoader");
			UnityEngine.Object.DontDestroyOnLoad(obj);
			runner = obj.AddComponent<Runner>();
		}
		return runner.StartCoroutine(LoadCoroutine(url, onLoaded, onProgress));
	}

	private static IEnumerator LoadCoroutine(string url, Action<WWW> onLoaded, Action<float> onProgress)
	{
		string path = CachePath(url);
		bool cached = path != null && File.Exists(path);
		using (WWW www = new WWW(cached ? "file://" + path : url))
		{
			while (!www.isDone)
			{
				if (onProgress != null)
				{
					onProgress(www.progress);
				}
				yield return null;
			}
			if (!cached && path != null && string.IsNullOrEmpty(www.error))
			{
				File.WriteAllBytes(path, www.bytes);
			}
			if (onProgress != null)
			{
				onProgress(1f);
			}
			if (onLoaded != null)
			{
				onLoaded(www);
			}
		}
	}

	/// <summary>
	/// The cache file of an address (named by its hash), null for an empty address.
	/// </summary>
	private static string CachePath(string url)
	{
		if (string.IsNullOrEmpty(url))
		{
			return null;
		}
		string dir = Path.Combine(Application.temporaryCachePath, "www");
		Directory.CreateDirectory(dir);
		using (SHA1 sha = SHA1.Create())
		{
			byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(url));
			return Path.Combine(dir, BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant());
		}
	}

	private class Runner : MonoBehaviour
	{
	}
}
