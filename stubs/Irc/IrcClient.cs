// Stands in for the IRC client library the chat uses: one connection to an IRC server (LocalIrcServer, at the
// address the IRC_SERVER setting names) as a nick in one channel. Lines come in on a network thread and are
// handed out on the game's thread in Service, as an IrcHandler object (kept across scenes) calls it every frame:
// connected (once the channel is joined), a channel message, a private message, the channel's nicks, a nick
// joining or leaving, disconnected.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

namespace Irc
{
	public class IrcClient
	{
		TcpClient _tcp;
		StreamWriter _writer;
		string _host, _nick, _channel;
		int _port, _connection;
		readonly ConcurrentQueue<string[]> _incoming = new ConcurrentQueue<string[]>();
		IrcHandler _handler;

		public event Action<string, int, string, string> onConnected;
		public event Action<string, bool> onMessage;
		public event Action<string, string> onPm;
		public event Action<string[]> onNames;
		public event Action<string> onJoin;
		public event Action<string> onLeave;
		public event Action onDisconnected;

		public bool isConnected
		{
			get { return _tcp != null && _tcp.Connected; }
		}

		// Connects and joins the channel; false when the server can't be reached.
		public bool Connect(string host, int port, string nick, string channel)
		{
			Disconnect();
			try
			{
				_tcp = new TcpClient();
				_tcp.Connect(host, port);
			}
			catch (Exception)
			{
				_tcp = null;
				return false;
			}
			_host = host; _port = port; _nick = nick; _channel = channel;
			_writer = new StreamWriter(_tcp.GetStream(), new UTF8Encoding(false));
			StreamReader reader = new StreamReader(_tcp.GetStream(), Encoding.UTF8);
			string connection = (++_connection).ToString();
			new Thread(() =>
			{
				string line;
				try { while ((line = reader.ReadLine()) != null) _incoming.Enqueue(new[] { line }); }
				catch (Exception) { }
				_incoming.Enqueue(new[] { null, connection });
			}) { IsBackground = true, Name = "IrcClient" }.Start();
			_Send("NICK " + nick);
			_Send("USER " + nick + " 0 * :" + nick);
			if (_handler == null)
			{
				GameObject go = new GameObject("IrcMono");
				UnityEngine.Object.DontDestroyOnLoad(go);
				_handler = go.AddComponent<IrcHandler>();
				_handler.client = this;
			}
			return true;
		}

		public void Disconnect()
		{
			if (_tcp == null) return;
			_Send("QUIT :bye");
			_connection++;
			_tcp.Close();
			_tcp = null;
		}

		// A message to the channel.
		public bool SendMessage(string text) { return _Send("PRIVMSG " + _channel + " :" + text); }

		bool _Send(string line)
		{
			if (!isConnected) return false;
			try { _writer.Write(line + "\r\n"); _writer.Flush(); }
			catch (Exception) { return false; }
			return true;
		}

		static string _Nick(string prefix)
		{
			int bang = prefix.IndexOf('!');
			return (bang > 0 ? prefix.Substring(0, bang) : prefix).TrimStart(':');
		}

		public void Service()
		{
			string[] item;
			while (_incoming.TryDequeue(out item))
			{
				if (item[0] == null)
				{
					if (item[1] == _connection.ToString() && onDisconnected != null) { _tcp = null; onDisconnected(); }
					continue;
				}
				string line = item[0];
				string trailing = string.Empty;
				int colon = line.IndexOf(" :", 1, StringComparison.Ordinal);
				if (colon >= 0) { trailing = line.Substring(colon + 2); line = line.Substring(0, colon); }
				string[] parts = line.Split(' ');
				if (parts.Length < 2) continue;
				switch (parts[1])
				{
				case "001": _Send("JOIN " + _channel); break;
				case "353": if (onNames != null) onNames(trailing.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)); break;
				case "366": if (onConnected != null) onConnected(_host, _port, _nick, _channel); break;
				case "JOIN": if (_Nick(parts[0]) != _nick && onJoin != null) onJoin(_Nick(parts[0])); break;
				case "PART":
				case "QUIT": if (onLeave != null) onLeave(_Nick(parts[0])); break;
				case "PRIVMSG":
					if (parts[2] == _channel) { if (onMessage != null) onMessage(trailing, false); }
					else if (onPm != null) onPm(_Nick(parts[0]), trailing);
					break;
				}
			}
		}
	}

	// The object (kept across scenes) whose Update lets its client hand out what came in.
	public class IrcHandler : MonoBehaviour
	{
		public IrcClient client;

		void Update()
		{
			if (client != null) client.Service();
		}
	}
}
