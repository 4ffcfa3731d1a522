// Part of the stand-in game server: the rooms that the game socket's activities put players into, with no
// game rules beyond that. Each activity of a socket frame's activityList is answered as over HTTP, with the
// data folder's <id>.json, and the ones that make, fill or leave a room get the room's facts added:
// - arena (110202 make, 110301 entry, 110401 poll, 110205 leave) and championship (191002, 191101, 191201,
//   191005): each player makes a room of its own; an entered room waits for another entered room of its kind
//   (of other players) and the two are paired; a poll answers matchingStatus 0 until then, and then 1 with
//   the pair's details (the data's roomUserListDetail entry for each player, with its userId and roomId; the
//   first turn is the first room's) to the players of both rooms;
// - multiplayer (120102 make, 120103 join, 120104 quit, 120105 break up, 120201 start): a room keeps its
//   members, and each of these is answered to all of them (the data's ruld entry for each member, "ui" its
//   id; the start's worldStartInfo.deck, the data's monster of each pick of the request's selectMonsterIdList,
//   "OWNER_USERMONSTERID", with its ownerUserId); the room list (120101) and the pass look-up (120106) over
//   HTTP list the rooms not yet started.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

sealed class Rooms
{
	sealed class Room
	{
		public int Id;
		public string Kind;
		public string Pass;
		public JsonObject Made;
		public readonly List<string> Players = new List<string>();
		public bool Entered;
		public bool Started;
		public Room Pair;
	}

	static readonly string[] Makes = { "110202", "191002", "120102" };
	static readonly string[] Entries = { "110301", "191101" };
	static readonly string[] Polls = { "110401", "191201" };
	static readonly string[] Leaves = { "110205", "191005", "120104", "120105" };
	const string Join = "120103";
	const string Start = "120201";
	const string MultiRoom = "120102";

	readonly Dictionary<int, Room> rooms = new Dictionary<int, Room>();
	int lastId;

	/// <summary>The replies to one frame's activities by id, and the players they go to (the sender, and
	/// the players of the rooms that the activities changed).</summary>
	public JsonObject Answer(string player, JsonObject activities, System.Func<string, JsonNode> data, HashSet<string> to)
	{
		JsonObject replies = new JsonObject();
		to.Add(player);
		lock (rooms)
		{
			foreach (KeyValuePair<string, JsonNode> activity in activities)
			{
				string id = activity.Key;
				JsonObject request = activity.Value as JsonObject ?? new JsonObject();
				JsonObject reply = data(id) as JsonObject ?? new JsonObject();
				rooms.TryGetValue(Number(request["roomId"]), out Room room);
				if (Makes.Contains(id))
				{
					room = new Room { Id = ++lastId, Kind = id, Made = request };
					room.Pass = (100000 + room.Id).ToString();
					room.Players.Add(player);
					rooms[room.Id] = room;
					reply["roomId"] = room.Id;
					reply["pass"] = room.Pass;
				}
				else if (room == null)
				{
					// an activity of no room, or of a room gone: the data's reply alone
				}
				else if (Entries.Contains(id))
				{
					room.Entered = true;
					room.Pair ??= rooms.Values.FirstOrDefault(r => r.Kind == room.Kind && r.Entered && r.Pair == null && !r.Players.Intersect(room.Players).Any());
					if (room.Pair != null)
					{
						room.Pair.Pair = room;
					}
				}
				else if (Polls.Contains(id))
				{
					reply["matchingStatus"] = room.Pair == null ? 0 : 1;
					if (room.Pair != null)
					{
						Room first = room.Id < room.Pair.Id ? room : room.Pair;
						reply["firstTurnRoomId"] = first.Id;
						reply["arenaBattleId"] = first.Id;
						reply["roomUserListDetail"] = Members(reply["roomUserListDetail"], new[] { first, first.Pair }, (entry, r, p) =>
						{
							entry["userData"] ??= new JsonObject();
							entry["userData"]["userId"] = long.Parse(p);
							entry["userData"]["roomId"] = r.Id;
						});
						to.UnionWith(room.Players.Concat(room.Pair.Players));
					}
				}
				else if (id == Join || id == Start || Leaves.Contains(id))
				{
					if (id == Join && !room.Players.Contains(player))
					{
						room.Players.Add(player);
					}
					to.UnionWith(room.Players);
					if (Leaves.Contains(id))
					{
						room.Players.Remove(player);
					}
					room.Started |= id == Start;
					if (room.Players.Count == 0 || id == "120105")
					{
						rooms.Remove(room.Id);
					}
					reply["roomId"] = room.Id;
					reply["userId"] = long.Parse(player);
					if (id == Start && reply["worldStartInfo"]?["deck"] is JsonArray deck)
					{
						reply["worldStartInfo"]["deck"] = new JsonArray(Picks(request["selectMonsterIdList"]).SelectMany(pick => deck
							.Where(monster => Number(monster["userMonsterId"]) == pick.monster).Select(monster =>
							{
								JsonNode own = monster.DeepClone();
								own["ownerUserId"] = pick.owner;
								return own;
							})).ToArray());
					}
					if (room.Kind == MultiRoom)
					{
						reply["ruld"] = Members(reply["ruld"], new[] { room }, (entry, r, p) =>
						{
							entry["st"] ??= new JsonObject();
							entry["st"]["ui"] = long.Parse(p);
						});
					}
				}
				replies[id] = reply;
			}
		}
		return replies;
	}

