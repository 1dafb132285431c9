// Stands in for the Photon server (its lobby and rooms): a plain local TCP server on 127.0.0.1, a free port,
// for this machine only. Clients (PhotonClient) reach it at the address in the PHOTON_SERVER environment
// variable. It keeps the rooms: name, custom properties, max players, visible or not, the actors (number,
// user id, custom properties), the master client (the longest-present actor) and the cached events; it
// creates and joins rooms (by name, or a random visible one whose properties match), relays property
// changes and events, and tells where friends are.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Photon
{
	public sealed class LocalPhotonServer : IDisposable
	{
		public const string AddressVariable = "PHOTON_SERVER";

		sealed class Peer
		{
			public TcpClient tcp;
			public NetworkStream stream;
			public string userId = string.Empty;
			public Room room;
			public int actorNr;
			public Dictionary<string, object> props = new Dictionary<string, object>();
			public void Send(params object[] message)
			{
				try { PhotonWire.Write(stream, message); }
				catch (Exception) { }
			}
		}

		sealed class Room
		{
			public string name;
			public Dictionary<string, object> props = new Dictionary<string, object>();
			public int maxPlayers;
			public bool visible;
			public int nextActorNr = 1;
			public int masterActorNr;
			public readonly List<Peer> actors = new List<Peer>();
			public readonly List<object[]> cachedEvents = new List<object[]>();
		}

		readonly TcpListener _listener;
		readonly object _lock = new object();
		readonly Dictionary<string, Room> _rooms = new Dictionary<string, Room>();
		readonly List<Peer> _peers = new List<Peer>();
		bool _stopped;

		public string Address { get; private set; }

		LocalPhotonServer()
		{
			_listener = new TcpListener(IPAddress.Loopback, 0);
			_listener.Start();
			Address = "127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port;
			new Thread(_Accept) { IsBackground = true, Name = "PhotonServer" }.Start();
		}

		public static LocalPhotonServer Start() { return new LocalPhotonServer(); }

		public void Dispose()
		{
			_stopped = true;
			_listener.Stop();
			lock (_lock)
			{
				foreach (Peer peer in _peers) peer.tcp.Close();
				_peers.Clear();
				_rooms.Clear();
			}
		}

		void _Accept()
		{
			while (!_stopped)
			{
				TcpClient tcp;
				try { tcp = _listener.AcceptTcpClient(); }
				catch (Exception) { return; }
				Peer peer = new Peer { tcp = tcp, stream = tcp.GetStream() };
				lock (_lock) _peers.Add(peer);
				new Thread(() => _Serve(peer)) { IsBackground = true, Name = "PhotonPeer" }.Start();
			}
		}

		void _Serve(Peer peer)
		{
			object[] message;
			while ((message = PhotonWire.Read(peer.stream)) != null)
			{
				lock (_lock) _Handle(peer, message);
			}
			lock (_lock)
			{
				_Leave(peer);
				_peers.Remove(peer);
			}
			peer.tcp.Close();
		}

		void _Handle(Peer peer, object[] m)
		{
			switch ((string)m[0])
			{
			case "hello":
				peer.userId = (string)m[1];
				peer.Send("connected");
				break;
			case "create":
				string name = (string)m[1];
				// A null name fails here, unlike Photon, where the server names a room that is
				// created without one.
				if (name == null || _rooms.ContainsKey(name))
				{
					peer.Send("failed", "create", "A room named " + name + " exists already");
					return;
				}
				Room room = new Room { name = name, props = (Dictionary<string, object>)m[2], maxPlayers = (int)m[3], visible = (bool)m[4] };
				_rooms[name] = room;
				_Join(peer, room, (Dictionary<string, object>)m[5]);
				break;
			case "join":
				Room named;
				if (!_rooms.TryGetValue((string)m[1], out named) || _IsFull(named))
				{
					peer.Send("failed", "join", named == null ? "No room named " + m[1] : "The room is full");
					return;
				}
				_Join(peer, named, (Dictionary<string, object>)m[2]);
				break;
			case "random":
				Dictionary<string, object> expected = (Dictionary<string, object>)m[1];
				// Rooms have no open flag here, so only visibility and fullness limit a random
				// join, while Photon also skips closed rooms. This matches on all room properties,
				// while Photon filters only on those listed in the lobby.
				Room found = _rooms.Values.FirstOrDefault(r => r.visible && !_IsFull(r)
					&& expected.All(e => r.props.ContainsKey(e.Key) && Equals(r.props[e.Key], e.Value)));
				if (found == null)
				{
					peer.Send("failed", "random", "No room fits");
					return;
				}
				_Join(peer, found, (Dictionary<string, object>)m[2]);
				break;
			case "leave":
				_Leave(peer);
				peer.Send("left");
				break;
			case "roomprops":
				if (peer.room == null) return;
				foreach (KeyValuePair<string, object> p in (Dictionary<string, object>)m[1]) peer.room.props[p.Key] = p.Value;
				_Others(peer, "roomprops", m[1], peer.actorNr);
				break;
			case "actorprops":
				if (peer.room == null) return;
				foreach (KeyValuePair<string, object> p in (Dictionary<string, object>)m[1]) peer.props[p.Key] = p.Value;
				foreach (Peer other in peer.room.actors) other.Send("actorprops", peer.actorNr, m[1]);
				break;
			case "event":
				// code, content, target actors (null: every other actor), include the sender, cache for later joiners
				if (peer.room == null) return;
				object[] ev = new object[] { "event", m[1], m[2], peer.actorNr };
				int[] targets = (int[])m[3];
				// Cached events stay here until the room is removed; Photon by default drops a
				// leaving actor's cached events (CleanupCacheOnLeave).
				if ((bool)m[5]) peer.room.cachedEvents.Add(ev);
				foreach (Peer other in peer.room.actors.ToArray())
				{
					if (targets != null ? targets.Contains(other.actorNr) : (other != peer || (bool)m[4])) other.Send(ev);
				}
				break;
			case "friends":
				// For each user id: the room the user is in ("" when none) and that room's properties.
				List<object> friends = new List<object>();
				foreach (string userId in (string[])m[1])
				{
					Peer friend = _peers.FirstOrDefault(p => p.userId == userId && p.room != null);
					friends.Add(new object[] { userId, friend != null ? friend.room.name : string.Empty, friend != null ? friend.room.props : null });
				}
				peer.Send("friends", friends.ToArray());
				break;
			}
		}

		static bool _IsFull(Room room)
		{
			return room.maxPlayers > 0 && room.actors.Count >= room.maxPlayers;
		}

		static object[] _Actor(Peer peer)
		{
			return new object[] { peer.actorNr, peer.userId, peer.props };
		}

		void _Join(Peer peer, Room room, Dictionary<string, object> props)
		{
			_Leave(peer);
			peer.room = room;
			peer.actorNr = room.nextActorNr++;
			peer.props = props ?? new Dictionary<string, object>();
			room.actors.Add(peer);
			if (room.actors.Count == 1) room.masterActorNr = peer.actorNr;
			_Others(peer, "actorjoin", _Actor(peer));
			peer.Send("joined", room.name, room.props, room.actors.Select(a => (object)_Actor(a)).ToArray(), peer.actorNr, room.masterActorNr);
			foreach (object[] cached in room.cachedEvents) peer.Send(cached);
		}

		void _Leave(Peer peer)
		{
			Room room = peer.room;
			if (room == null) return;
			peer.room = null;
			room.actors.Remove(peer);
			if (room.actors.Count == 0)
			{
				_rooms.Remove(room.name);
				return;
			}
			if (room.masterActorNr == peer.actorNr) room.masterActorNr = room.actors[0].actorNr;
			foreach (Peer other in room.actors) other.Send("actorleave", peer.actorNr, room.masterActorNr);
		}

		static void _Others(Peer peer, params object[] message)
		{
			foreach (Peer other in peer.room.actors)
			{
				if (other != peer) other.Send(message);
			}
		}
	}
}
