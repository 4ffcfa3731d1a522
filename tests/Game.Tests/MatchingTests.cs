using UnityEngine;
using Xunit;

// Two players matched over the stand-in game server's socket (stubs/GameServer): the game, a new install started
// into the world map as the server's first user, through its own lobby classes, and a second client on its own
// SocketSystem sending the activities as the game's lobby sends them.
public class MatchingTests
{
    /// <summary>The stand-in server and a new install of the game started against it as the user starts it: the
    /// title's tap and the agreement, into the world map (the user, the masters and the socket address from the
    /// server). Dispose stops both and drops the install.</summary>
    internal sealed class NewInstall : IDisposable
    {
        readonly string oldDataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
        readonly string dataDir = Directory.CreateTempSubdirectory("install-").FullName;
        readonly GameServer server;
        readonly ServerHost host;

        public NewInstall()
        {
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
            server = new GameServer(GameServer.FreePort(), GameServer.DefaultDataDir);
            host = new ServerHost(server.Port);
            try
            {
                UIManager manager = TestScene.Load();
                Taps taps = new Taps(new StringReader("ScreenDownloadTitle OnTapStart\nPopupAgreement OnAgree\n"));
                Assert.True(LocalServer.RunUntil(() => taps.Step(manager) != null && !taps.Pending, 60000));
                Assert.Equal("ScreenWorldMap", manager.m_ActiveScreen.name);
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        public void Dispose()
        {
            EngineHost.Reset();
            NpOAuthController.clearInitialized();
            host.Dispose();
            server.Dispose();
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", oldDataDir);
            Directory.Delete(dataDir, true);
        }
    }

    /// <summary>The other player: a second program, the example started as the README starts it (its own data folder,
    /// GAME_SERVER_HOST naming the test's server) with the user's input lines on its standard input; its printed lines
    /// are kept. Dispose stops it and drops its data folder.</summary>
    internal sealed class OtherProgram : IDisposable
    {
        readonly string dataDir = Directory.CreateTempSubdirectory("other-").FullName;
        readonly System.Diagnostics.Process process;
        public readonly System.Collections.Concurrent.ConcurrentQueue<string> Lines = new System.Collections.Concurrent.ConcurrentQueue<string>();

        public OtherProgram(string input, int frames)
        {
            System.Diagnostics.ProcessStartInfo start = new System.Diagnostics.ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Example.dll"));
            start.ArgumentList.Add(frames.ToString());
            start.Environment["GAME_DATA_DIR"] = dataDir;
            process = System.Diagnostics.Process.Start(start);
            process.OutputDataReceived += (sender, line) => { if (line.Data != null) Lines.Enqueue(line.Data); };
            process.ErrorDataReceived += (sender, line) => { if (line.Data != null) Lines.Enqueue(line.Data); };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            process.StandardInput.Write(input);
            process.StandardInput.Close();
        }

        public bool Printed(string text)
        {
            return Lines.Any(line => line.Contains(text));
        }

        public void Dispose()
        {
            if (!process.HasExited)
            {
                process.Kill(true);
            }
            process.WaitForExit();
            Directory.Delete(dataDir, true);
        }
    }

    /// <summary>The second player: a SocketSystem connected as player 2 to socket server 01 of the address, sending JSON
    /// text frames (the game sends MessagePack, as 000401 says).</summary>
    internal static SocketSystem Other(List<JSONObject> heard, SOCKET_INDEX_TYPE type)
    {
        GameObject go = new GameObject("other");
        SocketSystem sockets = go.AddComponent<SocketSystem>();
        sockets.playerID = 2;
        bool connected = false;
        string url = UIUtil.Format(masterDataManager.Instance.userTemporary.m_sSocketUrl, "01") + NpAddrController.GetSocketUrl();
        sockets.SetSocketIOConnection(go, () => connected = true, null, url, false, type);
        Assert.True(LocalServer.RunUntil(() => connected));
        sockets.addReceiveAction(heard.Add);
        return sockets;
    }

    /// <summary>The second player's room, made and entered as a matching popup does (arena 110202 and 110301,
    /// championship 191002 and 191101), waiting for the game's to be paired with it.</summary>
    internal static void OtherEntered(List<JSONObject> heard, string make, string entry)
    {
        SocketSystem other = Other(heard, SOCKET_INDEX_TYPE.FOR_PVP);
        int room = Ask(other, heard, make, new Dictionary<string, object> { { "deckNum", 0 } }).GetInt("roomId", 0);
        Ask(other, heard, entry, new Dictionary<string, object> { { "roomId", room } });
    }

    /// <summary>Sends one activity through the server and waits for its reply.</summary>
    internal static JSONObject Ask(SocketSystem sockets, List<JSONObject> heard, string id, Dictionary<string, object> request)
    {
        Message message = new Message(SendCategory.VIA_SERVER, null, null, sockets.playerID, SOCKET_INDEX_TYPE.NONE);
        message.socketAddActivityList(id, request);
        sockets.AddMessage(message);
        Assert.True(LocalServer.RunUntil(() => heard.Any(m => m[id] != null)));
        return heard.Last(m => m[id] != null)[id];
    }

    // The game makes a multiplayer room as the quest popup does (the socket number from 000402, read from the
    // access's result); a guest joins it: both hear the join with the room's two members, and the host takes
    // the guest into its lobby; then the host starts the quest for both.
    [Fact]
    public void AGuestJoinsTheGamesMultiplayerRoom()
    {
        using NewInstall game = new NewInstall();
        bool made = false;
        string failure = null;
        MultiplayerSystem.Lobby.CreateLobby(1, 0, text => made = true, (title, message) => failure = message);
        Assert.True(LocalServer.RunUntil(() => made || failure != null, 10000));
        Assert.Null(failure);
        Assert.Equal(1, MultiplayerSystem.Instance.SocketNum);
        MultiplayerSystem.Lobby.isCreateLobbySuccess = true;  // as the room's screen (MultiplayerTeam) sets it once shown

        List<JSONObject> heard = new List<JSONObject>();
        SocketSystem guest = Other(heard, SOCKET_INDEX_TYPE.FOR_MULTI);
        JSONObject join = Ask(guest, heard, "120103", new Dictionary<string, object> { { "roomId", MultiplayerSystem.Lobby.GetLobbyID().ToString() }, { "deckNum", "0" } });

        Assert.Equal(new[] { 100001, 2 }, join.GetJSONObject("ruld").list.Select(u => u.GetJSONObject("st").GetInt("ui", 0)));
        Assert.True(LocalServer.RunUntil(() => MultiplayerSystem.Lobby.GetUserIDList().Contains(2)));
        Assert.Equal(MultiplayerSystem.MultiplayerState.LOBBY, MultiplayerSystem.Instance.State);

        // The host starts with the members' picks: both hear the start, with the picked monsters and each its own user info.
        bool started = false;
        MultiplayerSystem.Lobby.RequestStartGame(text => started = true, (title, message) => failure = message, new List<string> { "100001_101", "2_103" });
        Assert.True(LocalServer.RunUntil(() => heard.Any(m => m["120201"] != null) && (started || failure != null)));
        Assert.Null(failure);
        JSONObject start = heard.Last(m => m["120201"] != null);
        Assert.Equal(2, start["020001"]["playerInfo"].GetInt("userId", 0));
        Assert.Equal(100001, masterDataManager.Instance.userDataInfo.UserId);
        Assert.Equal(new[] { (100001, 101), (2, 103) }, start["120201"]["worldStartInfo"]["deck"].list.Select(m => (m.GetInt("ownerUserId", 0), m.GetInt("userMonsterId", 0))));
    }

    // A new install starts into the world map (its masters and user from the server); another player makes a
    // room; the game's room list (PopupMultiplayerJoin's request, read from the access's result) shows it, and
    // the game types its pass into PopupMultiCodeInput: the pass look-up finds the room and the game joins it,
    // on the room's socket server; the host hears the join with both members.
    [Fact]
    public void AGuestFindsAMultiplayerRoomAndJoinsItByItsPass()
    {
        using NewInstall game = new NewInstall();
        List<JSONObject> heard = new List<JSONObject>();
        SocketSystem other = Other(heard, SOCKET_INDEX_TYPE.FOR_MULTI);
        JSONObject made = Ask(other, heard, "120102", new Dictionary<string, object> { { "stageId", "1" }, { "deckNum", "0" }, { "wsNo", 1 } });

        bool listed = false, joined = false;
        string failure = null;
        MultiplayerSystem.Lobby.RequestLobbyList(0, text => listed = true, (title, message) => failure = message);
        Assert.True(LocalServer.RunUntil(() => listed || failure != null));
        Assert.Null(failure);
        LobbyData lobby = MultiplayerSystem.Lobby.GetLobbyList().Single();
        Assert.Equal((made.GetInt("roomId", 0), 2, 1), (lobby.LobbyID, lobby.HostID, lobby.StageID));
        UIManager.ShowModal("PopupMultiCodeInput", new Dictionary<string, object>
        {
            { "deckNum", 0 },
            { "joinSuccess_callBack", (Action<string>)(text => joined = true) },
            { "joinFail_callBack", (Action<string, string>)((title, message) => failure = message) },
        });
        PopupMultiCodeInput popup = null;
        Assert.True(LocalServer.RunUntil(() => (popup = UnityEngine.Object.FindObjectOfType<PopupMultiCodeInput>()) != null));
        popup.transform.Find("Code").GetComponent<UILabel>().text = made.GetString("pass", "");
        popup.OnIDSubmit();

        Assert.True(LocalServer.RunUntil(() => joined || failure != null));
        Assert.Null(failure);
        Assert.Equal(MultiplayerSystem.MultiplayerState.LOBBY, MultiplayerSystem.Instance.State);
        Assert.True(LocalServer.RunUntil(() => heard.Any(m => m["120103"] != null)));  // the host's copy may come after the game's
        JSONObject join = heard.Last(m => m["120103"] != null)["120103"];
        Assert.Equal(new[] { 2, 100001 }, join.GetJSONObject("ruld").list.Select(u => u.GetJSONObject("st").GetInt("ui", 0)));
    }

    // The host makes its room as the user does: a stage's quest popup on the world map, its multiplayer button, the
    // guild room of the mode choice (ModalMultiSelect), whose lobby (MultiplayerTeam) opens on the new room; the host
    // picks two of its monsters into the shared party. The guest, a second program, finds the room in its room search,
    // joins it and picks two of its own; then the host's play button starts the quest with the four picks, and both go
    // into the battle. The host gives the first turn to the guest, whose drag clears the first floor on both sides; the
    // host's drag fells the boss: both reach the quest's result (ModalStageClear) and go back to the world map.
    [Fact]
    public void AHostMakesARoomFromTheQuestPopupAndAGuestJoinsAndBothPlayToTheResult()
    {
        using NewInstall game = new NewInstall();
        UIManager manager = UnityEngine.Object.FindObjectOfType<UIManager>();
        TestScene.Tap(manager, "touch 2\nPopupQuestConfirm StartMultiPlay\nModalMultiSelect BtnSelectGuild\n" +
            "PopupMultiPlayerLobby/Rows/Row2/Monster1 UserSelect\nPopupMultiPlayerLobby/Rows/Row2/Monster2 UserSelect\n");
        Assert.Equal(2, MultiplayerSystem.Lobby.GetStageID());
        MultiplayerTeam room = Assert.IsType<MultiplayerTeam>(UIManager.GetTopModal());

        using OtherProgram guest = new OtherProgram("ScreenDownloadTitle OnTapStart\nPopupAgreement OnAgree\nFooter OnTapMulti\n" +
            "ListPartMultiPlayerJoin Button_WaitPlayer\nPopupMultiPlayerLobby/Rows/Row3/Monster1 UserSelect\n" +
            "PopupMultiPlayerLobby/Rows/Row3/Monster2 UserSelect\ndrag 5 2 4 2\n" + ResultTaps, 3000);
        Assert.True(LocalServer.RunUntil(() => room.PlayerPartyMonster.PlayerMonsters.All(slot => slot.isSetPlayerMonster()), 120000, true), string.Join("\n", guest.Lines));
        Assert.Equal(new[] { (100001, 101), (100001, 102), (100002, 101), (100002, 102) },
            room.PlayerPartyMonster.PlayerMonsters.Select(slot => (slot.GetOwnerUserID(), slot.UserMonsterID)));
        TestScene.Tap(manager, "PlayBtn OnClick\n", true);  // shown once the four slots are filled
        Assert.True(LocalServer.RunUntil(() => manager.m_ActiveScreen?.name == "ScreenBattle" && guest.Printed("active screen ScreenBattle"), 30000, true), string.Join("\n", guest.Lines));
        Assert.Equal(4, masterDataManager.Instance.battleData.battlePlayerMonsterLists.Length);

        TestScene.Tap(manager, "drag 1 2 4 2\n", true, 120000);
        Assert.True(LocalServer.RunUntil(() => UIManager.GetTopModal() is ModalStageClear, 30000, true), UIManager.GetTopModal()?.name);
        TestScene.Tap(manager, ResultTaps, true);
        Assert.True(LocalServer.RunUntil(() => manager.m_ActiveScreen?.name == "ScreenWorldMap", 10000, true));
        Assert.True(LocalServer.RunUntil(() => guest.Lines.ToArray().SkipWhile(line => !line.Contains("modals: ModalStageClear")).Any(line => line.Contains("active screen ScreenWorldMap")), 60000, true), string.Join("\n", guest.Lines));
        Assert.False(guest.Printed("Exception"), string.Join("\n", guest.Lines));
    }

    // The result's taps (EXP, rank, bonus) back to the world map.
    const string ResultTaps = "ModalStageClear DialogTapped\nModalStageClear DialogTapped\nModalStageClear DialogTapped\n" +
        "ModalStageClear DialogTapped\nModalStageClear DialogTapped\n";

    // The lobby's ability board reads a flick as MultiplayerTeam sets its MotionDetector up (its touch area, its flick
    // action, enabled): a swipe to the left, released on the frame after its last move at the same point, is a left
    // flick.
    [Fact]
    public void AFlickOnTheLobbysAbilityBoardTakesTheDirectionOfTheWholeSwipe()
    {
        GameScene.Start();
        MotionDetector board = new GameObject("BrotherAbilityBoard").AddComponent<MotionDetector>();
        Vector3 min = UIManager.Camera.ScreenToWorldPoint(Vector3.zero);
        Vector3 max = UIManager.Camera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0f));
        board.SetTouchArea(min.x, min.y, max.x, max.y);
        bool flicked = false;
        board.RegisterFlickAction(() => flicked = true);
        board.EnableMotion();

