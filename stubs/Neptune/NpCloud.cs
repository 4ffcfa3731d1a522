// Stand-in for Neptune's cloud socket and chat (NpCloud, NpChat, their listeners and data classes;
// Neptune.Vrmp, Neptune.Common.Log, Neptune.Common.Exception): a real TCP connection to the chat
// server of the settings (GAME_SERVER_HOST, with the port of the address given to Connect). Each
// message is one line of JSON with a "cmd": the client sends connect, ping, findUser, createRoom,
// joinRoom, reconnectRoom, leaveRoom, removeRoom, forceLeaveRoom, sendMessage, getRoomMsgLog and
// getRoomList; the server answers joinRoom, leaveRoom, message, roomList, findUser, error,
// exception and response. Answers are handed to the listeners from Update, on the caller's thread.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using JsonFx.Json;
using Neptune.Common.Exception;
using Neptune.Common.Log;
using Neptune.Vrmp;

namespace Neptune.Common.Log
{
	public interface INpDebugLog
	{
		void Log(string msg);
		void Error(string msg);
	}
}

namespace Neptune.Common.Exception
{
	public class NpException : System.Exception
	{
		public NpException(int errorCode, string message) : base(message)
		{
			ErrorCode = errorCode;
			ExceptionStackTrace = Environment.StackTrace;
		}

		public int ErrorCode { get; private set; }
		public string ExceptionStackTrace { get; private set; }
	}
}

namespace Neptune.Vrmp
{
	public class NpVrmpResponse
	{
		public object Body;
	}

	public class NpVrmpFindUser
	{
		public List<uint> on = new List<uint>();
	}
}

namespace Neptune.Cloud
{
	public interface INpCloud
	{
		void OnConnect();
		void OnDisconnect(NpException exception);
		void OnException(NpException exception);
		void OnFindUser(NpVrmpFindUser response);
		void RequestException(NpVrmpResponse response);
	}

	public interface INpChat
	{
		void OnJoinRoom(NpChatJoinData response);
		void OnLeaveRoom(NpChatLeaveData response);
		void OnMessage(List<NpChatMessageData> response);
		void OnGetRoomList(List<NpChatRoomData> datas);
		void OnResponse(NpVrmpResponse response);
	}

	public class NpChatRoomData
	{
		public string RoomId;
	}

	public class NpChatJoinData
	{
		public string RoomId;
		public byte RoomType;
		public int IsNewMember;
	}

	public class NpChatLeaveData
	{
		public string RoomId;
		public uint MemberLeft;
		public bool IsDelete;
		public bool IsKick;
	}

	public class NpChatMessageData
	{
		public string RoomId;
		public uint UserId;
		public string Msg;
		public Dictionary<string, object> Option;
		public long TimeMilliseconds;
		public DateTime Time;
		public bool IsMsgLog;
	}

	public class NpChatGetRoomListData
	{
		public int limit;
		public int page;
		public int RoomListType;
		public uint UserId;
	}

	public class NpCloud
	{
		const int NotConnected = 10057;

		internal static NpCloud Current;

		readonly INpCloud listener;
		readonly INpDebugLog log;
		readonly ConcurrentQueue<Action> events = new ConcurrentQueue<Action>();
		TcpClient tcp;
		StreamWriter writer;
		DateTime lastPing;
		bool suspended;

		/// <summary>Seconds between keep-alive pings.</summary>
		public int PingIntervalTime { get; set; }

		public NpCloud(INpCloud listener, INpDebugLog log)
		{
			this.listener = listener;
			this.log = log;
			Current = this;
		}

		public void Connect(string url, uint userId, Dictionary<string, object> custom)
		{
			Close();
			string host;
			int port;
			NpSettings.Endpoint(url, out host, out port);
			string projectId = null;
			int query = url.IndexOf("projectid=", StringComparison.Ordinal);
			if (query >= 0) projectId = url.Substring(query + 10).Split('&')[0];
			TcpClient client = new TcpClient();
			tcp = client;
			if (log != null) log.Log("NpCloud: connecting to " + host + ":" + port);
			Task.Run(async () =>
			{
				try
				{
					await client.ConnectAsync(host, port).ConfigureAwait(false);
					StreamWriter w = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
					lock (this) writer = w;
					Send(new Dictionary<string, object> { { "cmd", "connect" }, { "userId", userId }, { "projectid", projectId }, { "custom", custom } });
					events.Enqueue(() => listener.OnConnect());
					StreamReader reader = new StreamReader(client.GetStream(), Encoding.UTF8);
					string line;
					while ((line = await reader.ReadLineAsync().ConfigureAwait(false)) != null)
					{
						string received = line;
						events.Enqueue(() => Dispatch(received));
					}
					Lost(client, new NpException((int)SocketError.Shutdown, "connection closed by the server"));
				}
				catch (SocketException e)
				{
					Lost(client, new NpException((int)e.SocketErrorCode, e.Message));
				}
				catch (IOException e)
				{
					Lost(client, new NpException((int)SocketError.Shutdown, e.Message));
				}
				catch (ObjectDisposedException)
				{
					// Closed by Disconnect, which has told the listener.
				}
			});
		}

