// Stands in for the game's server: a plain local HTTP server on 127.0.0.1, for this machine only.
// The client reaches it only through the GAME_SERVER_URL environment variable (Core.Config builds
// its base URLs from it). It answers each request in the form the client parses:
//   GET  /config/...        the settings reply (GameJSON.Config form: no envelope), api_url = <base>/api/
//   *    /api/user/login    {"respond":1,"user":{"uid":..,"session":..,...},"cards":[...],"data":{..}} - a new user per unknown
//                           deviceKey, starting with one card (the first monster of the "monsters" lines) as helper
//   *    /api/user/register the same reply for a new user of that deviceKey, named as asked, whose card is the first
//                           monster of the partner's attribute ("attribute", the monster line's 6th field)
//   *    /tosapi/<name>     data downloads: {"respond":1,"data":{"<name>":[...lines...]}} from the data set (empty when unset)
// The data set: one file per table in data/ beside this file (data/<name>.txt, one line per record, in the line form
// the client's setter for that table parses), loaded as the server starts; SetData replaces a table's lines. The
// table "guildLevels" has one JSON object a line (GameJSON.GuildLevel). The table "waves" is no download: lines
// "floorId|monsterId[:characteristic],...|level", one per wave of the floor, in order.
//   *    /api/<other>       {"respond":1,"user":{...}} for the calling uid/session; respond 0 for an unknown session
//   GET  /patch/...         the patch list and bundles (LocalGameServer.Patch.cs)
// Every reply carries the header HASH = MD5 of its body, as the client's respond check expects.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
	public sealed partial class LocalGameServer : IDisposable
	{
		public const string UrlVariable = "GAME_SERVER_URL";

		readonly HttpListener _listener = new HttpListener();
		readonly Thread _thread;
		readonly object _lock = new object();
		readonly Dictionary<string, string[]> _data = new Dictionary<string, string[]>();
		readonly Dictionary<string, int> _deviceUsers = new Dictionary<string, int>();
		readonly Dictionary<int, Dictionary<string, object>> _users = new Dictionary<int, Dictionary<string, object>>();
		readonly Dictionary<int, List<string>> _cards = new Dictionary<int, List<string>>();
		readonly List<string> _requests = new List<string>();
		int _nextUid = 1;
		readonly string _usersFile;

		public string BaseURL { get; private set; }

		LocalGameServer(int port, string usersFile)
		{
			_usersFile = usersFile;
			foreach (string file in Directory.GetFiles(DataFolder(), "*.txt"))
			{
				_data[Path.GetFileNameWithoutExtension(file)] = File.ReadAllLines(file);
			}
			if (usersFile != null && File.Exists(usersFile)) Load(File.ReadAllText(usersFile));
			BaseURL = "http://127.0.0.1:" + port;
			_listener.Prefixes.Add(BaseURL + "/");
			_listener.Start();
			_thread = new Thread(Serve) { IsBackground = true, Name = "LocalGameServer" };
			_thread.Start();
		}

		/// <summary>Starts on a free local port; usersFile (when given) keeps the users from one start to the next.</summary>
		public static LocalGameServer Start(string usersFile = null)
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return new LocalGameServer(port, usersFile);
		}

		static string DataFolder([CallerFilePath] string source = "")
		{
			return Path.Combine(Path.GetDirectoryName(source), "data");
		}

		/// <summary>The lines served for the data download "tosapi/&lt;name&gt;".</summary>
		public void SetData(string name, params string[] lines)
		{
			lock (_lock) _data[name] = lines;
		}

		/// <summary>Paths requested so far ("api/user/login", "tosapi/monsters", ...), in order.</summary>
		public List<string> Requests
		{
			get { lock (_lock) return new List<string>(_requests); }
		}

		void Serve()
		{
			while (_listener.IsListening)
			{
				HttpListenerContext context;
				try { context = _listener.GetContext(); }
				catch (Exception) { return; }
				try { Answer(context); }
				catch (Exception e)
				{
					try { Write(context.Response, 500, e.Message); } catch (Exception) { }
				}
			}
		}

		void Answer(HttpListenerContext context)
		{
			string path = context.Request.Url.AbsolutePath.Trim('/');
			Dictionary<string, string> param = new Dictionary<string, string>();
			foreach (string key in context.Request.QueryString.AllKeys)
			{
				if (key != null) param[key] = context.Request.QueryString[key];
			}
			if (context.Request.HasEntityBody)
			{
				string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
				ReadPost(body, param);
			}

			object reply;
			lock (_lock)
			{
				_requests.Add(path);
				reply = Reply(path, param);
				UserGuilds();   // each user's guild as it is now (LocalGameServer.GuildInfo.cs)
				Save();   // every change to a user is kept
			}
			if (reply == null)
			{
				Write(context.Response, 404, string.Empty);
				return;
			}
			Write(context.Response, 200, reply as byte[] ?? Encoding.UTF8.GetBytes(JsonSerializer.Serialize(reply)));
		}

		object Reply(string path, Dictionary<string, string> param)
		{
			if (path.StartsWith("config/") || path == "config")
			{
				return new Dictionary<string, object>() {
					{ "api_url", BaseURL + "/api/" },
					{ "patch_url_android", BaseURL + "/patch/" },
				};
			}
			if (path.StartsWith("tosapi/"))
			{
				string name = path.Substring("tosapi/".Length);
				string[] lines;
				if (!_data.TryGetValue(name, out lines)) lines = new string[0];
				return new Dictionary<string, object>() {
					{ "respond", 1 },
					{ "data", new Dictionary<string, object>() { { name, Array.ConvertAll(lines, line => line.StartsWith("{") ? (object)JsonDocument.Parse(line).RootElement : line) } } },
				};
			}
			if (path.StartsWith("patch/")) return PatchReply(path);
			if (!path.StartsWith("api/")) return null;

			Dictionary<string, object> user;
			if (path == "api/user/login" || path == "api/user/register")
			{
				string device;
				if (!param.TryGetValue("deviceKey", out device)) device = string.Empty;
				int uid;
				if (path == "api/user/register" || device.Length == 0 || !_deviceUsers.TryGetValue(device, out uid))
				{
					string name, attribute;
					param.TryGetValue("name", out name);
					param.TryGetValue("attribute", out attribute);
					uid = NewUser(device, name ?? string.Empty, attribute);
				}
				user = _users[uid];
				user["session"] = Guid.NewGuid().ToString("N");
				KeepMarks(param, user);
				GiveStartingFields(user);
				RechargeStamina(user);
				return new Dictionary<string, object>() {
					{ "respond", 1 },
					{ "user", user },
					{ "cards", _cards[uid] },
					{ "crafts", Crafts(uid) },
					{ "essences", Essences(uid) },
					{ "data", new Dictionary<string, object>() { { "budoBattle", BudoLogin() }, { "collectedWallpaper", Wallpapers() },
						{ "partyMode", PartyLogin(uid) }, { "appearedMonsterIds", Seen(uid) } } },
				};
			}
			else
			{
				string uidText, session;
				int uid;
				if (!param.TryGetValue("uid", out uidText) || !int.TryParse(uidText, out uid)
					|| !_users.TryGetValue(uid, out user)
					|| !param.TryGetValue("session", out session) || !Equals(user["session"], session))
				{
					return new Dictionary<string, object>() { { "respond", 0 } };
				}
				KeepMarks(param, user);
				RechargeStamina(user);   // the points recovered since the last call (LocalGameServer.Stamina.cs)
				// the calls of one topic each answer in their own piece (LocalGameServer.<Topic>.cs)
				object topic = null;
				if (topic == null) topic = SeenReply(path, param, uid);   // answers none: keeps the floor's enemies as seen
				if (topic == null) topic = DiamondReply(path, param, uid, user);
				if (topic == null) topic = FloorReply(path, param, user);
				if (topic == null) topic = TeamReply(path, param, user);
				if (topic == null) topic = CompleteReply(path, param, user);
				if (topic == null) topic = MultiplayReply(path, param, user);
				if (topic == null) topic = SocialReply(path, user);
				if (topic == null) topic = ArenaReply(path, param, uid, user);
				if (topic == null) topic = GuildJoinReply(path, param, user);
				if (topic == null) topic = MerchantReply(path, param, uid, user);
				if (topic == null) topic = SellReply(path, param, uid, user);
				if (topic == null) topic = BudoReply(path, param, uid, user);
				if (topic == null) topic = RecordsReply(path, param, user);
				if (topic == null) topic = GuildWarfareReply(path, param, user);
				if (topic == null) topic = FriendRequestReply(path, param, user);
				if (topic == null) topic = HelperReply(path, param, user);
				if (topic == null) topic = SlotMachineReply(path, user);
				if (topic == null) topic = PartyReply(path, param, user);
				if (topic == null) topic = GuildShowRoomReply(path, user);
				if (topic == null) topic = MailReply(path, param, user);
				if (topic == null) topic = AccountReply(path, param, user);
				if (topic == null) topic = RewardReply(path, param, user);
				if (topic == null) topic = GuildInfoReply(path, param, uid, user);
				if (topic == null) topic = FurnaceReply(path, param, uid, user);
				if (topic != null) return topic;
			}
			return new Dictionary<string, object>() {
				{ "respond", 1 },
				{ "user", user },
			};
		}

		/// <summary>
		/// A new user of the device, level 1, starting with one card as helper: the first monster of the
		/// attribute asked for, or (none asked) the first monster.
		/// </summary>
		int NewUser(string device, string name, string attribute)
		{
			int uid = _nextUid++;
			if (device.Length > 0) _deviceUsers[device] = uid;
			_users[uid] = new Dictionary<string, object>() {
				{ "uid", uid },
				{ "session", string.Empty },
				{ "name", name },
				{ "level", 1 },
				{ "inventoryCapacity", 20 },   // the box sizes a new user starts with (chosen: no table gives them)
				{ "runesInventoryCapacity", 20 },
				{ "currentStamina", LevelStamina(1) },   // full: the stamina the patch's level table gives level 1
				{ "currentMultiplayStamina", 5 },   // full: the client's maxMultiplayStamina (no table gives it)
			};
			// the starting card, in the card line form "cardId|monsterId|exp|level|skillLevel|created"
			_cards[uid] = new List<string>();
			string[] monsters;
			if (!_data.TryGetValue("monsters", out monsters)) monsters = new string[0];
			foreach (string line in monsters)
			{
				string[] fields = line.Split('|');
				if (attribute != null && (fields.Length < 6 || fields[5] != attribute)) continue;
				_cards[uid].Add("1|" + fields[0] + "|0|1|1|" + DateTimeOffset.UtcNow.ToUnixTimeSeconds());
				_users[uid]["helperCardId"] = 1;
				break;
			}
			GiveUserCards(uid);
			NewTeams(uid);
			NewGuildMember(uid);
			return uid;
		}

		/// <summary>The users, their devices and cards, as the users file keeps them.</summary>
		class Users
		{
			public int NextUid { get; set; }
			public Dictionary<string, int> Devices { get; set; }
			public Dictionary<int, Dictionary<string, JsonElement>> Info { get; set; }
			public Dictionary<int, List<string>> Cards { get; set; }
			public Dictionary<int, List<string>> Crafts { get; set; }
			public Dictionary<int, List<string>> Essences { get; set; }
			public Dictionary<int, GuildState> Guilds { get; set; }
		}

		void Save()
		{
			if (_usersFile == null) return;
			File.WriteAllText(_usersFile, JsonSerializer.Serialize(new { NextUid = _nextUid, Devices = _deviceUsers, Info = _users, Cards = _cards, Crafts = _crafts, Essences = _essences, Guilds = _guilds }));
		}

		void Load(string json)
		{
			Users users = JsonSerializer.Deserialize<Users>(json);
			_nextUid = users.NextUid;
			foreach (KeyValuePair<string, int> each in users.Devices) _deviceUsers[each.Key] = each.Value;
			foreach (KeyValuePair<int, List<string>> each in users.Cards) _cards[each.Key] = each.Value;
			foreach (KeyValuePair<int, List<string>> each in users.Crafts ?? _crafts) _crafts[each.Key] = each.Value;   // none in a file of before
			foreach (KeyValuePair<int, List<string>> each in users.Essences ?? _essences) _essences[each.Key] = each.Value;
			if (users.Guilds != null) foreach (KeyValuePair<int, GuildState> each in users.Guilds) _guilds[each.Key] = each.Value;
			foreach (KeyValuePair<int, Dictionary<string, JsonElement>> each in users.Info)
			{
				_users[each.Key] = new Dictionary<string, object>();
				foreach (KeyValuePair<string, JsonElement> field in each.Value)
				{
					_users[each.Key][field.Key] = field.Value.ValueKind == JsonValueKind.Number ? field.Value.GetInt32()
						: field.Value.ValueKind == JsonValueKind.Object ? field.Value.Clone() : (object)field.Value.GetString();   // an object (the guild) as read
				}
			}
		}

		/// <summary>The client posts its post parameters as one JSON object.</summary>
		static void ReadPost(string body, Dictionary<string, string> param)
		{
			if (string.IsNullOrWhiteSpace(body)) return;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(body))
				{
					if (doc.RootElement.ValueKind != JsonValueKind.Object) return;
					foreach (JsonProperty p in doc.RootElement.EnumerateObject())
					{
						param[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
					}
				}
			}
			catch (JsonException) { }
		}

		static void Write(HttpListenerResponse response, int status, string body)
		{
			Write(response, status, Encoding.UTF8.GetBytes(body));
		}

		static void Write(HttpListenerResponse response, int status, byte[] bytes)
		{
			response.StatusCode = status;
			response.ContentType = "application/json";
			byte[] digest = System.Security.Cryptography.MD5.HashData(bytes);
			response.AddHeader("HASH", Convert.ToHexString(digest).ToLowerInvariant());
			response.ContentLength64 = bytes.Length;
			response.OutputStream.Write(bytes, 0, bytes.Length);
			response.OutputStream.Close();
		}

		public void Dispose()
		{
			try { _listener.Stop(); _listener.Close(); } catch (Exception) { }
		}
	}
}
