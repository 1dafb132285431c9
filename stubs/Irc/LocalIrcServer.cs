// Stands in for the chat's IRC server: a plain local one on 127.0.0.1 (a free port), for this machine only;
// clients reach it at the address in the IRC_SERVER environment variable. It takes NICK, USER, JOIN, PART,
// PRIVMSG (to a channel: relayed to the channel's other members; to a nick: to that user), PING and QUIT,
// and answers as an IRC server does (001 welcome, the JOIN echoed to the channel, 353/366 names).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Irc
{
	public sealed class LocalIrcServer : IDisposable
	{
		public const string AddressVariable = "IRC_SERVER";

		sealed class User
		{
			public TcpClient tcp;
			public StreamWriter writer;
			public string nick;
			public readonly HashSet<string> channels = new HashSet<string>();
			public void Send(string line)
			{
				try { lock (writer) { writer.Write(line + "\r\n"); writer.Flush(); } }
				catch (Exception) { }
			}
		}

		readonly TcpListener _listener;
		readonly object _lock = new object();
		readonly List<User> _users = new List<User>();
		bool _stopped;

		public string Address { get; private set; }

		LocalIrcServer()
		{
			_listener = new TcpListener(IPAddress.Loopback, 0);
			_listener.Start();
			Address = "127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port;
			new Thread(_Accept) { IsBackground = true, Name = "IrcServer" }.Start();
		}

		public static LocalIrcServer Start() { return new LocalIrcServer(); }

		public void Dispose()
		{
			_stopped = true;
			_listener.Stop();
			lock (_lock)
			{
				foreach (User user in _users) user.tcp.Close();
				_users.Clear();
			}
		}

		void _Accept()
		{
			while (!_stopped)
			{
				TcpClient tcp;
				try { tcp = _listener.AcceptTcpClient(); }
				catch (Exception) { return; }
				User user = new User { tcp = tcp, writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) };
				lock (_lock) _users.Add(user);
				new Thread(() => _Serve(user)) { IsBackground = true, Name = "IrcUser" }.Start();
			}
		}

		void _Serve(User user)
		{
			StreamReader reader = new StreamReader(user.tcp.GetStream(), Encoding.UTF8);
			string line;
			try
			{
				while ((line = reader.ReadLine()) != null)
				{
					lock (_lock)
					{
						if (!_Handle(user, line)) break;
					}
				}
			}
			catch (IOException) { }
			lock (_lock) _Quit(user, "Connection closed");
			user.tcp.Close();
		}

		string _Prefix(User user) { return ":" + user.nick + "!" + user.nick + "@localhost"; }

		void _ToChannel(string channel, string line, User except)
		{
			foreach (User other in _users)
			{
				if (other != except && other.channels.Contains(channel)) other.Send(line);
			}
		}

		// false: the user quit.
		bool _Handle(User user, string line)
		{
			string trailing = null;
			int colon = line.IndexOf(" :", StringComparison.Ordinal);
			if (colon >= 0) { trailing = line.Substring(colon + 2); line = line.Substring(0, colon); }
			string[] parts = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0) return true;
			string arg = parts.Length > 1 ? parts[1] : trailing;
			// Unknown commands are ignored here, while an IRC server answers them with 421
			// (unknown command).
			switch (parts[0].ToUpperInvariant())
			{
			case "NICK":
				// Any nick is accepted, even one already in use, unlike an IRC server, which
				// answers 433 (nickname in use).
				user.nick = arg;
				break;
			case "USER":
				// Only 001 is sent here; an IRC server also sends 002 to 004 after registration.
				user.Send(":localhost 001 " + user.nick + " :Welcome " + user.nick);
				break;
			case "PING":
				user.Send(":localhost PONG localhost :" + (trailing ?? arg));
				break;
			case "JOIN":
				foreach (string channel in arg.Split(','))
				{
					user.channels.Add(channel);
					_ToChannel(channel, _Prefix(user) + " JOIN " + channel, null);
					string names = string.Join(" ", _users.Where(u => u.channels.Contains(channel)).Select(u => u.nick));
					user.Send(":localhost 353 " + user.nick + " = " + channel + " :" + names);
					user.Send(":localhost 366 " + user.nick + " " + channel + " :End of /NAMES list.");
				}
				break;
			case "PART":
				if (user.channels.Remove(arg))
				{
					user.Send(_Prefix(user) + " PART " + arg);
					_ToChannel(arg, _Prefix(user) + " PART " + arg, null);
				}
				break;
			case "PRIVMSG":
				string message = _Prefix(user) + " PRIVMSG " + arg + " :" + trailing;
				// A message to a nick that nobody has is dropped silently, where an IRC server
				// answers 401 (no such nick).
				if (arg.StartsWith("#", StringComparison.Ordinal)) _ToChannel(arg, message, user);
				else foreach (User to in _users.Where(u => u.nick == arg)) to.Send(message);
				break;
			case "QUIT":
				_Quit(user, trailing ?? string.Empty);
				return false;
			}
			return true;
		}

		void _Quit(User user, string reason)
		{
			if (!_users.Remove(user)) return;
			foreach (string channel in user.channels) _ToChannel(channel, _Prefix(user) + " QUIT :" + reason, user);
		}
	}
}
