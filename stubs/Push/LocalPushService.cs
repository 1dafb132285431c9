// Stands in for the push-notification service (the one the Android plug-in registers with): a plain local TCP
// service on 127.0.0.1 (a free port), for this machine only; devices reach it at the address in the
// PUSH_SERVICE environment variable. A device connection sends "register" and gets "token <token>" (a new
// token for each registration); a sender (Send, or a connection sending "send <token> <payload>") has the
// payload delivered to that device as "push <payload>". A message to a token no device holds is dropped.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Push
{
	public sealed class LocalPushService : IDisposable
	{
		public const string AddressVariable = "PUSH_SERVICE";

		readonly TcpListener _listener;
		readonly object _lock = new object();
		readonly Dictionary<string, StreamWriter> _devices = new Dictionary<string, StreamWriter>();
		readonly List<TcpClient> _connections = new List<TcpClient>();
		bool _stopped;

		public string Address { get; private set; }

		LocalPushService()
		{
			_listener = new TcpListener(IPAddress.Loopback, 0);
			_listener.Start();
			Address = "127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port;
			new Thread(_Accept) { IsBackground = true, Name = "PushService" }.Start();
		}

		public static LocalPushService Start() { return new LocalPushService(); }

		public void Dispose()
		{
			_stopped = true;
			_listener.Stop();
			lock (_lock)
			{
				foreach (TcpClient tcp in _connections) tcp.Close();
				_connections.Clear();
				_devices.Clear();
			}
		}

		// Delivers the payload (one line) to the device holding this token; false when none does.
		public bool Send(string token, string payload)
		{
			StreamWriter device;
			lock (_lock)
			{
				if (token == null || !_devices.TryGetValue(token, out device)) return false;
			}
			return _Write(device, "push " + payload.Replace("\r", " ").Replace("\n", " "));
		}

		static bool _Write(StreamWriter writer, string line)
		{
			try { lock (writer) { writer.Write(line + "\n"); writer.Flush(); } }
			catch (Exception) { return false; }
			return true;
		}

		void _Accept()
		{
			while (!_stopped)
			{
				TcpClient tcp;
				try { tcp = _listener.AcceptTcpClient(); }
				catch (Exception) { return; }
				lock (_lock) _connections.Add(tcp);
				new Thread(() => _Serve(tcp)) { IsBackground = true, Name = "PushConnection" }.Start();
			}
		}

		void _Serve(TcpClient tcp)
		{
			StreamReader reader = new StreamReader(tcp.GetStream(), Encoding.UTF8);
			StreamWriter writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false));
			string token = null, line;
			try
			{
				while ((line = reader.ReadLine()) != null)
				{
					if (line == "register")
					{
						token = Guid.NewGuid().ToString("N");
						lock (_lock) _devices[token] = writer;
						_Write(writer, "token " + token);
					}
					else if (line.StartsWith("send ", StringComparison.Ordinal))
					{
						string[] parts = line.Split(new[] { ' ' }, 3);
						_Write(writer, Send(parts[1], parts.Length > 2 ? parts[2] : string.Empty) ? "sent" : "unknown token");
					}
				}
			}
			catch (IOException) { }
			lock (_lock)
			{
				if (token != null) _devices.Remove(token);
				_connections.Remove(tcp);
			}
			tcp.Close();
		}
	}
}
