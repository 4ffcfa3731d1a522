using UnityEngine;
using Xunit;

// The chats, from the program's first scene: the world chat (HttpChatSystem) over the game's API to the chat
// controller, and the guild, event and multiplayer chat (ChatSystem) over the Neptune stand-in's TCP chat.
public class ChatTests : IDisposable
{
    // Each test leaves the engine empty and the install signed out, whatever its end.
    public void Dispose()
    {
        EngineHost.Reset();
        NpOAuthController.clearInitialized();
    }

    const string RoomList = "{\"venus_status\":1,\"resData\":{\"210003\":{\"userInfo\":{\"ch\":2},\"channelList\":[{\"ch\":1,\"name\":\"A\"},{\"ch\":2,\"name\":\"B\"}]}}}";

    static string LogReply(string chatList, int status)
    {
        return "{\"venus_status\":1,\"resData\":{\"210002\":{\"status\":" + status + ",\"chatList\":[" + chatList + "]}}}";
    }

    static string Line(int id, string msg)
    {
        return "{\"id\":\"" + id + "\",\"uId\":9,\"m\":\"" + msg + "\",\"nn\":\"Ann\",\"mt\":1}";
    }

    /// <summary>The first scene against a server that signs in user 42 and answers the chat controller as
    /// the test says; returns once signed in.</summary>
    static LocalServer Start(Func<LocalServer.Call, (int, string, int)> chat)
    {
        LocalServer server = new LocalServer(call =>
            call.Path == "/app/LaunchController" ? (200, "{\"userId\":42}", 0)
            : call.Path == "/app/ChatController" || call.Path == "/socket/ShardingOn" ? chat(call)
            : (200, "{\"venus_status\":1,\"resData\":{\"000010\":{}}}", 0));
        TestScene.Load();
        Assert.True(LocalServer.RunUntil(() => APIAgent.Instance.userId == 42));
        return server;
    }

    static string[] Messages(IEnumerable<ChatLogData> log)
    {
        return log.Select(l => l.Msg).ToArray();
    }

    const string Overlay = "UIManager/Root/Overlays/OverlayChat/";
    const string Send = Overlay + "ChatListWrap/Bottom/Message Insert {0}\n" + Overlay + "ChatListWrap/Bottom/Send OnClick\n";

