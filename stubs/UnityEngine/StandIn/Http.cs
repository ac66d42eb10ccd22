// Stand-in for the player's network layer under WWW and UnityWebRequest: real HTTP through HttpClient to GAME_SERVER, file:// reads, finished at the start of a frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace StandIn
{
	/// <summary>
	/// Runs each request on a background task, but the caller sees the result only when the frame
	/// loop calls Complete, so callbacks run on the frame thread at the start of a frame rather
	/// than when the response arrives.
	/// </summary>
	internal sealed class HttpResult
	{
		public byte[] body = new byte[0];
		public string error;
		public long status;
	}

	internal sealed class HttpRequest
	{
		internal Task<HttpResult> task;
		internal HttpResult result;
		internal Action<HttpResult> onDone;

		internal bool isDone
		{
			get { return result != null; }
		}
	}

	internal static class Http
	{
		/// <summary>
		/// Requests fail after 10 s, whereas UnityWebRequest has no timeout unless its timeout
		/// property is set.
		/// </summary>
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		static readonly List<HttpRequest> pending = new List<HttpRequest>();

		internal static string Server
		{
			get
			{
				string env = Environment.GetEnvironmentVariable("GAME_SERVER");
				return (string.IsNullOrEmpty(env) ? "http://127.0.0.1:8080" : env).TrimEnd('/');
			}
		}

		// Every http(s) url goes to GAME_SERVER, keeping its path and query.
		internal static string Rewrite(string url)
		{
			Uri uri;
			if (Uri.TryCreate(url, UriKind.Absolute, out uri) && (uri.Scheme == "http" || uri.Scheme == "https"))
			{
				return Server + uri.PathAndQuery;
			}
			return url;
		}

		internal static void Clear()
		{
			pending.Clear();
		}

		// Starts a request; it is finished by the frame loop (Complete).
		internal static HttpRequest Send(string url, string method, byte[] body, Dictionary<string, string> headers, Action<HttpResult> onDone)
		{
			HttpRequest request = new HttpRequest { onDone = onDone };
			request.task = Run(url, method, body, headers);
			pending.Add(request);
			return request;
		}

		// A request answered from a local copy (the bundle cache): it finishes with the next frame too.
		internal static HttpRequest Ready(HttpResult result, Action<HttpResult> onDone)
		{
			HttpRequest request = new HttpRequest { onDone = onDone, task = Task.FromResult(result) };
			pending.Add(request);
			return request;
		}

		static async Task<HttpResult> Run(string url, string method, byte[] body, Dictionary<string, string> headers)
		{
			HttpResult result = new HttpResult();
			try
			{
				if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					string path = Uri.UnescapeDataString(url.Substring("file://".Length));
					if (!File.Exists(path))
					{
						result.error = "Couldn't open file " + path;
						return result;
					}
					result.body = File.ReadAllBytes(path);
					result.status = 200;
					return result;
				}
				string target = Rewrite(url);
				using (HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method), target))
				{
					if (body != null)
					{
						message.Content = new ByteArrayContent(body);
					}
					if (headers != null)
					{
						foreach (KeyValuePair<string, string> h in headers)
						{
							if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value) && message.Content != null)
							{
								message.Content.Headers.Remove(h.Key);
								message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
							}
						}
					}
					using (HttpResponseMessage response = await client.SendAsync(message).ConfigureAwait(false))
					{
						result.status = (long)response.StatusCode;
						result.body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
						if (!response.IsSuccessStatusCode)
						{
							result.error = (int)response.StatusCode + " " + response.ReasonPhrase;
						}
					}
				}
			}
			catch (TaskCanceledException)
			{
				result.error = "Request timeout";
			}
			catch (Exception e)
			{
				result.error = "Cannot connect to destination host (" + e.GetBaseException().Message + ")";
			}
			return result;
		}

		// Called before each frame: requests in flight are awaited (up to 10 s each) or, when not awaiting, taken if finished.
		internal static void Complete(bool await)
		{
			foreach (HttpRequest request in pending.ToList())
			{
				if (await && !request.task.IsCompleted)
				{
					try
					{
						request.task.Wait(TimeSpan.FromSeconds(10));
					}
					catch (Exception)
					{
					}
				}
				if (!request.task.IsCompleted)
				{
					if (!await)
					{
						continue;
					}
					request.result = new HttpResult { error = "Request timeout" };
				}
				else
				{
					request.result = request.task.IsFaulted ? new HttpResult { error = request.task.Exception.GetBaseException().Message } : request.task.Result;
				}
				pending.Remove(request);
				if (request.onDone != null)
				{
					try
					{
						request.onDone(request.result);
					}
					catch (Exception e)
					{
						Engine.LogException(e);
					}
				}
			}
		}
	}
}