		void Lost(TcpClient client, NpException exception)
		{
			lock (this)
			{
				if (tcp != client) return;
			}
			Close();
			events.Enqueue(() => listener.OnDisconnect(exception));
		}

		public void Disconnect()
		{
			if (Close()) events.Enqueue(() => listener.OnDisconnect(new NpException(0, "disconnected")));
		}

		bool Close()
		{
			TcpClient client;
			lock (this)
			{
				client = tcp;
				tcp = null;
				writer = null;
			}
			if (client == null) return false;
			client.Dispose();
			return true;
		}

		public void Suspend()
		{
			suspended = true;
		}

		public void Resume()
		{
			suspended = false;
		}

		public void FindUser(string roomId)
		{
			Send(new Dictionary<string, object> { { "cmd", "findUser" }, { "roomId", roomId } });
		}

		/// <summary>Hands the server's answers to the listeners and sends the keep-alive ping.</summary>
		public void Update()
		{
			Action next;
			while (events.TryDequeue(out next)) next();
			if (!suspended && PingIntervalTime > 0 && writer != null && (DateTime.UtcNow - lastPing).TotalSeconds >= PingIntervalTime)
			{
				lastPing = DateTime.UtcNow;
				Send(new Dictionary<string, object> { { "cmd", "ping" } });
			}
		}

		internal void Send(Dictionary<string, object> message)
		{
			string line = MiniJSON.Json.Serialize(message);
			lock (this)
			{
				if (writer != null)
				{
					try
					{
						writer.WriteLine(line);
						return;
					}
					catch (IOException)
					{
						// Reported below as not connected; the reader reports the lost connection.
					}
				}
			}
			events.Enqueue(() => listener.OnException(new NpException(NotConnected, "not connected")));
		}

		void Dispatch(string line)
		{
			Dictionary<string, object> message;
			try
			{
				message = JsonReader.Deserialize<Dictionary<string, object>>(line);
			}
			catch (System.Exception e) when (e is System.Text.Json.JsonException || e is InvalidCastException)
			{
				if (log != null) log.Error("NpCloud: not JSON: " + line);
				return;
			}
			INpChat chat = NpChat.Current == null ? null : NpChat.Current.listener;
			switch (Text(message, "cmd"))
			{
			case "joinRoom":
				if (chat != null) chat.OnJoinRoom(new NpChatJoinData { RoomId = Text(message, "roomId"), RoomType = (byte)Number(message, "roomType"), IsNewMember = (int)Number(message, "isNewMember") });
				break;
			case "leaveRoom":
				if (chat != null) chat.OnLeaveRoom(new NpChatLeaveData { RoomId = Text(message, "roomId"), MemberLeft = (uint)Number(message, "memberLeft"), IsDelete = Flag(message, "isDelete"), IsKick = Flag(message, "isKick") });
				break;
			case "message":
				List<NpChatMessageData> messages = new List<NpChatMessageData>();
				foreach (Dictionary<string, object> m in Items(message, "messages"))
				{
					long time = Number(m, "time");
					object option;
					m.TryGetValue("option", out option);
					messages.Add(new NpChatMessageData
					{
						RoomId = Text(m, "roomId"),
						UserId = (uint)Number(m, "userId"),
						Msg = Text(m, "msg"),
						Option = option as Dictionary<string, object>,
						TimeMilliseconds = time,
						Time = DateTimeOffset.FromUnixTimeMilliseconds(time).UtcDateTime,
						IsMsgLog = Flag(m, "isMsgLog"),
					});
				}
				if (chat != null) chat.OnMessage(messages);
				break;
			case "roomList":
				List<NpChatRoomData> rooms = new List<NpChatRoomData>();
				foreach (Dictionary<string, object> room in Items(message, "rooms")) rooms.Add(new NpChatRoomData { RoomId = Text(room, "roomId") });
				if (chat != null) chat.OnGetRoomList(rooms);
				break;
			case "findUser":
				NpVrmpFindUser found = new NpVrmpFindUser();
				object on;
				if (message.TryGetValue("on", out on) && on is IEnumerable ids)
				{
					foreach (object id in ids) found.on.Add(Convert.ToUInt32(id, CultureInfo.InvariantCulture));
				}
				listener.OnFindUser(found);
				break;
			case "error":
				listener.RequestException(new NpVrmpResponse { Body = Body(message) });
				break;
			case "exception":
				listener.OnException(new NpException((int)Number(message, "code"), Text(message, "message")));
				break;
			default:
				if (chat != null) chat.OnResponse(new NpVrmpResponse { Body = Body(message) });
				break;
			}
		}

