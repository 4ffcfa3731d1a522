// Stand-in for the HTTP add-on (namespace HTTP): Request (one HTTP call on a worker, polled by isDone), WebSocket
// (a client socket whose messages are handed to the game on the engine's frame loop) and JsonSerializer.Decode.
// Every address is moved onto the settings' server (GAME_SERVER_HOST, on this machine by default), keeping its path.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace HTTP
{
	public class Response
	{
		internal byte[] bytes = new byte[0];

		public string Text { get { return Encoding.UTF8.GetString(bytes); } }
	}

	/// <summary>Settings shared by the requests.</summary>
	public static class SimpleWWW
	{
		/// <summary>Seconds after which an idle kept-alive connection is closed (0: the runtime's default).</summary>
		public static int secTillClose;
	}

	public class Request
	{
		static HttpClient sClient;
		static int sClientIdle = -1;

		/// <summary>One client for all requests, so connections are kept alive; rebuilt when the idle time changes.</summary>
		static HttpClient Client()
		{
			lock (typeof(Request))
			{
				if (sClient == null || sClientIdle != SimpleWWW.secTillClose)
				{
					SocketsHttpHandler handler = new SocketsHttpHandler();
					if (SimpleWWW.secTillClose > 0) handler.PooledConnectionIdleTimeout = TimeSpan.FromSeconds(SimpleWWW.secTillClose);
					sClient = new HttpClient(handler) { Timeout = Timeout.InfiniteTimeSpan };
					sClientIdle = SimpleWWW.secTillClose;
				}
				return sClient;
			}
		}

		readonly string method;
		readonly string uri;
		volatile bool done;

		public Response response;

		/// <summary>Set from the server's settings: a failed look-up of the host is reported as an error, not only warned.</summary>
		public static bool IsReportHostEntryException;

		public Request(string method, string uri)
		{
			this.method = method;
			this.uri = uri;
		}

		public bool isDone { get { return done; } }

		/// <summary>Sends the request on a worker; the three timeouts (milliseconds) bound the whole call together.</summary>
		public void Send(int connectTimeout, int readTimeout, int writeTimeout)
		{
			done = false;
			Task.Run(async () =>
			{
				Response r = new Response();
				try
				{
					using (CancellationTokenSource timeout = new CancellationTokenSource(Math.Max(1, connectTimeout + readTimeout + writeTimeout)))
					using (HttpResponseMessage msg = await Client().SendAsync(new HttpRequestMessage(new HttpMethod(method), NpSettings.Url(uri)), timeout.Token))
						r.bytes = await msg.Content.ReadAsByteArrayAsync(timeout.Token);
				}
				catch (Exception e)
				{
					if (IsReportHostEntryException && e.InnerException is System.Net.Sockets.SocketException se && se.SocketErrorCode == System.Net.Sockets.SocketError.HostNotFound)
						Debug.LogError("HTTP " + method + " " + uri + " host entry failed: " + se.Message);
					else
						Debug.LogWarning("HTTP " + method + " " + uri + " failed: " + e.Message);
				}
				response = r;
				done = true;
			});
		}
	}

	public class WebSocket
	{
		public delegate void TextHandler(string message);
		public delegate void BinaryHandler(byte[] message);

		public event TextHandler OnTextMessageRecv;
		public event BinaryHandler OnBinaryMessageRecv;

		ClientWebSocket mSocket;
		readonly CancellationTokenSource mCancel = new CancellationTokenSource();
		readonly ConcurrentQueue<object> mReceived = new ConcurrentQueue<object>();
		volatile bool mDone;
		int mRetryLimit = 5000;
		int mKeepAlive = 1000;
		int mConnectTimeout = 10000;
		int mSendTimeout = 10000;
		bool mPauseAliveCheck;
		DateTime mLastReceived = DateTime.UtcNow;

		/// <summary>Whether the last connect has settled (opened or failed).</summary>
		public bool isDone { get { return mDone; } }

		public bool isConnected { get { return mSocket != null && mSocket.State == WebSocketState.Open; } }

		/// <summary>Connected, and something came from the server within the retry limit (unless the check is paused).</summary>
		public bool isAlive
		{
			get { return isConnected && (mPauseAliveCheck || (DateTime.UtcNow - mLastReceived).TotalMilliseconds < mRetryLimit); }
		}

		/// <summary>Sets the alive limit and keep-alive interval (milliseconds) and the timeouts (seconds, the master data's
		/// values that NpWWWPlus.SetTimeouts also takes) for the next connect.</summary>
		public void beforeConnectSetting(int retryLimit, int keepAlive, int useNewWebRequest, int connectTimeout, int sendTimeout, int receiveTimeout)
		{
			mRetryLimit = retryLimit;
			mKeepAlive = keepAlive;
			mConnectTimeout = connectTimeout > 0 ? connectTimeout * 1000 : mConnectTimeout;
			mSendTimeout = sendTimeout > 0 ? sendTimeout * 1000 : mSendTimeout;
		}

		public void setPauseAliveCheck(bool pause)
		{
			mPauseAliveCheck = pause;
			mLastReceived = DateTime.UtcNow;
		}

		public void Connect(string url)
		{
			mDone = false;
			mSocket = new ClientWebSocket();
			if (mKeepAlive > 0) mSocket.Options.KeepAliveInterval = TimeSpan.FromMilliseconds(mKeepAlive);
			WebSocketPump.Add(this);
			Task.Run(async () =>
			{
				try
				{
					using (CancellationTokenSource timeout = CancellationTokenSource.CreateLinkedTokenSource(mCancel.Token))
					{
						timeout.CancelAfter(mConnectTimeout);
						await mSocket.ConnectAsync(new Uri("ws" + NpSettings.Url(url).Substring(4)), timeout.Token);
					}
					mLastReceived = DateTime.UtcNow;
				}
				catch (Exception e)
				{
					Debug.LogWarning("WebSocket connect to " + url + " failed: " + e.Message);
				}
				mDone = true;
				if (isConnected) await Receive();
			});
		}

		async Task Receive()
		{
			byte[] buffer = new byte[64 * 1024];
			List<byte> message = new List<byte>();
			try
			{
				while (mSocket.State == WebSocketState.Open)
				{
					WebSocketReceiveResult r = await mSocket.ReceiveAsync(new ArraySegment<byte>(buffer), mCancel.Token);
					if (r.MessageType == WebSocketMessageType.Close) break;
					for (int i = 0; i < r.Count; i++) message.Add(buffer[i]);
					if (!r.EndOfMessage) continue;
					mLastReceived = DateTime.UtcNow;
					byte[] data = message.ToArray();
					message.Clear();
					mReceived.Enqueue(r.MessageType == WebSocketMessageType.Text ? (object)Encoding.UTF8.GetString(data) : data);
				}
			}
			catch (Exception e)
			{
				if (!mCancel.IsCancellationRequested) Debug.LogWarning("WebSocket receive failed: " + e.Message);
			}
		}

		/// <summary>Hands the messages received since the last frame to the game's handlers.</summary>
		internal void Dispatch()
		{
			object msg;
			while (mReceived.TryDequeue(out msg))
			{
				string text = msg as string;
				if (text != null) { if (OnTextMessageRecv != null) OnTextMessageRecv(text); }
				else if (OnBinaryMessageRecv != null) OnBinaryMessageRecv((byte[])msg);
			}
		}

		public void Send(string message) { Send(Encoding.UTF8.GetBytes(message), WebSocketMessageType.Text); }

		public void Send(byte[] message) { Send(message, WebSocketMessageType.Binary); }

		void Send(byte[] data, WebSocketMessageType type)
		{
			if (!isConnected) return;
			try
			{
				using (CancellationTokenSource timeout = CancellationTokenSource.CreateLinkedTokenSource(mCancel.Token))
				{
					timeout.CancelAfter(mSendTimeout);
					mSocket.SendAsync(new ArraySegment<byte>(data), type, true, timeout.Token).GetAwaiter().GetResult();
				}
			}
			catch (Exception e)
			{
				Debug.LogWarning("WebSocket send failed: " + e.Message);
			}
		}

		public void Close()
		{
			WebSocketPump.Remove(this);
			if (mSocket == null) return;
			try
			{
				if (mSocket.State == WebSocketState.Open)
					mSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None).Wait(1000);
			}
			catch (Exception)
			{
				// The peer may already be gone; the socket is dropped either way.
			}
			mCancel.Cancel();
			mSocket.Dispose();
			mSocket = null;
		}
	}

	/// <summary>Runs each frame and hands the open sockets' messages to the game on the main thread.</summary>
	class WebSocketPump : MonoBehaviour
	{
		static readonly List<WebSocket> sockets = new List<WebSocket>();
		static WebSocketPump instance;

		internal static void Add(WebSocket socket)
		{
			if (!sockets.Contains(socket)) sockets.Add(socket);
			if (instance == null) instance = new GameObject("HTTP.WebSocket").AddComponent<WebSocketPump>();
		}

		internal static void Remove(WebSocket socket) { sockets.Remove(socket); }

		void Update()
		{
			foreach (WebSocket s in sockets.ToArray()) s.Dispatch();
		}
	}

	public static class JsonSerializer
	{
		/// <summary>Decodes JSON text: objects to dictionaries, arrays to lists, numbers to double.</summary>
		public static object Decode(string json)
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
				return Convert(doc.RootElement);
		}

		static object Convert(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> d = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject()) d[p.Name] = Convert(p.Value);
					return d;
				case JsonValueKind.Array:
					List<object> l = new List<object>();
					foreach (JsonElement x in e.EnumerateArray()) l.Add(Convert(x));
					return l;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}
