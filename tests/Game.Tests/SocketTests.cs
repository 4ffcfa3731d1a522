using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// The game's sockets (SocketSystem over MultiplayerSocketConnection and the HTTP add-on's WebSocket), as the
// multiplayer and PvP screens use them, against a local socket server.
public class SocketTests : IDisposable
{
    // Each test leaves the engine empty and the install signed out, whatever its end.
    public void Dispose()
    {
        EngineHost.Reset();
        NpOAuthController.clearInitialized();
    }

    /// <summary>Loads the first scene, signs in, and takes the socket server's address and timings from the
    /// game's API (the address is the local socket server's; the timings as the test gives them).</summary>
    static void TakeSocketSettings(SocketPeer peer, string timings)
    {
        string reply = "{\"venus_status\":1,\"resData\":{\"000401\":{\"socketUrl\":\"" + peer.Url + "\"," + timings + "}}}";
        using (LocalServer server = new LocalServer(call =>
            call.Path == "/app/LaunchController" ? (200, "{\"userId\":42}", 0)
            : call.Body.Contains("\"000401\"") ? (200, reply, 0)
            : (200, "{\"venus_status\":1,\"resData\":{\"000010\":{}}}", 0)))
        {
            TestScene.Load();
            Assert.True(LocalServer.RunUntil(() => APIAgent.Instance.userId == 42));
            APIAgent.Instance.Access(APIAccessId.ID.SYSTEM_GET_SOKET_SERVER_URL);
            Assert.True(LocalServer.RunUntil(() => masterDataManager.Instance.userTemporary.m_sSocketUrl == peer.Url));
        }
    }

    /// <summary>Takes the socket settings, then connects a SocketSystem to the address as player 42 in text
    /// (JSON) mode, as the multiplayer screens do.</summary>
    static SocketSystem Connect(SocketPeer peer, int timeOutSec = 30)
    {
        TakeSocketSettings(peer, "\"multiTime\":{\"timeOutSec\":" + timeOutSec + "}");
        GameObject go = new GameObject("socket");
        SocketSystem sockets = go.AddComponent<SocketSystem>();
        sockets.playerID = 42;
        bool connected = false;
        sockets.SetSocketIOConnection(go, () => connected = true, null, masterDataManager.Instance.userTemporary.m_sSocketUrl, false, SOCKET_INDEX_TYPE.FOR_MULTI);
        Assert.True(LocalServer.RunUntil(() => connected));
        sockets.addCheckResponse();
        return sockets;
    }

    static JsonObject Msg(string frame)
    {
        return JsonNode.Parse(frame)["content"]["msg"].AsObject();
    }

    static IEnumerable<JsonObject> Stage(SocketPeer peer, string stage)
    {
        return peer.Received.Where(f => f.StartsWith("{")).Select(Msg).Where(m => (string)m["re"] == stage);
    }

    // The sender's message (SYN) is confirmed by the receiver's ACK: the sender answers SYN-ACK and its
    // message succeeds.
    [Fact]
    public void AMessageToAPlayerSucceedsWhenThePlayerAcknowledgesIt()
    {
        using SocketPeer peer = new SocketPeer(frame =>
        {
            JsonObject msg = Msg(frame);
            return (string)msg["re"] == "SYN"
                ? new[] { "{\"re\":\"ACK\",\"id\":" + (int)msg["id"] + ",\"create\":42,\"from\":9}" }
                : new string[0];
        });
        SocketSystem sockets = Connect(peer);
        bool sent = false;
        Message message = new Message(SendCategory.FROM_SENDER, () => sent = true, null, 42, SOCKET_INDEX_TYPE.NONE);
        message.SetUserList(new List<int> { 9 });
        message.socketAddToList(9);
        message.socketAddDataList("text", "hi");

        sockets.AddMessage(message);
        Assert.True(LocalServer.RunUntil(() => sent && Stage(peer, "SYN-ACK").Any()));
        Assert.Equal("?p=42&n=0&r=true&c=jsonstr", peer.Query);
        JsonObject syn = Stage(peer, "SYN").First();
        Assert.Equal("hi", (string)syn["text"]);
        Assert.Equal(42, (int)syn["create"]);
        Assert.Equal("9", (string)JsonNode.Parse(peer.Received.First())["content"]["to"][0]);
        Assert.Equal(9, (int)Stage(peer, "SYN-ACK").Single()["create"]);
        Assert.True(LocalServer.RunUntil(() => sockets.MessageList.Count == 0));
    }

