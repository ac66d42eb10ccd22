using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// バトルのソケット接続。イベント名ごとの受信処理を持つ
/// </summary>
/// <remarks>
/// The socket transport (a socket.io client) is not part of this build: no socket server is reached,
/// so nothing is received and an emitted event goes nowhere.
/// </remarks>
public class SocketManager : SingletonMonoBehaviour<SocketManager>
{
	private Dictionary<string, Action<string>> handlers = new Dictionary<string, Action<string>>();
	private bool connected;

	// 接続後に処理を行う
	public void ConnectDone(Action onConnected)
	{
		connected = true;
		if (onConnected != null)
		{
			onConnected();
		}
	}

	public void SocketEmit(string eventName, Dictionary<string, string> data)
	{
		Debug.Log("socket emit " + eventName + " connected:" + connected);
	}

	public void SocketOn(string eventName, Action<string> handler)
	{
		Action<string> current;
		handlers.TryGetValue(eventName, out current);
		handlers[eventName] = current + handler;
	}

	public void SocketOff(string eventName, Action<string> handler)
	{
		Action<string> current;
		if (handlers.TryGetValue(eventName, out current))
		{
			handlers[eventName] = current - handler;
		}
	}

	// 切断
	public IEnumerator SocketFullEnd(Action onEnd)
	{
		handlers.Clear();
		connected = false;
		yield return null;
		if (onEnd != null)
		{
			onEnd();
		}
	}
}
