// Part of the stand-in game server: the chats. LineChat is the chat's line socket (a TCP port of its own,
// which /socket/ShardingOn names): one JSON line a command, as the Neptune stand-in's NpCloud sends them
// (connect, createRoom, joinRoom, reconnectRoom, sendMessage, getRoomMsgLog, findUser, leaveRoom), rooms
// with their members and lines kept in memory. A room that no client created is one that the game's
// data names (a guild's), of the guild type. WorldChat keeps the world chat's lines, posted and read
// through the chat controller's activities (210001 post, 210002 log).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

sealed class LineChat : IDisposable
{
	/// <summary>The room type of the guild rooms (the client's ChatSystem.ROOM_TYPE.GUILD).</summary>
	const int GuildRoom = 2;

	sealed class Member
	{
		public uint UserId;
		public StreamWriter Writer;
	}

	sealed class Room
	{
		public int Type;
		public readonly List<Member> Members = new List<Member>();
		public readonly List<JsonObject> Lines = new List<JsonObject>();
	}

	readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
	readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
	int created;

	public LineChat()
	{
		listener.Start();
		Task.Run(Accept);
	}

	public int Port
	{
		get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
	}

	async Task Accept()
	{
		while (true)
		{
			TcpClient client;
			try
			{
				client = await listener.AcceptTcpClientAsync();
			}
			catch (Exception)
			{
				return;
			}
			_ = Task.Run(() => Talk(client));
		}
	}

	async Task Talk(TcpClient client)
	{
		NetworkStream stream = client.GetStream();
		Member member = new Member { Writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" } };
		StreamReader reader = new StreamReader(stream, Encoding.UTF8);
		try
		{
			string line;
			while ((line = await reader.ReadLineAsync()) != null)
			{
				lock (rooms)
				{
					Command(member, JsonNode.Parse(line).AsObject());
				}
			}
		}
		catch (IOException)
		{
			// the client went away
		}
		lock (rooms)
		{
			foreach (Room room in rooms.Values)
			{
				room.Members.Remove(member);
			}
		}
		client.Dispose();
	}

	void Command(Member member, JsonObject command)
	{
		string roomId = (string)command["roomId"];
		Room room;
		switch ((string)command["cmd"])
		{
		case "connect":
			member.UserId = (uint)command["userId"];
			break;
		case "createRoom":
			roomId = "room" + ++created;
			rooms[roomId] = new Room { Type = (int)command["roomType"] };
			Join(member, roomId, command);
			break;
		case "joinRoom":
		case "reconnectRoom":
			Join(member, roomId, command);
			break;
		case "sendMessage":
			if (rooms.TryGetValue(roomId, out room))
			{
				Say(room, roomId, member.UserId, (string)command["msg"], command["option"]);
			}
			break;
		case "getRoomMsgLog":
			JsonArray log = new JsonArray();
			if (rooms.TryGetValue(roomId, out room))
			{
				foreach (JsonObject said in room.Lines.AsEnumerable().Reverse().Take((int)command["limit"]))
				{
					JsonObject old = (JsonObject)said.DeepClone();
					old["isMsgLog"] = true;
					log.Add(old);
				}
			}
			Send(member, new JsonObject { ["cmd"] = "message", ["messages"] = log });
			break;
		case "findUser":
			JsonArray on = new JsonArray();
			if (rooms.TryGetValue(roomId, out room))
			{
				foreach (uint userId in room.Members.Select(m => m.UserId).Where(u => u != member.UserId).Distinct())
				{
					on.Add(userId);
				}
			}
			Send(member, new JsonObject { ["cmd"] = "findUser", ["on"] = on });
			break;
		case "leaveRoom":
			if (rooms.TryGetValue(roomId, out room))
			{
				Say(room, roomId, member.UserId, (string)command["msg"], command["option"]);
				room.Members.Remove(member);
				if (room.Members.Count == 0)
				{
					rooms.Remove(roomId);
				}
				Send(member, new JsonObject { ["cmd"] = "leaveRoom", ["roomId"] = roomId, ["memberLeft"] = member.UserId, ["isDelete"] = room.Members.Count == 0, ["isKick"] = false });
			}
			break;
		}
	}

	/// <summary>Puts the member in the room (made as a guild's if none has it yet), answers the join, then
	/// says the join's line to the room.</summary>
	void Join(Member member, string roomId, JsonObject command)
	{
		Room room;
		if (!rooms.TryGetValue(roomId, out room))
		{
			room = new Room { Type = GuildRoom };
			rooms[roomId] = room;
		}
		bool isNew = !room.Members.Any(m => m.UserId == member.UserId);
		room.Members.Remove(member);
		room.Members.Add(member);
		Send(member, new JsonObject { ["cmd"] = "joinRoom", ["roomId"] = roomId, ["roomType"] = room.Type, ["isNewMember"] = isNew ? 1 : 0 });
		Say(room, roomId, member.UserId, (string)command["msg"], command["option"]);
	}

	/// <summary>Keeps a line of the room and sends it to every member; an empty line is not said.</summary>
	void Say(Room room, string roomId, uint userId, string msg, JsonNode option)
	{
		if (string.IsNullOrEmpty(msg))
		{
			return;
		}
		JsonObject said = new JsonObject { ["roomId"] = roomId, ["userId"] = userId, ["msg"] = msg, ["option"] = option?.DeepClone(), ["time"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() };
		room.Lines.Add(said);
		foreach (Member member in room.Members)
		{
			Send(member, new JsonObject { ["cmd"] = "message", ["messages"] = new JsonArray(said.DeepClone()) });
		}
	}

	static void Send(Member member, JsonObject message)
	{
		try
		{
			member.Writer.WriteLine(message.ToJsonString());
		}
		catch (IOException)
		{
			// the member went away; its reader ends it
		}
	}

	public void Dispose()
	{
		listener.Stop();
	}
}

sealed class WorldChat
{
	/// <summary>The newest lines that a first read (getType 1) gives.</summary>
	const int NewLines = 30;

	readonly List<JsonObject> lines = new List<JsonObject>();
	long lastId;

	/// <summary>210001: keeps the posted line in its channel and answers the lines after the poster's last.</summary>
	public JsonObject Post(JsonObject post, int userId)
	{
		lock (lines)
		{
			lines.Add(new JsonObject
			{
				["id"] = (++lastId).ToString(),
				["ch"] = (int)post["ch"],
				["uId"] = userId,
				["m"] = (string)post["message"],
				["nn"] = (string)post["nickname"],
				["mId"] = (int)post["leaderMonsterId"],
				["sk"] = (int)post["skinId"],
				["mt"] = (int)post["type"],
				["ut"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
			});
			return Log((int)post["ch"], (long)post["id"]);
		}
	}

	/// <summary>210002: getType 1 gives the channel's newest lines, 3 the lines after the given id.</summary>
	public JsonObject Read(JsonObject read)
	{
		lock (lines)
		{
			return Log((int)read["ch"], (int)read["getType"] == 3 ? (long)read["id"] : -1);
		}
	}

	JsonObject Log(int channel, long after)
	{
		IEnumerable<JsonObject> kept = lines.Where(l => (int)l["ch"] == channel);
		kept = after < 0 ? kept.Reverse().Take(NewLines).Reverse() : kept.Where(l => long.Parse((string)l["id"]) > after);
		return new JsonObject { ["status"] = 10, ["chatList"] = new JsonArray(kept.Select(l => l.DeepClone()).ToArray()) };
	}
}
