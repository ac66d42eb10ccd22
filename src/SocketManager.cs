/*
 * Keeps one socket.io connection and a table of handlers per event name. ConnectDone opens the
 * connection, and SocketOn and SocketOff register handlers. The client's callbacks queue every
 * event and the connected notice, and Update runs them, so handlers and onConnected run on the
 * main thread. SocketEmit needs ConnectDone to have run first, because socket is null before that
 * and again after SocketFullEnd.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using SocketIOClient;
using UnityEngine;

/// <summary>
/// バトルのソケット接続。イベント名ごとの受信処理を持つ
/// </summary>
/// <remarks>
/// A socket.io client on the API's address (Config.API_URL), known by the player's guid. Its events
/// arrive off the main thread and are handed to their handlers in Update.
/// </remarks>
public class SocketManager : SingletonMonoBehaviour<SocketManager>
{
	private Dictionary<string, Action<string>> handlers = new Dictionary<string, Action<string>>();
	private ConcurrentQueue<Action> received = new ConcurrentQueue<Action>();
	private SocketIO socket;

	// 接続後に処理を行う
	public void ConnectDone(Action onConnected)
	{
		// A socket that is already connected is reused, and onConnected runs at once on the
		// caller's thread instead of from Update.
		if (socket != null && socket.Connected)
		{
			if (onConnected != null)
			{
				onConnected();
			}
			return;
		}
		SocketIOOptions options = new SocketIOOptions();
		options.Transport = SocketIOClient.Common.TransportProtocol.WebSocket;
		options.Query = new NameValueCollection() { { "guid", SingletonMonoBehaviour<UserData>.Instance.UserID } };
		socket = new SocketIO(new Uri(Config.API_URL), options);
		// Only the first argument of each event is read, as a string. The handler lookup waits
		// until Update, so a handler added before that Update still receives the event.
		socket.OnAny((eventName, context) => {
			string data = context.GetValue<string>(0);
			received.Enqueue(() => Receive(eventName, data));
			return System.Threading.Tasks.Task.CompletedTask;
		});
		socket.OnConnected += (sender, e) => {
			Debug.Log("[SocketIO] connected");
			// A null onConnected becomes an empty action, so Update never invokes null.
			received.Enqueue(onConnected ?? (() => {}));
		};
		// A failed connect is only logged, and onConnected never runs.
		socket.ConnectAsync().ContinueWith(task => {
			if (task.IsFaulted)
			{
				Debug.LogError("[SocketIO] connect failed: " + task.Exception.GetBaseException().Message);
			}
		});
	}

	public void SocketEmit(string eventName, Dictionary<string, string> data)
	{
		Debug.Log("[SocketIO] emit " + eventName);
		socket.EmitAsync(eventName, new object[] { data });
	}

	public void SocketOn(string eventName, Action<string> handler)
	{
		Action<string> current;
		handlers.TryGetValue(eventName, out current);
		// Adding to a missing or null entry gives just the handler. Several handlers run in the
		// order they were added, and the same handler added twice runs twice.
		handlers[eventName] = current + handler;
	}

	public void SocketOff(string eventName, Action<string> handler)
	{
		Action<string> current;
		if (handlers.TryGetValue(eventName, out current))
		{
			// Removing the last handler leaves a null entry, which Receive skips.
			handlers[eventName] = current - handler;
		}
	}

	private void Receive(string eventName, string data)
	{
		Action<string> handler;
		if (handlers.TryGetValue(eventName, out handler) && handler != null)
		{
			handler(data);
		}
	}

	private void Update()
	{
		Action action;
		// Runs everything queued so far, including actions the client thread adds while this loop
		// runs.
		while (received.TryDequeue(out action))
		{
			action();
		}
	}

	// 切断
	public IEnumerator SocketFullEnd(Action onEnd)
	{
		// Handlers are cleared first, so events still in the queue find nothing to run.
		handlers.Clear();
		if (socket != null)
		{
			// The field is cleared at once, so a later ConnectDone builds a new socket. Dispose
			// waits until DisconnectAsync has finished.
			SocketIO closing = socket;
			socket = null;
			closing.DisconnectAsync().ContinueWith(task => closing.Dispose());
		}
		// onEnd runs on the next frame, without waiting for the disconnect to finish.
		yield return null;
		if (onEnd != null)
		{
			onEnd();
		}
	}

	private void OnDestroy()
	{
		if (socket != null)
		{
			socket.Dispose();
		}
	}
}