		static object Body(Dictionary<string, object> message)
		{
			object body;
			return message.TryGetValue("body", out body) ? body : message;
		}

		static string Text(Dictionary<string, object> message, string key)
		{
			object value;
			return message.TryGetValue(key, out value) && value != null ? Convert.ToString(value, CultureInfo.InvariantCulture) : null;
		}

		static long Number(Dictionary<string, object> message, string key)
		{
			object value;
			return message.TryGetValue(key, out value) && value != null ? Convert.ToInt64(value, CultureInfo.InvariantCulture) : 0;
		}

		static bool Flag(Dictionary<string, object> message, string key)
		{
			object value;
			return message.TryGetValue(key, out value) && value is bool b && b;
		}

		static IEnumerable<Dictionary<string, object>> Items(Dictionary<string, object> message, string key)
		{
			object value;
			if (!message.TryGetValue(key, out value) || !(value is IEnumerable items)) yield break;
			foreach (object item in items)
			{
				if (item is Dictionary<string, object> dict) yield return dict;
			}
		}
	}

	public class NpChat
	{
		internal static NpChat Current;

		internal readonly INpChat listener;

		public NpChat(INpChat listener)
		{
			this.listener = listener;
			Current = this;
		}

		void Send(Dictionary<string, object> message)
		{
			if (NpCloud.Current != null) NpCloud.Current.Send(message);
		}

		public void CreateRoom(string name, byte roomType, string msg, Dictionary<string, object> option)
		{
			Send(new Dictionary<string, object> { { "cmd", "createRoom" }, { "name", name }, { "roomType", roomType }, { "msg", msg }, { "option", option } });
		}

		public void JoinRoom(string roomId, string msg, Dictionary<string, object> option)
		{
			Send(new Dictionary<string, object> { { "cmd", "joinRoom" }, { "roomId", roomId }, { "msg", msg }, { "option", option } });
		}

		public void RecconectRoom(string roomId, string msg, Dictionary<string, object> option)
		{
			Send(new Dictionary<string, object> { { "cmd", "reconnectRoom" }, { "roomId", roomId }, { "msg", msg }, { "option", option } });
		}

		public void LeaveRoom(string roomId, uint userId, string msg, Dictionary<string, object> option)
		{
			Send(new Dictionary<string, object> { { "cmd", "leaveRoom" }, { "roomId", roomId }, { "userId", userId }, { "msg", msg }, { "option", option } });
		}

		public void RemoveRoom(string roomId)
		{
			Send(new Dictionary<string, object> { { "cmd", "removeRoom" }, { "roomId", roomId } });
		}

		public void ForceLeaveRoom(string roomId, uint userId)
		{
			Send(new Dictionary<string, object> { { "cmd", "forceLeaveRoom" }, { "roomId", roomId }, { "userId", userId } });
		}

		public void SendMessage(string roomId, string msg, Dictionary<string, object> option, bool ngCheck)
		{
			Send(new Dictionary<string, object> { { "cmd", "sendMessage" }, { "roomId", roomId }, { "msg", msg }, { "option", option }, { "ngCheck", ngCheck } });
		}

		public void GetRoomMsgLog(string roomId, int limit)
		{
			Send(new Dictionary<string, object> { { "cmd", "getRoomMsgLog" }, { "roomId", roomId }, { "limit", limit } });
		}

		public void GetRoomList(NpChatGetRoomListData data)
		{
			Send(new Dictionary<string, object> { { "cmd", "getRoomList" }, { "limit", data.limit }, { "page", data.page }, { "roomListType", data.RoomListType }, { "userId", data.UserId } });
		}
	}
}