    // A message that nobody acknowledges fails after its timeout, naming the players that didn't answer.
    [Fact]
    public void AMessageNobodyAcknowledgesFailsAfterItsTimeout()
    {
        using SocketPeer peer = new SocketPeer(frame => new string[0]);
        SocketSystem sockets = Connect(peer, 1);
        List<int> missing = null;
        Message message = new Message(SendCategory.FROM_SENDER, null, users => missing = users, 42, SOCKET_INDEX_TYPE.FOR_MULTI);
        message.SetUserList(new List<int> { 9, 10 });

        sockets.AddMessage(message);
        Assert.True(LocalServer.RunUntil(() => missing != null));
        Assert.Equal(new[] { 9, 10 }, missing);
        Assert.Empty(sockets.MessageList);
    }

    // Another player's SYN is answered once with an ACK to that player (a repeat is dropped); its SYN-ACK
    // ends the exchange.
    [Fact]
    public void AnotherPlayersMessageIsAcknowledgedOnceUntilItsSynAck()
    {
        using SocketPeer peer = new SocketPeer(frame => new string[0]);
        SocketSystem sockets = Connect(peer);
        const string syn = "{\"re\":\"SYN\",\"id\":5,\"create\":9,\"from\":9}";

        peer.Say(syn).Wait(1000);
        peer.Say(syn).Wait(1000);
        Assert.True(LocalServer.RunUntil(() => Stage(peer, "ACK").Any()));
        LocalServer.RunUntil(() => false, 300);
        JsonObject ack = Stage(peer, "ACK").Single();
        Assert.Equal(5, (int)ack["id"]);
        Assert.Equal(9, (int)ack["create"]);
        Assert.Single(sockets.MessageList);

        peer.Say("{\"re\":\"SYN-ACK\",\"id\":5,\"create\":42,\"from\":9}").Wait(1000);
        Assert.True(LocalServer.RunUntil(() => sockets.MessageList.Count == 0));
    }

    // A first attempt that finds no server, then one that connects: the message goes out on the connection
    // that came up.
    [Fact]
    public void AMessageGoesOutOnAConnectionMadeAfterAFailedAttempt()
    {
        using SocketPeer peer = new SocketPeer(frame => new string[0]);
        TakeSocketSettings(peer, "\"multiTime\":{\"timeOutSec\":30}");
        GameObject go = new GameObject("socket");
        SocketSystem sockets = go.AddComponent<SocketSystem>();
        sockets.playerID = 42;
        bool failed = false, connected = false;
        using (new ServerHost(LocalServer.FreePort()))  // a port where no server listens
        {
            sockets.SetSocketIOConnection(go, null, () => failed = true, masterDataManager.Instance.userTemporary.m_sSocketUrl, false, SOCKET_INDEX_TYPE.FOR_MULTI);
            Assert.True(LocalServer.RunUntil(() => failed));
        }
        sockets.SetSocketIOConnection(go, () => connected = true, null, masterDataManager.Instance.userTemporary.m_sSocketUrl, false, SOCKET_INDEX_TYPE.FOR_MULTI);
        Assert.True(LocalServer.RunUntil(() => connected));
        Message message = new Message(SendCategory.FROM_SENDER, null, null, 42, SOCKET_INDEX_TYPE.NONE);
        message.SetUserList(new List<int> { 9 });

        sockets.AddMessage(message);
        Assert.True(LocalServer.RunUntil(() => Stage(peer, "SYN").Any()));
    }

