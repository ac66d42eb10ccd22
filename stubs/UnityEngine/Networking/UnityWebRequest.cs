// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest, DownloadHandler, DownloadHandlerAssetBundle: asset-bundle downloads over real HTTP, cached by name and version.
using System;
using System.IO;

namespace UnityEngine.Networking
{
	public class UnityWebRequest : IDisposable
	{
		readonly string url;
		readonly bool useCache;
		readonly Hash128 hash;
		StandIn.HttpResult result;
		bool sent;

		UnityWebRequest(string url, bool useCache, Hash128 hash)
		{
			this.url = url;
			this.useCache = useCache;
			this.hash = hash;
			downloadHandler = new DownloadHandlerAssetBundle();
		}

		public static UnityWebRequest GetAssetBundle(string uri)
		{
			return new UnityWebRequest(uri, false, default(Hash128));
		}

		/// <summary>
		/// The crc argument is ignored here; Unity checks a non-zero crc against the downloaded
		/// bundle and fails on a mismatch.
		/// </summary>
		public static UnityWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc)
		{
			return new UnityWebRequest(uri, true, hash);
		}

		public DownloadHandler downloadHandler { get; set; }

		public bool isDone
		{
			get { return result != null; }
		}

		public float downloadProgress
		{
			get { return isDone ? 1f : (sent ? 0f : -1f); }
		}

		public string error
		{
			get { return result == null ? null : result.error; }
		}

		public AsyncOperation Send()
		{
			return SendWebRequest();
		}

		public AsyncOperation SendWebRequest()
		{
			AsyncOperation operation = new AsyncOperation { doneWhen = () => isDone };
			if (sent)
			{
				return operation;
			}
			sent = true;
			string cached = useCache ? StandIn.Bundles.CachedFile(url, hash) : null;
			if (cached != null)
			{
				StandIn.Http.Ready(new StandIn.HttpResult { body = File.ReadAllBytes(cached), status = 200 }, Done);
			}
			else
			{
				StandIn.Http.Send(url, "GET", null, null, r =>
				{
					if (r.error == null && useCache)
					{
						StandIn.Bundles.Store(url, hash, r.body);
					}
					Done(r);
				});
			}
			return operation;
		}

		void Done(StandIn.HttpResult r)
		{
			result = r;
			DownloadHandlerAssetBundle handler = downloadHandler as DownloadHandlerAssetBundle;
			if (handler != null && r.error == null)
			{
				handler.data = r.body;
			}
		}

		/// <summary>
		/// Does nothing here; Unity's Dispose frees the request's native resources.
		/// </summary>
		public void Dispose()
		{
		}
	}

	public class DownloadHandler : IDisposable
	{
		internal byte[] data;

		public void Dispose()
		{
		}
	}

	public sealed class DownloadHandlerAssetBundle : DownloadHandler
	{
		AssetBundle bundle;

		public AssetBundle assetBundle
		{
			get
			{
				if (bundle == null && data != null)
				{
					bundle = AssetBundle.LoadFromMemory(data);
				}
				return bundle;
			}
		}
	}
}
