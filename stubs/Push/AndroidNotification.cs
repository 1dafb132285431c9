// Stands in for the phone's push-notification plug-in (Android): Register registers the device with the push
// service (LocalPushService, at the address the PUSH_SERVICE setting names) and keeps the token it gives; GetId
// hands the token back (empty until one came). Each message the service pushes is handed to the game as the
// plug-in does, by a message to the scene object "AndroidNoticaitonListener" (method OnPushReceived, the
// payload as its argument), on the game's thread (a PushHandler object, kept across scenes, every frame).
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

public static class AndroidNotification
{
	private static string _token = string.Empty;
	private static TcpClient _tcp;
	private static readonly ConcurrentQueue<string> _pushed = new ConcurrentQueue<string>();
	private static Push.PushHandler _handler;

	public static void Register()
	{
		string address = Environment.GetEnvironmentVariable(Push.LocalPushService.AddressVariable);
		if (string.IsNullOrEmpty(address)) return;
		if (_tcp != null) _tcp.Close();
		StreamReader reader;
		try
		{
			int colon = address.LastIndexOf(':');
			_tcp = new TcpClient(address.Substring(0, colon), int.Parse(address.Substring(colon + 1)));
			StreamWriter writer = new StreamWriter(_tcp.GetStream(), new UTF8Encoding(false));
			writer.Write("register\n");
			writer.Flush();
			reader = new StreamReader(_tcp.GetStream(), Encoding.UTF8);
			string reply = reader.ReadLine();
			if (reply == null || !reply.StartsWith("token ", StringComparison.Ordinal)) return;
			_token = reply.Substring(6);
		}
		catch (Exception)
		{
			_tcp = null;
			return;
		}
		new Thread(() =>
		{
			string line;
			try { while ((line = reader.ReadLine()) != null) if (line.StartsWith("push ", StringComparison.Ordinal)) _pushed.Enqueue(line.Substring(5)); }
			catch (Exception) { }
		}) { IsBackground = true, Name = "PushDevice" }.Start();
		if (_handler == null)
		{
			GameObject go = new GameObject("PushMono");
			UnityEngine.Object.DontDestroyOnLoad(go);
			_handler = go.AddComponent<Push.PushHandler>();
		}
	}

	public static string GetId()
	{
		return _token;
	}

	internal static void Deliver()
	{
		string payload;
		while (_pushed.TryDequeue(out payload))
		{
			GameObject listener = GameObject.Find("AndroidNoticaitonListener");
			if (listener != null) listener.SendMessage("OnPushReceived", payload, SendMessageOptions.DontRequireReceiver);
		}
	}
}

namespace Push
{
	public class PushHandler : MonoBehaviour
	{
		void Update()
		{
			AndroidNotification.Deliver();
		}
	}
}