    // An install whose data is in the folder, from the title into the world map against the running server, where the
    // chat overlay's switch opens the chat box once the world map's chat start (ChatManager.Init: the world's rooms and
    // log, the guild's room from the user's guild) has the world's room and the guild's. While the map moves (its events
    // after the start) the overlay disables the switch, so a tap then does nothing and the user taps again.
    static UIManager StartInto(string dataDir)
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
        ClientDataMgr.ResetAll();
        UIManager manager = TestScene.Load();
        TestScene.Tap(manager, "ScreenDownloadTitle OnTapStart\nPopupAgreement OnAgree\n");
        ChatManager chat = Singleton<ChatManager>.Instance;
        Assert.True(LocalServer.RunUntil(() => chat.IsGuildChatActive && chat.GetComponent<HttpChatSystem>().ActiveRoomId != 0));
        for (int tap = 0; tap < 5 && GameObject.Find(Overlay + "ChatListWrap") == null; tap++)
        {
            TestScene.Tap(manager, Overlay + "Switch/On OnClick\n");
        }
        Assert.NotNull(GameObject.Find(Overlay + "ChatListWrap"));
        return manager;
    }

    // The lines that the chat box shows (its list's parts, newest first): "own"/"other" and the text.
    static string[] Shown()
    {
        return UnityEngine.Object.FindObjectsOfType<ListPartChatText>().Where(part => part.gameObject.activeInHierarchy)
            .OrderBy(part => part.CurrentIndex)
            .SelectMany(part => new[] { "Own", "Other" }.Select(wrap => part.transform.Find(wrap)).Where(wrap => wrap.gameObject.activeSelf)
                .Select(wrap => wrap.name + ":" + wrap.Find("Name").GetComponent<UILabel>().text + ":" + wrap.Find("Text").GetComponent<UILabel>().text))
            .ToArray();
    }

    // The world chat (210003, 210002, 210001 over HTTP) and the guild chat (the line socket that /socket/ShardingOn
    // names) against the stand-in server: the lines that one install types into the world map's chat box and sends
    // are shown in another install's chat box at its start, as another's lines, whose icon opens the sender's profile.
    [Fact]
    public void LinesSentFromOneInstallAreShownToAnotherAtItsStart()
    {
        string oldDataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
        string first = Directory.CreateTempSubdirectory("chat-from-").FullName;
        string second = Directory.CreateTempSubdirectory("chat-to-").FullName;
        try
        {
            using GameServer server = new GameServer(GameServer.FreePort(), GameServer.DefaultDataDir);
            using ServerHost host = new ServerHost(server.Port);
            UIManager manager = StartInto(first);
            TestScene.Tap(manager, string.Format(Send, "hello world"));
            Assert.True(LocalServer.RunUntil(() => Shown().FirstOrDefault() == "Own:Player:hello world"));
            TestScene.Tap(manager, Overlay + "ChatListWrap/Tabs/Guild/On OnClick\n" + string.Format(Send, "hello guild") + string.Format(Send, "again"));
            Assert.True(LocalServer.RunUntil(() => Shown().FirstOrDefault() == "Own:Player:again"));
            Application.Quit();

            manager = StartInto(second);
            Assert.True(LocalServer.RunUntil(() => Shown().FirstOrDefault() == "Other:Player:hello world"));
            TestScene.Tap(manager, Overlay + "ChatListWrap/Tabs/Guild/On OnClick\n");
            Assert.True(LocalServer.RunUntil(() => Shown().Take(2).SequenceEqual(new[] { "Other:Player:again", "Other:Player:hello guild" })));

            // The newest line's sender icon opens the sender's profile: its own level and guild (the first install's).
            TestScene.Tap(manager, Overlay + "ChatListWrap/Scroll/Panel/Wrap/ListPartChatText/Other/Icon OnClick\n");
            Transform profile = UIManager.GetWindowLike("PopupUserProfile").transform;
            Assert.Equal(("10", "Morning Star"), (profile.Find("wrap/Main/RankNumber").GetComponent<UILabel>().text, profile.Find("wrap/Guild/Btn/Name").GetComponent<UILabel>().text));
        }
        finally
        {
            EngineHost.Reset();
            NpOAuthController.clearInitialized();
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", oldDataDir);
            ClientDataMgr.ResetAll();
            Directory.Delete(first, true);
            Directory.Delete(second, true);
        }
    }

    // Polling asks for the lines after the last one held and keeps only the new ones; a reply that says
    // the chat is in maintenance stops the polling.
    [Fact]
    public void WorldChatPollingTakesOnlyNewLinesAndStopsForMaintenance()
    {
        using LocalServer server = Start(call => call.Body.Contains("\"210003\"")
            ? (200, RoomList, 0)
            : call.Body.Contains("\"getType\":1")
            ? (200, LogReply(Line(5, "hi") + "," + Line(6, "yo"), 10), 0)
            : (200, LogReply(Line(6, "yo") + "," + Line(7, "new"), 21), 0));
        HttpChatSystem world = Singleton<ChatManager>.Instance.GetComponent<HttpChatSystem>();
        world.GetRoomList();
        Assert.True(LocalServer.RunUntil(() => world.ChatLog.Count == 2));

        world.SetPollingSec(0);
        world.PollingFlg = true;
        Assert.True(LocalServer.RunUntil(() => world.ChatLog.Count == 3));
        Assert.Equal(new[] { "hi", "yo", "new" }, Messages(world.ChatLog));
        Assert.Contains("\"210002\":{\"getType\":3,\"ch\":2,\"id\":6,", server.Calls.Last(c => c.Path == "/app/ChatController").Body);
        Assert.False(Singleton<ChatManager>.Instance.IsHttpPolling);
        int asked = server.Calls.Count;
        LocalServer.RunUntil(() => false, 1500);
        Assert.Equal(asked, server.Calls.Count);
    }

    // A post to the world chat carries the line and the last id held; the reply's refusal note comes first as
    // a system line, then the new lines.
    [Fact]
    public void AWorldChatPostSendsTheLineAndTakesTheRepliedLog()
    {
        using LocalServer server = Start(call => (200, "{\"venus_status\":1,\"resData\":{\"210001\":{\"errMsg\":\"slow down\",\"chatList\":[" + Line(8, "hello") + "]}}}", 0));
        HttpChatSystem world = Singleton<ChatManager>.Instance.GetComponent<HttpChatSystem>();
        world.LastMsgId = 7;

        world.SendMessage(3, new ChatLogData(" hello\n") { Name = "Me", LeaderMonster = 11 });
        Assert.True(LocalServer.RunUntil(() => world.ChatLog.Count == 2));
        Assert.Contains("\"210001\":{\"nickname\":\"Me\",\"leaderMonsterId\":11,\"skinId\":0,\"type\":1,\"message\":\"hello\",\"id\":7,\"ch\":3,", server.Calls.Single(c => c.Path == "/app/ChatController").Body);
        Assert.Equal(new[] { "slow down", "hello" }, Messages(world.ChatLog));
        Assert.Equal(ChatLogData.LogType.SYSTEM, world.ChatLog.Peek().Type);
        Assert.Equal(8, world.LastMsgId);
        Assert.Equal(3, world.ActiveRoomId);
    }

    /// <summary>A chat server that puts the client in the room it asks for and gives two lines of history
    /// (newest first).</summary>
    static LineServer Rooms()
    {
        return new LineServer(m =>
        {
            string room = (string)m["roomId"];
            switch ((string)m["cmd"])
            {
            case "joinRoom":
            case "reconnectRoom":
                return new[] { "{\"cmd\":\"joinRoom\",\"roomId\":\"" + room + "\",\"roomType\":2,\"isNewMember\":0}" };
            case "getRoomMsgLog":
                return new[] { "{\"cmd\":\"message\",\"messages\":[" +
                    "{\"roomId\":\"" + room + "\",\"userId\":9,\"msg\":\"newer\",\"option\":{\"nm\":\"Ann\"},\"time\":2000,\"isMsgLog\":true}," +
                    "{\"roomId\":\"" + room + "\",\"userId\":9,\"msg\":\"older\",\"option\":{\"nm\":\"Ann\"},\"time\":1000,\"isMsgLog\":true}]}" };
            default:
                return new string[0];
            }
        });
    }

    /// <summary>Connects the scene's ChatSystem as user 42 (the port lookup answered with the line server's
    /// port) and joins guild room g1 with its history.</summary>
    static ChatSystem JoinGuild(LineServer chat)
    {
        ChatSystem tcp = Singleton<ChatManager>.Instance.GetComponent<ChatSystem>();
        bool connected = false;
        tcp.Connect(42, () => connected = true);
        Assert.True(LocalServer.RunUntil(() => connected));
        tcp.SetRoomId(ChatSystem.ROOM_TYPE.GUILD, "g1");
        tcp.RoomJoin(ChatSystem.ROOM_TYPE.GUILD, true, room => { });
        Assert.True(LocalServer.RunUntil(() => tcp.GetChatLogList(ChatSystem.ROOM_TYPE.GUILD)?.Count == 2));
        return tcp;
    }

    // A connection that the server drops is made again, and the room is joined again.
    [Fact]
    public void ALostChatConnectionReconnectsAndRejoinsItsRoom()
    {
        using LineServer chat = Rooms();
        using LocalServer server = Start(call => (200, "chat.example:" + chat.Port, 0));
        ChatSystem tcp = JoinGuild(chat);
        Singleton<ChatManager>.Instance.Settings.TCP_RECONNECT_SEC = 0;

        chat.DropClients();
        Assert.True(LocalServer.RunUntil(() => chat.Commands("reconnectRoom").Any()));
        Assert.Equal("g1", (string)chat.Commands("reconnectRoom").Single()["roomId"]);
        Assert.Equal(2, chat.Connections);
        Assert.True(LocalServer.RunUntil(() => tcp.Status == ChatSystem.STATUS.ONLINE));
        Assert.Equal(1, server.Calls.Count(c => c.Path == "/socket/ShardingOn"));
    }

    // The port lookup: an empty answer is asked again up to five more times, then the TCP chats are turned
    // off; a failed request leaves the chat off line at once.
    [Theory]
    [InlineData(200, "", 6, false)]
    [InlineData(500, "oops", 1, true)]
    public void AFailedPortLookupLeavesTheChatOffLine(int status, string reply, int lookups, bool chatsStayOn)
    {
        using LocalServer server = Start(call => (status, reply, 0));
        ChatManager manager = Singleton<ChatManager>.Instance;
        manager.Settings.GuildChatOn = true;
        ChatSystem tcp = manager.GetComponent<ChatSystem>();
        bool connected = false;

        tcp.Connect(42, () => connected = true);
        Assert.True(LocalServer.RunUntil(() => tcp.Status == ChatSystem.STATUS.OFF_LINE));
        Assert.False(connected);
        Assert.Equal(lookups, server.Calls.Count(c => c.Path == "/socket/ShardingOn"));
        Assert.Equal(chatsStayOn, manager.Settings.GuildChatOn);
    }
}
