// Part of the stand-in game server: the game socket of 000401's address (a WebSocket, which multiplayer
// and PvP use). Each connection is the player of its address's `p`; the server pings it ("VESS:PING",
// which the client answers "VESS:PONG") so that the client sees it alive, and relays each text frame
// {"content":{"to":[ids],"msg":{...}}} as its msg to every connection of the players named in `to`.
// Putting players into one room is left to the socket jobs.
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

sealed class GameSocket
{
	/// <summary>Between the server's pings; under the client's shortest alive limit.</summary>
	const int PingMs = 1000;

	sealed class Player
	{
		public string Id;
		public WebSocket Socket;
		public readonly SemaphoreSlim Sending = new SemaphoreSlim(1);
	}

	readonly ConcurrentDictionary<Player, bool> players = new ConcurrentDictionary<Player, bool>();

	public async Task Accept(HttpListenerContext context)
	{
		WebSocketContext opened = await context.AcceptWebSocketAsync(null);
		Player player = new Player { Id = context.Request.QueryString["p"], Socket = opened.WebSocket };
		players[player] = true;
		_ = Ping(player);
		byte[] buffer = new byte[64 * 1024];
		try
		{
			while (player.Socket.State == WebSocketState.Open)
			{
				StringBuilder text = new StringBuilder();
				WebSocketReceiveResult received;
				do
				{
					received = await player.Socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
					text.Append(Encoding.UTF8.GetString(buffer, 0, received.Count));
				}
				while (!received.EndOfMessage);
				if (received.MessageType == WebSocketMessageType.Close)
				{
					break;
				}
				if (received.MessageType == WebSocketMessageType.Text)
				{
					await Relay(text.ToString());
				}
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
			await Send(player, "VESS:PING");
			await Task.Delay(PingMs);
		}
	}

	async Task Relay(string frame)
	{
		if (!frame.StartsWith("{"))
		{
			return;  // the client's pong
		}
		JsonNode content = JsonNode.Parse(frame)["content"];
		JsonArray to = content?["to"] as JsonArray;
		JsonNode msg = content?["msg"];
		if (to == null || msg == null)
		{
			return;
		}
		string text = msg.ToJsonString();
		foreach (JsonNode id in to)
		{
			foreach (Player player in players.Keys)
			{
				if (player.Id == id.ToString())
				{
					await Send(player, text);
				}
			}
		}
	}

	static async Task Send(Player player, string text)
	{
		await player.Sending.WaitAsync();
		try
		{
			await player.Socket.SendAsync(Encoding.UTF8.GetBytes(text), WebSocketMessageType.Text, true, CancellationToken.None);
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
