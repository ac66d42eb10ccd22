// Stand-in for Unity's UnityEngine.WWW: a real HTTP GET or POST (see StandIn.Http), finished over frames; bundles cached by name and version.
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;

namespace UnityEngine
{
	public sealed class WWW : CustomYieldInstruction, IDisposable
	{
		readonly StandIn.HttpRequest request;
		StandIn.HttpResult result;
		AssetBundle bundle;
		Texture2D texture;

		public WWW(string url)
		{
			this.url = url;
			request = StandIn.Http.Send(url, "GET", null, null, Done);
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			request = StandIn.Http.Send(url, postData == null ? "GET" : "POST", postData, headers, Done);
		}

		WWW(string url, StandIn.HttpRequest request)
		{
			this.url = url;
			this.request = request;
		}

		void Done(StandIn.HttpResult r)
		{
			result = r;
		}

		internal string url { get; private set; }

		public bool isDone
		{
			get { return result != null; }
		}

		public override bool keepWaiting
		{
			get { return !isDone; }
		}

		public float progress
		{
			// Jumps from 0 to 1 in this stub, while Unity's WWW reports the download's progress in
			// between.
			get { return isDone ? 1f : 0f; }
		}

		public string error
		{
			get { return result == null ? null : result.error; }
		}

		public byte[] bytes
		{
			get { return result == null ? new byte[0] : result.body; }
		}

		internal string text
		{
			get { return result == null ? "" : Encoding.UTF8.GetString(result.body); }
		}

		public Texture2D textureNonReadable
		{
			get
			{
				if (texture == null && result != null)
				{
					texture = new Texture2D(2, 2);
					texture.LoadImage(result.body);
				}
				return texture;
			}
		}

		public AssetBundle assetBundle
		{
			get
			{
				if (bundle == null && result != null && result.error == null)
				{
					bundle = AssetBundle.LoadFromMemory(result.body);
				}
				return bundle;
			}
		}

		public static WWW LoadFromCacheOrDownload(string url, Hash128 hash)
		{
			string cached = StandIn.Bundles.CachedFile(url, hash);
			if (cached != null)
			{
				return new WWW(url, StandIn.Http.Ready(new StandIn.HttpResult { body = System.IO.File.ReadAllBytes(cached), status = 200 }, null)).Bind();
			}
			WWW www = null;
			www = new WWW(url, StandIn.Http.Send(url, "GET", null, null, r =>
			{
				if (r.error == null)
				{
					StandIn.Bundles.Store(url, hash, r.body);
				}
				www.result = r;
			}));
			return www;
		}

		WWW Bind()
		{
			request.onDone = Done;
			return this;
		}

		public static string EscapeURL(string s)
		{
			return EscapeURL(s, Encoding.UTF8);
		}

		public static string EscapeURL(string s, Encoding e)
		{
			return s == null ? null : HttpUtility.UrlEncode(s, e);
		}

		/// <summary>
		/// Empty here, whereas Unity's Dispose stops a download that is still running.
		/// </summary>
		public void Dispose()
		{
		}
	}
}