	/// <summary>HTTP's room list (120101) or pass look-up (120106, the rooms of the request's pass): the
	/// multiplayer rooms not yet started, each as the data's roomList entry with the room's facts.</summary>
	public JsonObject List(string id, JsonObject request, JsonObject reply)
	{
		lock (rooms)
		{
			IEnumerable<Room> open = rooms.Values.Where(r => r.Kind == MultiRoom && !r.Started);
			if (id == "120106")
			{
				open = open.Where(r => r.Pass == request["pass"]?.ToString());
			}
			JsonNode template = (reply["roomList"] as JsonArray)?.FirstOrDefault() ?? new JsonObject();
			JsonArray list = new JsonArray();
			foreach (Room room in open)
			{
				JsonObject entry = template.DeepClone().AsObject();
				entry["multiPlayRoomId"] = room.Id;
				entry["stageId"] = Number(room.Made["stageId"]);
				entry["wsNo"] = Number(room.Made["wsNo"]);
				entry["leaderUserId"] = long.Parse(room.Players[0]);
				entry["roomUserCnt"] = room.Players.Count;
				list.Add(entry);
			}
			reply["roomList"] = list;
			return reply;
		}
	}

	/// <summary>An entry for each player of the rooms: the data's first entry (if any), filled in.</summary>
	static JsonArray Members(JsonNode given, IEnumerable<Room> of, System.Action<JsonObject, Room, string> fill)
	{
		JsonNode template = (given as JsonArray)?.FirstOrDefault() ?? new JsonObject();
		JsonArray list = new JsonArray();
		foreach (Room room in of)
		{
			foreach (string player in room.Players)
			{
				JsonObject entry = template.DeepClone().AsObject();
				fill(entry, room, player);
				list.Add(entry);
			}
		}
		return list;
	}

	/// <summary>The lobby's picks, "OWNER_USERMONSTERID" each (the members' choices in the shared party's slots).</summary>
	static IEnumerable<(long owner, int monster)> Picks(JsonNode list)
	{
		foreach (JsonNode pick in list as JsonArray ?? new JsonArray())
		{
			string[] parts = pick?.ToString().Split('_') ?? new string[0];
			if (parts.Length == 2 && long.TryParse(parts[0], out long owner) && int.TryParse(parts[1], out int monster))
			{
				yield return (owner, monster);
			}
		}
	}

	/// <summary>A number sent as a number or as its text (the client sends both); 0 if none.</summary>
	static int Number(JsonNode value)
	{
		int.TryParse(value?.ToString(), out int number);
		return number;
	}
}
