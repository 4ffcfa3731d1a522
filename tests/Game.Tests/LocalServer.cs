using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using UnityEngine;

/// <summary>Points GAME_SERVER_HOST (every server address of the stand-ins) at a loopback port until disposed.</summary>
public sealed class ServerHost : IDisposable
{
    readonly string oldHost = Environment.GetEnvironmentVariable("GAME_SERVER_HOST");

    public ServerHost(int port)
    {
        Environment.SetEnvironmentVariable("GAME_SERVER_HOST", "127.0.0.1:" + port);
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("GAME_SERVER_HOST", oldHost);
    }
}

/// <summary>
/// The game's server for one test: an HTTP listener on a free loopback port that GAME_SERVER_HOST points
/// at while it runs. Each request (path and body) is kept and answered by the test's handler; Dispose
/// stops the listener and puts the setting back.
/// </summary>
public sealed class LocalServer : IDisposable
{
    public sealed class Call
    {
        public string Path;
        public string Body;
        public Dictionary<string, string> Headers = new Dictionary<string, string>();
    }

    readonly HttpListener listener = new HttpListener();
    readonly Func<Call, (int status, string text, int delayMs)> handler;
    readonly ServerHost host;
    public readonly ConcurrentQueue<Call> Calls = new ConcurrentQueue<Call>();
    public readonly int Port = FreePort();

    public LocalServer(Func<Call, (int status, string text, int delayMs)> handler)
    {
        this.handler = handler;
        listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
        listener.Start();
        host = new ServerHost(Port);
        Task.Run(Serve);
    }

    public static int FreePort()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = await listener.GetContextAsync(); }
            catch (Exception) { return; }
            _ = Task.Run(async () =>
            {
                Call call = new Call { Path = context.Request.Url.AbsolutePath };
                using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) call.Body = WebUtility.UrlDecode(reader.ReadToEnd());
                foreach (string key in context.Request.Headers.AllKeys) call.Headers[key] = context.Request.Headers[key];
                Calls.Enqueue(call);
                var (status, text, delayMs) = handler(call);
                try
                {
                    if (delayMs > 0) await Task.Delay(delayMs);
                    byte[] bytes = Encoding.UTF8.GetBytes(text);
                    context.Response.StatusCode = status;
                    context.Response.ContentLength64 = bytes.Length;
                    await context.Response.OutputStream.WriteAsync(bytes);
                    context.Response.Close();
                }
                catch (Exception) { /* the client gave up (a timeout test) or the listener stopped */ }
            });
        }
    }

    /// <summary>Runs frames of the engine until the condition holds or about five seconds have passed; paced, at the
    /// program's 30 frames a second (as example's Program runs them), so that another program keeps step with it.</summary>
    public static bool RunUntil(Func<bool> condition, int maxMs = 5000, bool paced = false)
    {
        System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
        for (int frame = 1; !condition(); frame++)
        {
            if (watch.ElapsedMilliseconds > maxMs) return false;
            EngineHost.RunFrame(1f / 30f);
            Thread.Sleep(paced ? Math.Max(0, frame * 1000 / 30 - (int)watch.ElapsedMilliseconds) : 2);
        }
        return true;
    }

    public void Dispose()
    {
        listener.Stop();
        listener.Close();
        host.Dispose();
    }
}

/// <summary>The program's first scene, freshly loaded for a test that talks to the game's server.</summary>
public static class TestScene
{
    public static UIManager Load()
    {
        EngineHost.Reset();
        NpOAuthController.clearInitialized();
        // A new process reads the saved preferences afresh from its own data folder (TeldevoPrefs keeps what it has
        // read in a static buffer and its folder in a static path; DataAgent the sub-tutorials' steps).
        DataAgent.DestoryDataAgent();
        System.Reflection.BindingFlags statics = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
        ((System.Collections.IDictionary)typeof(TeldevoPrefs).GetField("m_saveDataBuffer", statics).GetValue(null)).Clear();
        typeof(TeldevoPrefs).GetField("m_rootPath", statics).SetValue(null, null);
        return FirstScene.Load();
    }

    /// <summary>The active component of the type (an open window's script), else null.</summary>
    public static T Open<T>() where T : Component
    {
        return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.gameObject.activeInHierarchy);
    }

    /// <summary>Gives the running scene the user's taps (example's input lines, one a line) and waits until the
    /// last one's outcome; every line must be tapped. Paced, the frames run at the program's pace (RunUntil).</summary>
    public static void Tap(UIManager manager, string lines, bool paced = false, int maxMs = 90000)
    {
        Taps taps = new Taps(new StringReader(lines));
        List<string> reports = new List<string>();
        Xunit.Assert.True(LocalServer.RunUntil(() =>
        {
            string report = taps.Step(manager);
            if (report != null) reports.Add(report);
            return report != null && !taps.Pending;
        }, maxMs, paced), string.Join("\n", reports));
        Xunit.Assert.DoesNotContain(reports, r => r.StartsWith("not tapped"));
    }
}

/// <summary>
/// The chat server for one test: a TCP listener on a free loopback port that takes lines of JSON (the
/// Neptune stand-in's chat protocol), keeps them, and sends back the lines the test's handler gives.
/// DropClients closes the open connections; Dispose stops the listener.
/// </summary>
public sealed class LineServer : IDisposable
{
    readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
    readonly Func<JsonObject, IEnumerable<string>> handler;
    readonly ConcurrentBag<TcpClient> clients = new ConcurrentBag<TcpClient>();
    public readonly ConcurrentQueue<JsonObject> Received = new ConcurrentQueue<JsonObject>();
    public int Connections;

