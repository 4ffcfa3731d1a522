// Stand-in for the game's server: a plain server on loopback that lets the client's code run, with no
// game rules. POST /app/LaunchController answers the sign-in with the data folder's LaunchController.json
// (a user id: the first install's; each other install, by its uuid, gets the next id, and 020001's
// playerInfo is the caller's). POST /app/ActivityController (and the chat's /app/ChatController) answers
// each activity of the form's activityList with the data folder's <REQUEST_ID>.json ({} for an id that
// has none; <REQUEST_ID>.w<worldId>.json first for an activity asking for a world, else <REQUEST_ID>.<field><value>.json
// for a field of the activity where it is held), inside the envelope
// that the client reads: venus_status 1, resData by id, and reqData echoing activityList;
// LOGIN (000001) gets the server's clock as its serverUnixTime, and the world chat's post and log
// (210001, 210002) are answered from the lines kept (Chat.cs); the data transfer issues a code for the
// caller's user (000102) and, given that user's code and id, moves the sending install over to that user
// (000103: its next sign-in is that user's), else answers an application error; a profile set (020005) is laid over
// that user's player info (020001, 020002) from then on (on another signed-in user's profile too, asked by targetUserId;
// Profiles.cs for the users that the replies name, any other is an application error), and a user's TUTORIAL_END
// (910002) finishes the tutorial of its sign-ins (000001's tutorial status 1) from then on; a guild created, edited,
// left, broken up or joined by an invite changes the user's guild (Guilds.cs); the news presents and mission prizes
// received and a championship entry are kept (Received.cs); the souls that an evolution may add and their costs
// (010305) are computed from the user's monster, its soul piece group and the pieces held (EvolutionSouls.cs). A search
// by a user's code (169001 with viewType 1) whose reply isn't held answers a not-found error; a campaign code whose
// reply isn't held (040203) is refused.
// A WebSocket request is the game socket (GameSocket.cs; its rooms are Rooms.cs, whose open multiplayer rooms 120101
// and 120106 list); /socket/ShardingOn names the chat's line socket (Chat.cs). Any other path is served as a file of
// the data folder (a folder as the zip of its files: an asset bundle). The data folder is the setting
// GAME_SERVER_DATA, by default this project's own data/.
using System;
using System.Globalization;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

public sealed class GameServer : IDisposable
{
	readonly HttpListener listener = new HttpListener();
	readonly GameSocket gameSocket;
	readonly LineChat lineChat = new LineChat();
	readonly WorldChat worldChat = new WorldChat();
	readonly Dictionary<string, long> users = new Dictionary<string, long>();
	readonly Dictionary<long, string> transferCodes = new Dictionary<long, string>();
	// The profile fields that each user has set (020005), laid over its player info.
	readonly Dictionary<long, JsonObject> profiles = new Dictionary<long, JsonObject>();
	// The users that have sent TUTORIAL_END (910002): their sign-in's tutorial is finished from then on.
	readonly HashSet<long> tutorialEnded = new HashSet<long>();
	readonly Guilds guilds = new Guilds();
	// The news presents and mission prizes that each user has received, and its championship entry (Received.cs).
	readonly Received received = new Received();
	public readonly int Port;
	public readonly string DataDir;

	public GameServer(int port, string dataDir)
	{
		Port = port;
		DataDir = dataDir;
		gameSocket = new GameSocket(Data);
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Task.Run(Serve);
	}