    [Fact]
    public void TheServersPingIsAnsweredWithAPong()
    {
        using SocketPeer peer = new SocketPeer(frame => new string[0]);
        SocketSystem sockets = Connect(peer);
        List<JSONObject> heard = new List<JSONObject>();
        sockets.addReceiveAction(heard.Add);

        peer.Say("VESS:PING").Wait(1000);
        Assert.True(LocalServer.RunUntil(() => peer.Received.Contains("VESS:PONG")));
        Assert.Empty(heard);
    }

    // The connect timeout is the master data's (seconds): a server that answers the handshake in a fifth of
    // a second is waited for.
    [Fact]
    public void ASlowHandshakeWithinTheConnectTimeoutConnects()
    {
        using SocketPeer peer = new SocketPeer(frame => new string[0], 200);
        SocketSystem sockets = Connect(peer);

        Assert.True(sockets.IsConnected);
    }

    // The arena connects to its socket server with the PvP timings and, once the match uses the timeout,
    // checks that it is alive (a check to itself every keep-alive interval).
    [Fact]
    public void TheArenaConnectsToItsSocketServerAndChecksItIsAlive()
    {
        using SocketPeer peer = new SocketPeer(frame => new string[0]);
        TakeSocketSettings(peer, "\"pvpTime\":{\"hostKeepAliveSec\":0.2}");
        masterDataManager.Instance.userDataInfo = new userData { UserId = 42 };  // as the login leaves it
        PvPSystem.PvPInfo.CurrentPvPType = PvPInfomation.PvPType.BATTLE_ARENA;
        PvPSystem.Instance.socketConnectURL = masterDataManager.Instance.userTemporary.m_sSocketUrl;
        string failure = null;

        PvPSystem.Instance.StartSocketConnection((title, message) => failure = message);
        Assert.True(LocalServer.RunUntil(() => PvPSystem.PvPInfo.MyStatus.IsConnect));
        Assert.Equal("?p=42&n=0&r=true&c=jsonstr", peer.Query);
        Assert.Empty(peer.Received);

        PvPSystem.Instance.TimeOutContorller.UseTimeOut();  // as the match does once it has loaded
        Assert.True(LocalServer.RunUntil(() => peer.Received.Count(f => (int?)Msg(f)["M"] == 1) >= 2));
        JsonNode check = JsonNode.Parse(peer.Received.First());
        Assert.Equal("42", (string)check["content"]["to"][0]);
        Assert.Null(failure);
    }

    // An arena connection that fails reports the disconnect to the caller and drops the match's information.
    [Fact]
    public void AnArenaConnectionThatFailsIsReportedAndDropsTheMatch()
    {
        using SocketPeer peer = new SocketPeer(frame => new string[0]);
        TakeSocketSettings(peer, "\"pvpTime\":{}");
        masterDataManager.Instance.userDataInfo = new userData { UserId = 42 };
        PvPSystem.PvPInfo.CurrentPvPType = PvPInfomation.PvPType.BATTLE_ARENA;
        PvPSystem.Instance.socketConnectURL = peer.Url;
        string failure = null;

        using (new ServerHost(LocalServer.FreePort()))  // a port where no server listens
        {
            PvPSystem.Instance.StartSocketConnection((title, message) => failure = message);
            Assert.True(LocalServer.RunUntil(() => failure != null));
        }
        Assert.Equal(UIManager.LocalizeKey("ERROR_DISCONNECT_SOCKET_SERVER", null), failure);
        Assert.Null(PvPSystem.realPvPInfoInstance);
        Assert.False(PvPSystem.isSocketActive());
    }

    [Fact]
    public void AConnectionToNoServerReportsItsFailure()
    {
        TestScene.Load();
        GameObject go = new GameObject("socket");
        SocketSystem sockets = go.AddComponent<SocketSystem>();
        bool failed = false;
        using (new ServerHost(LocalServer.FreePort()))  // a port where no server listens
        {
            sockets.SetSocketIOConnection(go, null, () => failed = true, "ws://127.0.0.1/socket?p={0}", false, SOCKET_INDEX_TYPE.NONE);
            Assert.True(LocalServer.RunUntil(() => failed));
        }
        Assert.False(sockets.IsConnected);
    }
}