    public LineServer(Func<JsonObject, IEnumerable<string>> handler)
    {
        this.handler = handler;
        listener.Start();
        Task.Run(Accept);
    }

    public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

    async Task Accept()
    {
        while (true)
        {
            TcpClient client;
            try { client = await listener.AcceptTcpClientAsync(); }
            catch (Exception) { return; }
            Interlocked.Increment(ref Connections);
            clients.Add(client);
            _ = Task.Run(async () =>
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    StreamReader reader = new StreamReader(stream, Encoding.UTF8);
                    StreamWriter writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
                    string line;
                    while ((line = await reader.ReadLineAsync()) != null)
                    {
                        JsonObject message = JsonNode.Parse(line).AsObject();
                        Received.Enqueue(message);
                        foreach (string reply in handler(message)) await writer.WriteLineAsync(reply);
                    }
                }
                catch (Exception) { /* dropped by the test or at its end */ }
            });
        }
    }

    public IEnumerable<JsonObject> Commands(string cmd)
    {
        return Received.Where(m => (string)m["cmd"] == cmd);
    }

    public void DropClients()
    {
        foreach (TcpClient client in clients) client.Dispose();
    }

    public void Dispose()
    {
        listener.Stop();
        DropClients();
    }
}

/// <summary>
/// The game's socket server for one test: a WebSocket listener on a free loopback port (GAME_SERVER_HOST points
/// at it while it runs, as the WebSocket stand-in connects to the settings' server) that keeps the text
/// frames it gets (and the query of the address asked for) and answers each with the frames the test's
/// handler gives, after answering the opening handshake as late as the test says; Say sends a frame to the
/// connected client. Dispose stops it.
/// </summary>
public sealed class SocketPeer : IDisposable
{
    readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
    readonly Func<string, IEnumerable<string>> handler;
    readonly SemaphoreSlim sending = new SemaphoreSlim(1);
    System.Net.WebSockets.WebSocket socket;
    TcpClient client;
    public readonly ConcurrentQueue<string> Received = new ConcurrentQueue<string>();
    public string Query;

    readonly int handshakeDelayMs;
    readonly ServerHost host;

    public SocketPeer(Func<string, IEnumerable<string>> handler, int handshakeDelayMs = 0)
    {
        this.handler = handler;
        this.handshakeDelayMs = handshakeDelayMs;
        listener.Start();
        host = new ServerHost(((IPEndPoint)listener.LocalEndpoint).Port);
        Task.Run(Serve);
    }

    public string Url { get { return "ws://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/socket?p={0}&n={1}&r={2}&c={3}"; } }

    async Task Serve()
    {
        while (true)
        {
            TcpClient next;
            try { next = await listener.AcceptTcpClientAsync(); }
            catch (Exception) { return; }
            _ = Task.Run(() => Talk(next));
        }
    }

    // One connection: a WebSocket opening handshake (RFC 6455) makes it the socket; any other request (the
    // game's API calls, which go to the same server) is answered 404.
    async Task Talk(TcpClient connection)
    {
        try
        {
            NetworkStream stream = connection.GetStream();
            string head = "";
            byte[] one = new byte[1];
            while (!head.EndsWith("\r\n\r\n") && await stream.ReadAsync(one) == 1) head += (char)one[0];
            string key = head.Split("\r\n").FirstOrDefault(l => l.StartsWith("Sec-WebSocket-Key:", StringComparison.OrdinalIgnoreCase));
            if (key == null)
            {
                await stream.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 404 Not Found\r\nContent-Length: 0\r\nConnection: close\r\n\r\n"));
                connection.Dispose();
                return;
            }
            client = connection;
            string target = head.Split(' ')[1];
            Query = target.Substring(target.IndexOf('?'));
            await Task.Delay(handshakeDelayMs);
            string accept = Convert.ToBase64String(System.Security.Cryptography.SHA1.HashData(Encoding.ASCII.GetBytes(key.Substring(18).Trim() + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
            await stream.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: " + accept + "\r\n\r\n"));
            socket = System.Net.WebSockets.WebSocket.CreateFromStream(stream, true, null, TimeSpan.Zero);
            byte[] buffer = new byte[64 * 1024];
            while (socket.State == System.Net.WebSockets.WebSocketState.Open)
            {
                System.Net.WebSockets.WebSocketReceiveResult r = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                if (r.MessageType == System.Net.WebSockets.WebSocketMessageType.Close) break;
                string text = Encoding.UTF8.GetString(buffer, 0, r.Count);
                Received.Enqueue(text);
                foreach (string reply in handler(text)) await Say(reply);
            }
        }
        catch (Exception) { /* the listener stopped at the test's end */ }
    }

    public async Task Say(string text)
    {
        await sending.WaitAsync();
        try { await socket.SendAsync(Encoding.UTF8.GetBytes(text), System.Net.WebSockets.WebSocketMessageType.Text, true, CancellationToken.None); }
        finally { sending.Release(); }
    }

    public void Dispose()
    {
        listener.Stop();
        if (client != null) client.Dispose();
        host.Dispose();
    }
}

/// <summary>A test class whose every test runs a new install: a data folder of its own, set while the test runs; then
/// the setting goes back first, so the engine's reset reloads the player prefs from the usual folder.</summary>
public abstract class NewDataFolderTest : IDisposable
{
    readonly string oldDataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
    readonly string dataDir;

    protected NewDataFolderTest(string prefix)
    {
        dataDir = Directory.CreateTempSubdirectory(prefix).FullName;
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
    }

    public virtual void Dispose()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", oldDataDir);
        EngineHost.Reset();
        NpOAuthController.clearInitialized();
        Directory.Delete(dataDir, true);
    }
}