	/// <summary>GAME_SERVER_DATA, else this project's own data/. Several folders may be given, separated as PATH
	/// is: each file is taken from the first that holds it.</summary>
	public static string DefaultDataDir
	{
		get
		{
			string dir = Environment.GetEnvironmentVariable("GAME_SERVER_DATA");
			if (!string.IsNullOrEmpty(dir))
			{
				return dir;
			}
			return typeof(GameServer).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "GameServerData").Value;
		}
	}

	public static int FreePort()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	/// <summary>Unless GAME_SERVER_HOST names a server already (then null), starts the stand-in on a free
	/// loopback port with the default data and points GAME_SERVER_HOST at it.</summary>
	public static GameServer StartUnlessSet()
	{
		if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER_HOST")))
		{
			return null;
		}
		GameServer server = new GameServer(FreePort(), DefaultDataDir);
		Environment.SetEnvironmentVariable("GAME_SERVER_HOST", "127.0.0.1:" + server.Port);
		return server;
	}

	async Task Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try
			{
				context = await listener.GetContextAsync();
			}
			catch (Exception)
			{
				return;
			}
			_ = Task.Run(() => Answer(context));
		}
	}

	async Task Answer(HttpListenerContext context)
	{
		string path = context.Request.Url.AbsolutePath;
		int status = 200;
		string text;
		try
		{
			if (context.Request.IsWebSocketRequest)
			{
				await gameSocket.Accept(context);
				return;
			}
			switch (path)
			{
			case "/app/LaunchController":
				text = SignIn(Form(context.Request)).ToJsonString();
				break;
			case "/app/ActivityController":
			case "/app/ChatController":
				text = Activities(Form(context.Request), int.Parse(context.Request.Headers["X-User-Id"] ?? "0")).ToJsonString();
				break;
			case "/socket/ShardingOn":
				text = "127.0.0.1:" + lineChat.Port;
				break;
			default:
				string file = DataFile(Uri.UnescapeDataString(path).TrimStart('/'));
				if (!File.Exists(file) && !Directory.Exists(file))
				{
					context.Response.StatusCode = 404;
					context.Response.Close();
					return;
				}
				byte[] content = File.Exists(file) ? File.ReadAllBytes(file) : Zip(file);
				context.Response.ContentLength64 = content.Length;
				await context.Response.OutputStream.WriteAsync(content);
				context.Response.Close();
				return;
			}
		}
		catch (Exception e)
		{
			Console.Error.WriteLine("game server: " + path + ": " + e);
			status = 500;
			text = e.Message;
		}
		try
		{
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			context.Response.StatusCode = status;
			context.Response.ContentType = "application/json; charset=utf-8";
			context.Response.ContentLength64 = bytes.Length;
			await context.Response.OutputStream.WriteAsync(bytes);
			context.Response.Close();
		}
		catch (Exception)
		{
			// the client gave up or the server stopped
		}
	}

	/// <summary>The sign-in's reply: LaunchController.json, whose user is the first install's (the form's
	/// uuid); each other install gets a user of its own, the next id.</summary>
	JsonObject SignIn(Dictionary<string, string> form)
	{
		JsonObject reply = JsonNode.Parse(File.ReadAllText(DataFile("LaunchController.json"))).AsObject();
		if (reply["userId"] != null)
		{
			lock (users)
			{
				string uuid = form.GetValueOrDefault("uuid", "");
				if (!users.TryGetValue(uuid, out long id))
				{
					id = (long)reply["userId"] + users.Count;
					users[uuid] = id;
				}
				reply["userId"] = id;
			}
		}
		return reply;
	}

	/// <summary>The fields of a form-urlencoded body.</summary>
	static Dictionary<string, string> Form(HttpListenerRequest request)
	{
		string body;
		using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
		{
			body = reader.ReadToEnd();
		}
		Dictionary<string, string> form = new Dictionary<string, string>();
		foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
		{
			int mark = pair.IndexOf('=');
			form[WebUtility.UrlDecode(mark < 0 ? pair : pair.Substring(0, mark))] = mark < 0 ? "" : WebUtility.UrlDecode(pair.Substring(mark + 1));
		}
		return form;
	}

	/// <summary>The reply to one call: each activity's document by its id, in the client's envelope.</summary>
	JsonObject Activities(Dictionary<string, string> form, int userId)
	{
		JsonObject list = JsonNode.Parse(form["activityList"]).AsObject();
		JsonObject results = new JsonObject();
		try
		{
			foreach (KeyValuePair<string, JsonNode> activity in list)
			{
				results[activity.Key] = Reply(activity.Key, activity.Value.AsObject(), userId);
			}
		}
		catch (Refused refused)
		{
			return new JsonObject { ["venus_status"] = refused.Status, ["subject"] = refused.Subject, ["message"] = refused.Message };
		}
		// The sign-in's reply carries the server's clock.
		if (results["000001"] is JsonObject login)
		{
			login["serverUnixTime"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}
		// The championship's schedule (190002) is asked from a day ("extra", yyyy-MM-dd) for "range" days: its
		// records are those days in turn (segmentId yyyyMMdd, date the day's start), since the client keys them by
		// its own date.
		// Asked by a period's count (the calendar's "extra", typeCnt), they are the period's: from today, as the
		// period event (000011) that runs for as many days as the schedule holds.
		if (results["190002"]?["schedule"] is JsonArray schedule && list["190002"]?["extra"] is JsonNode extra)
		{
			DateTime day;
			if (!DateTime.TryParseExact((string)extra, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out day)) day = DateTime.Today;
			for (int i = 0; i < schedule.Count; i++)
			{
				schedule[i]["segmentId"] = day.AddDays(i).ToString("yyyyMMdd");
				schedule[i]["date"] = new DateTimeOffset(day.AddDays(i)).ToUnixTimeSeconds();
			}
		}
		if (results["000011"]?["event"] is JsonObject period && Data("190002")["schedule"] is JsonArray days)
		{
			period["startDateTime"] = DateTime.Today.ToString("yyyy-MM-dd HH:mm:ss");
			period["endDateTime"] = DateTime.Today.AddDays(days.Count).AddSeconds(-1).ToString("yyyy-MM-dd HH:mm:ss");
		}
		lock (tutorialEnded)
		{
			if (list["910002"] != null)
			{
				tutorialEnded.Add(userId);
			}
			if (results["000001"]?["tutorial"] is JsonObject tutorial && tutorialEnded.Contains(userId))
			{
				tutorial["status"] = 1;
			}
		}
		guilds.Apply(list, results, userId, Data);
		received.Apply(list, results, userId, Data);
		// The user's own info is the caller's, with the profile it has set (the fields that the player info holds); so is
		// the profile of another user signed in to this server, asked by its targetUserId.
		lock (profiles)
		{
			if (list["020005"] is JsonObject set)
			{
				profiles[userId] = set.DeepClone().AsObject();
			}
			foreach (string id in new[] { "020001", "020002" })
			{
				long whose = Asked(list[id], userId);
				if (results[id]?["playerInfo"] is JsonObject info && (whose == userId || SignedIn(whose)))
				{
					if (whose != 0)
					{
						info["userId"] = whose;
						info["userCode"] = whose.ToString();
					}
					foreach (KeyValuePair<string, JsonNode> field in profiles.GetValueOrDefault(whose)?.Where(f => info.ContainsKey(f.Key)).ToArray() ?? [])
					{
						info[field.Key] = field.Value?.DeepClone();
					}
				}
			}
		}
		return new JsonObject { ["venus_status"] = 1, ["resData"] = results, ["reqData"] = list.DeepClone() };
	}

	JsonNode Reply(string id, JsonObject request, int userId)
	{
		switch (id)
		{
		case "210001":
			return worldChat.Post(request, userId);
		case "210002":
			return worldChat.Read(request);
		case "000102":
			return IssueTransferCode(userId);
		case "000103":
			return TakeTransferCode(request);
		case "120101":
		case "120106":
			return gameSocket.Rooms.List(id, request, Data(id) as JsonObject ?? new JsonObject());
		case "010305":
			return EvolutionSouls.Offer(request, Data);
		}
		// A reply that differs by the world asked for (a map's progress) is data/<id>.w<worldId>.json where it is held.
		if (request["worldId"] != null && File.Exists(DataFile(id + ".w" + request["worldId"] + ".json")))
		{
			return Data(id + ".w" + request["worldId"]);
		}
		// A reply that differs by a field of the request (the old brothers' list and its request by viewType, a
		// search by the code searched for) is data/<id>.<field><value>.json where it is held.
		JsonNode byField = ByField(id, request);
		// A search by a user's code (the old brothers' list asked with viewType 1) finds only a user whose reply is
		// held for that code; any other code is not found, an error that the client shows and hands to the search's
		// fail callback.
		if (byField == null && id == "169001" && (int?)request["viewType"] == 1)
		{
			throw new Refused(2, "E-US01", "ERROR_USER_NOT_FOUND");
		}
		// A campaign code is accepted where its reply is held (040203.campaignCode<CODE>.json); any other is refused
		// with status 0 (the dialog's FAILED_ERROR) and the message key that the dialog shows.
		if (byField == null && id == "040203")
		{
			return new JsonObject { ["status"] = 0, ["message"] = "CAMPAIGN_INVALID" };
		}
		// Another user's profile (020002 asked by its targetUserId) whose reply isn't held: a user signed in to this server
		// has its own player info, as the caller's own is (020001's, with the guild that Guilds.cs keeps for that user; its
		// ids and profile laid over above), a user that the replies name its rows' (Profiles.cs); a user not known is an
		// application error.
		if (byField == null && id == "020002" && Asked(request, userId) is long other && other != userId)
		{
			if (!SignedIn(other))
			{
				return Profiles.Named(other, DataDir) ?? throw new Refused(7, "E-US01", "ERROR_USER_NOT_FOUND");
			}
			JsonNode profile = Data(id);
			profile["playerInfo"] = guilds.LayOver(Data("020001")["playerInfo"].DeepClone().AsObject(), other);
			return profile;
		}
		return byField ?? Data(id);
	}

	/// <summary>The user that an activity asks for: its targetUserId, else (or 0) the caller.</summary>
	static long Asked(JsonNode request, long userId)
	{
		return long.TryParse(request?["targetUserId"]?.ToString(), out long target) && target != 0 ? target : userId;
	}

	bool SignedIn(long userId)
	{
		lock (users)
		{
			return users.ContainsValue(userId);
		}
	}

	/// <summary>data/<id>.<field><value>.json for the first field of the request whose file is held, else null.</summary>
	JsonNode ByField(string id, JsonObject request)
	{
		foreach (KeyValuePair<string, JsonNode> field in request)
		{
			if (field.Value is JsonValue && File.Exists(DataFile(id + "." + field.Key + field.Value + ".json")))
			{
				return Data(id + "." + field.Key + field.Value);
			}
		}
		return null;
	}

	/// <summary>An activity that the server refuses: the whole call is answered with this error (venus_status,
	/// subject and message key) instead of the replies.</summary>
	sealed class Refused : Exception
	{
		public readonly int Status;
		public readonly string Subject;

		public Refused(int status, string subject, string message) : base(message)
		{
			Status = status;
			Subject = subject;
		}
	}

	/// <summary>A new transfer code for the user, good for a week (it replaces the user's last one).</summary>
	JsonObject IssueTransferCode(long userId)
	{
		string code = new string(Enumerable.Range(0, 8).Select(i => "ABCDEFGHJKLMNPQRSTUVWXYZ23456789"[Random.Shared.Next(32)]).ToArray());
		lock (users)
		{
			transferCodes[userId] = code;
		}
		return new JsonObject { ["transferCode"] = code, ["expireTime"] = DateTime.Now.AddDays(7).ToString("yyyy/MM/dd HH:mm:ss") };
	}

	/// <summary>The install (uuid) becomes the user whose id and code it sends; refused when they don't match.</summary>
	JsonObject TakeTransferCode(JsonObject request)
	{
		long userId = long.Parse((string)request["transferUserId"]);
		lock (users)
		{
			if (!transferCodes.TryGetValue(userId, out string code) || code != (string)request["transferCode"])
			{
				throw new Refused(7, "E-SV103", "ERROR_TRANSFER_CODE");
			}
			transferCodes.Remove(userId);
			users[(string)request["uuid"]] = userId;
		}
		return new JsonObject();
	}

	/// <summary>A folder of the data folder as the zip of its files (an asset bundle, such as a master table's).</summary>
	static byte[] Zip(string folder)
	{
		using (MemoryStream m = new MemoryStream())
		{
			using (ZipArchive zip = new ZipArchive(m, ZipArchiveMode.Create))
				foreach (string f in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
					using (Stream s = zip.CreateEntry(Path.GetRelativePath(folder, f).Replace('\\', '/')).Open())
						s.Write(File.ReadAllBytes(f));
			return m.ToArray();
		}
	}

	/// <summary>The data folder's reply to an activity: data/<id>.json, {} if none.</summary>
	JsonNode Data(string id)
	{
		string file = DataFile(id + ".json");
		return File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file)) : new JsonObject();
	}

	/// <summary>A file (or folder) of the data folders (DataDir may list several, separated as PATH is): the
	/// first that holds it.</summary>
	string DataFile(string name)
	{
		string[] dirs = DataDir.Split(Path.PathSeparator);
		return dirs.Select(d => Path.Combine(d, name)).FirstOrDefault(f => File.Exists(f) || Directory.Exists(f)) ?? Path.Combine(dirs[0], name);
	}

	public void Dispose()
	{
		listener.Stop();
		listener.Close();
		lineChat.Dispose();
	}
}