        Input.Drag(new[] { new Vector2(500f, 500f), new Vector2(400f, 500f), new Vector2(200f, 500f) });
        GameScene.Frames(5);

        Assert.True(flicked);
        Assert.Equal(MotionDetector.MotionDirection.LEFT, board.Direction);
        EngineHost.Reset();
    }

    // The arena from its map object, as the user taps it, for a user past its tutorial (LOGIN's additionalTutorialStatus)
    // with a full party (010401): the choice's training button changes to the arena's top (110001, 110002), its battle
    // button opens the battle choice, whose random match opens the matching popup, which makes a room and enters it.
    // Another player, a second program started as the README starts it, does the same after it: the server pairs the two
    // rooms and both go into the battle, the game's turn first (its room was made first). Both sides compute the battle
    // from the same seed and moves (each replays the other's drags on its board): the game's two drags wipe the other's
    // party, whose one drag comes between them; the game wins, the other loses, each closes its result (ModalPvPResult)
    // and both go back to the arena.
    [Fact]
    public void TheArenaMatchesTheGameWithAnotherPlayerIntoABattleThatBothPlayToItsEnd()
    {
        using NewInstall game = new NewInstall();
        UIManager manager = UnityEngine.Object.FindObjectOfType<UIManager>();
        const string arena = "touch BattleArena\nPopupArenaSelect GoToBattleArena\nScreenArena OpenNormalArenaPopup\nPopupPvPConfirm StartRandomMatch\n";
        TestScene.Tap(manager, arena, true);
        using OtherProgram other = new OtherProgram("ScreenDownloadTitle OnTapStart\nPopupAgreement OnAgree\n" + arena + "drag 4 2 5 2\nModalPvPResult Hide\n", 3000);
        Assert.True(LocalServer.RunUntil(() => manager.m_ActiveScreen?.name == "ScreenBattle", 60000, true), manager.m_ActiveScreen?.name + " " + UIManager.GetTopModal()?.name);
        Assert.Equal(GameManager.GAME_MODE.GAME_MODE_PVP, GameManager.instance.GameMode);
        Assert.Equal(new[] { 100002 }, PvPSystem.PvPInfo.OtherUserList);

        TestScene.Tap(manager, "drag 4 0 5 0\ndrag 3 1 3 3\n", true, 120000);
        ModalPvPResult result = null;
        Assert.True(LocalServer.RunUntil(() => (result = UIManager.GetTopModal() as ModalPvPResult) != null, 30000, true));
        Assert.True((bool)result.GetData()["IsWin"]);
        TestScene.Tap(manager, "ModalPvPResult Hide\n", true);
        Assert.Equal("ScreenArena", manager.m_ActiveScreen.name);
        Assert.True(LocalServer.RunUntil(() => other.Printed("ModalPvPResult Hide -> screen ScreenArena"), 60000, true), string.Join("\n", other.Lines));
        Assert.False(other.Printed("Exception"), string.Join("\n", other.Lines));
    }

