// Part of the stand-in game server: the game socket of 000401's address (a WebSocket, which multiplayer
// and PvP use). Each connection is the player of its address's `p`, speaking MessagePack in binary frames
// where its `c` is msgpack and JSON in text frames otherwise; the server pings it ("VESS:PING", which the
// client answers "VESS:PONG") so that the client sees it alive, and relays each frame
// {"content":{"to":[ids],"msg":{...}}} as its msg to every connection of the players named in `to`. A
// frame's content.activityList is answered by Rooms.cs, {id: reply, ...}, to the players it names.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using MessagePack;

sealed class GameSocket
{
	/// <summary>Between the server's pings; under the client's shortest alive limit.</summary>
	const int PingMs = 1000;

	sealed class Player
	{
		public string Id;
		public WebSocket Socket;
		public bool Binary;
		public readonly SemaphoreSlim Sending = new SemaphoreSlim(1);
	}

	readonly ConcurrentDictionary<Player, bool> players = new ConcurrentDictionary<Player, bool>();
	readonly Func<string, JsonNode> data;
	public readonly Rooms Rooms = new Rooms();

	/// <summary>data: the data folder's reply to an activity id.</summary>
	public GameSocket(Func<string, JsonNode> data)
	{
		this.data = data;
	}

	public async Task Accept(HttpListenerContext context)
	{
		WebSocketContext opened = await context.AcceptWebSocketAsync(null);
		Player player = new Player { Id = context.Request.QueryString["p"], Socket = opened.WebSocket, Binary = context.Request.QueryString["c"] == "msgpack" };
		players[player] = true;
		_ = Ping(player);
		byte[] buffer = new byte[64 * 1024];
		try
		{
			while (player.Socket.State == WebSocketState.Open)
			{
				List<byte> frame = new List<byte>();
				WebSocketReceiveResult received;
				do
				{
					received = await player.Socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
					frame.AddRange(new ArraySegment<byte>(buffer, 0, received.Count));
				}
				while (!received.EndOfMessage);
				if (received.MessageType == WebSocketMessageType.Close)
				{
					break;
				}
				await Relay(player, received.MessageType == WebSocketMessageType.Binary
					? MessagePackSerializer.ConvertToJson(frame.ToArray())
					: Encoding.UTF8.GetString(frame.ToArray()));
			}
		}
		catch (WebSocketException)
		{
			// the client went away
		}
		players.TryRemove(player, out _);
		player.Socket.Dispose();
	}

	async Task Ping(Player player)
	{
		while (player.Socket.State == WebSocketState.Open)
		{
			await Send(player, "VESS:PING", false);
			await Task.Delay(PingMs);
		}
	}

	async Task Relay(Player sender, string frame)
	{
		if (!frame.StartsWith("{"))
		{
			return;  // the client's pong
		}
		JsonNode content = JsonNode.Parse(frame)["content"];
		HashSet<string> to = new HashSet<string>();
		JsonNode msg = content?["msg"];
		if (content?["activityList"] is JsonObject activities)
		{
			msg = Rooms.Answer(sender.Id, activities, data, to);
		}
		else if (content?["to"] is JsonArray ids)
		{
			to.UnionWith(ids.Select(id => id.ToString()));
		}
		if (msg == null)
		{
			return;
		}
		foreach (Player player in players.Keys.Where(p => to.Contains(p.Id)))
		{
			// The user's own info (020001, which a multiplayer start carries) is each receiver's.
			if (msg["020001"]?["playerInfo"] is JsonObject && long.TryParse(player.Id, out long id))
			{
				msg["020001"]["playerInfo"]["userId"] = id;
				msg["020001"]["playerInfo"]["userCode"] = player.Id;
			}
			await Send(player, msg.ToJsonString(), player.Binary);
		}
	}

	static async Task Send(Player player, string text, bool binary)
	{
		await player.Sending.WaitAsync();
		try
		{
			byte[] bytes = binary ? MessagePackSerializer.ConvertFromJson(text) : Encoding.UTF8.GetBytes(text);
			await player.Socket.SendAsync(bytes, binary ? WebSocketMessageType.Binary : WebSocketMessageType.Text, true, CancellationToken.None);
		}
		catch (Exception e) when (e is WebSocketException || e is ObjectDisposedException)
		{
			// closed meanwhile
		}
		finally
		{
			player.Sending.Release();
		}
	}
}
