// Stands in for the Photon client library (its load-balancing client): one connection to the Photon server
// (LocalPhotonServer, at the address the PHOTON_SERVER setting names), the operations a client sends
// (create, join, join random, leave, room and actor properties, events, find friends) and the server's
// answers and events, which come in on a network thread and are handed out on the game's thread in
// Service, as a PhotonHandler object (kept across scenes) calls it every frame.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

namespace Photon
{
	public class PhotonActor
	{
		public int actorNr;
		public string userId;
		public Dictionary<string, object> props;
	}

	public class PhotonRoom
	{
		public string name;
		public Dictionary<string, object> props;
		public List<PhotonActor> actors = new List<PhotonActor>();
		public int localActorNr;
		public int masterActorNr;
	}

	public class PhotonClient
	{
		TcpClient _tcp;
		NetworkStream _stream;
		readonly ConcurrentQueue<object[]> _incoming = new ConcurrentQueue<object[]>();
		PhotonHandler _handler;
		int _connection;

		public event Action onConnected;
		public event Action onDisconnected;
		public event Action<PhotonRoom> onJoinedRoom;
		// The operation that failed ("create", "join", "random") and why.
		public event Action<string, string> onOperationFailed;
		public event Action<PhotonActor> onActorJoined;
		// The actor who left, and the master client after.
		public event Action<int, int> onActorLeft;
		// The changed properties, and the actor who changed them.
		public event Action<Dictionary<string, object>, int> onRoomPropertiesChanged;
		public event Action<int, Dictionary<string, object>> onActorPropertiesChanged;
		// Event code, content, sender.
		public event Action<byte, object, int> onEvent;
		// Each friend: user id, room name ("" when in none), that room's properties.
		public event Action<object[]> onFriendList;

		public bool isConnected
		{
			get { return _tcp != null && _tcp.Connected; }
		}

		// Connects to the server at "host:port" as this user; false when it can't be reached.
		public bool Connect(string address, string userId)
		{
			Disconnect();
			if (string.IsNullOrEmpty(address)) return false;
			int colon = address.LastIndexOf(':');
			try
			{
				_tcp = new TcpClient();
				_tcp.Connect(address.Substring(0, colon), int.Parse(address.Substring(colon + 1)));
				_stream = _tcp.GetStream();
			}
			catch (Exception)
			{
				_tcp = null;
				return false;
			}
			NetworkStream stream = _stream;
			int connection = ++_connection;
			new Thread(() =>
			{
				object[] message;
				while ((message = PhotonWire.Read(stream)) != null) _incoming.Enqueue(message);
				_incoming.Enqueue(new object[] { "disconnected", connection });
			}) { IsBackground = true, Name = "PhotonClient" }.Start();
			_Send("hello", userId);
			if (_handler == null)
			{
				GameObject go = new GameObject("PhotonMono");
				UnityEngine.Object.DontDestroyOnLoad(go);
				_handler = go.AddComponent<PhotonHandler>();
				_handler.client = this;
			}
			return true;
		}

		public void Disconnect()
		{
			if (_tcp == null) return;
			_connection++;
			_tcp.Close();
			_tcp = null;
			_stream = null;
		}

		public bool OpCreateRoom(string name, Dictionary<string, object> props, int maxPlayers, bool isVisible, Dictionary<string, object> actorProps)
		{
			return _Send("create", name, props, maxPlayers, isVisible, actorProps);
		}

		public bool OpJoinRoom(string name, Dictionary<string, object> actorProps) { return _Send("join", name, actorProps); }

		public bool OpJoinRandomRoom(Dictionary<string, object> expected, Dictionary<string, object> actorProps) { return _Send("random", expected, actorProps); }

		public bool OpLeaveRoom() { return _Send("leave"); }

		public bool OpSetRoomProperties(Dictionary<string, object> props) { return _Send("roomprops", props); }

		public bool OpSetActorProperties(Dictionary<string, object> props) { return _Send("actorprops", props); }

		// targetActors null: every other actor (and this one too with includeSelf); cached: later joiners get it too.
		public bool OpRaiseEvent(byte code, object content, int[] targetActors, bool includeSelf, bool cached)
		{
			return _Send("event", code, content, targetActors, includeSelf, cached);
		}

		public bool OpFindFriends(string[] userIds) { return _Send("friends", userIds); }

		bool _Send(params object[] message)
		{
			if (!isConnected) return false;
			try { PhotonWire.Write(_stream, message); }
			catch (Exception) { return false; }
			return true;
		}

		static Dictionary<string, object> _Props(object o)
		{
			return (Dictionary<string, object>)o ?? new Dictionary<string, object>();
		}

		static PhotonActor _Actor(object o)
		{
			object[] a = (object[])o;
			return new PhotonActor { actorNr = (int)a[0], userId = (string)a[1], props = _Props(a[2]) };
		}

		// Hands out what the server sent since the last call.
		public void Service()
		{
			object[] m;
			while (_incoming.TryDequeue(out m))
			{
				switch ((string)m[0])
				{
				case "connected": if (onConnected != null) onConnected(); break;
				case "disconnected": if ((int)m[1] == _connection && onDisconnected != null) { _tcp = null; onDisconnected(); } break;
				case "joined":
					PhotonRoom room = new PhotonRoom { name = (string)m[1], props = _Props(m[2]), localActorNr = (int)m[4], masterActorNr = (int)m[5] };
					foreach (object a in (object[])m[3]) room.actors.Add(_Actor(a));
					if (onJoinedRoom != null) onJoinedRoom(room);
					break;
				case "failed": if (onOperationFailed != null) onOperationFailed((string)m[1], (string)m[2]); break;
				case "actorjoin": if (onActorJoined != null) onActorJoined(_Actor(m[1])); break;
				case "actorleave": if (onActorLeft != null) onActorLeft((int)m[1], (int)m[2]); break;
				case "roomprops": if (onRoomPropertiesChanged != null) onRoomPropertiesChanged(_Props(m[1]), (int)m[2]); break;
				case "actorprops": if (onActorPropertiesChanged != null) onActorPropertiesChanged((int)m[1], _Props(m[2])); break;
				case "event": if (onEvent != null) onEvent((byte)m[1], m[2], (int)m[3]); break;
				case "friends": if (onFriendList != null) onFriendList((object[])m[1]); break;
				}
			}
		}
	}

	// Stands in for PUN's PhotonHandler: the object (kept across scenes) whose Update lets its client hand out
	// what came in.
	public class PhotonHandler : MonoBehaviour
	{
		public PhotonClient client;

		void Update()
		{
			if (client != null) client.Service();
		}
	}
}