    // The championship from the arena's map object: the choice's championship button changes to its top, whose one
    // request (190001 with the schedule 190002 from yesterday and the match status 190301) gives today's schedule;
    // past its first help page the opening and the set-up of its sub screens run through to their end;
    // its entry (190302) switches to the confirm sub screen, whose battle button matches the game with another
    // player, entered already, into the championship's battle.
    [Fact]
    public void TheChampionshipFromTheMapIntoItsBattle()
    {
        using NewInstall game = new NewInstall();
        UIManager manager = UnityEngine.Object.FindObjectOfType<UIManager>();
        List<JSONObject> heard = new List<JSONObject>();
        OtherEntered(heard, "191002", "191101");
        TestScene.Tap(manager, "touch BattleArena\nPopupArenaSelect GoToChampionship\nModalWebWindow Hide\n");
        ScreenChampionship top = Assert.IsType<ScreenChampionship>(manager.m_ActiveScreen);
        Assert.True(LocalServer.RunUntil(() => top.Status == ScreenChampionship.OpeningStatus.Finish), top.Status.ToString());
        Assert.Equal(DateTime.Now.ToString("yyyyMMdd"), top.DisplayInfo.TodaySchedule.SegmentId);
        Assert.Equal(ScreenChampionship.SubScreen.TOP, top.CurrentSubScreen);
        Assert.False(top.IsButtonPressed);  // its set-up ran through: the buttons take taps
        TestScene.Tap(manager, "ScreenChampionship OnTapHistory\n");  // the record: 190001's userInfo, its entries first
        Assert.True(LocalServer.RunUntil(() => UnityEngine.Object.FindObjectsOfType<ListPartChampionshipSummary>().Any()));
        Assert.Contains("3", UnityEngine.Object.FindObjectsOfType<ListPartChampionshipSummary>()[0].GetComponentsInChildren<UILabel>().Single(l => l.name == "Count").text);
        TestScene.Tap(manager, "ScreenChampionship OnTapTop\n");
        Assert.True(LocalServer.RunUntil(() => top.CurrentSubScreen == ScreenChampionship.SubScreen.TOP && !top.IsButtonPressed));
        TestScene.Tap(manager, "ScreenChampionship OnTapSchedule\nModalWebWindow Hide\n");  // the calendar after its first help: the period's days
        Assert.True(LocalServer.RunUntil(() => UnityEngine.Object.FindObjectsOfType<ListPartChampionshipCalendar>().Count(d => d.transform.Find("Parts").gameObject.activeSelf) == 2));
        Assert.Contains(DateTime.Now.Day.ToString(), UnityEngine.Object.FindObjectsOfType<ListPartChampionshipCalendar>().Select(d => d.transform.Find("Parts/Date").GetComponent<UILabel>().text));
        TestScene.Tap(manager, "ModalChampionshipCalendar Hide\n");
        Assert.True(LocalServer.RunUntil(() => !top.IsButtonPressed));
        TestScene.Tap(manager, "ScreenChampionship OnTapJoin\n");
        Assert.True(LocalServer.RunUntil(() => top.CurrentSubScreen == ScreenChampionship.SubScreen.CONFIRM), top.CurrentSubScreen.ToString());
        TestScene.Tap(manager, "PopupChampionshipCoinHelp Hide\nConfirm OnTapStartBattleButton\n");  // the confirm's battle button
        Assert.True(LocalServer.RunUntil(() => manager.m_ActiveScreen?.name == "ScreenBattle", 30000), manager.m_ActiveScreen?.name + " " + UIManager.GetTopModal()?.name);
        Assert.Equal(PvPInfomation.PvPType.CHAMPIONSHIP, PvPSystem.PvPInfo.CurrentPvPType);
        Assert.Equal(new[] { 2 }, PvPSystem.PvPInfo.OtherUserList);
    }
}
