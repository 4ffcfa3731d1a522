using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// The guild's server calls, run from the program's own start (the title signs in first).
public class GuildTests : IDisposable
{
    readonly string oldDataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");

    public void Dispose()
    {
        EngineHost.Reset();
        NpOAuthController.clearInitialized();
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", oldDataDir);
        ClientDataMgr.ResetAll();
    }

    // A new install against the stand-in server, past the title and the terms into the world map.
    static UIManager ToTheWorldMap()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Directory.CreateTempSubdirectory("GuildTests-").FullName);
        ClientDataMgr.ResetAll();
        UIManager manager = TestScene.Load();
        TestScene.Tap(manager, "ScreenDownloadTitle OnTapStart\nPopupAgreement OnAgree\n");
        return manager;
    }

    // The stand-in server on the data folders (while the test runs) and a new install of the program in its world map.
    sealed class World : IDisposable
    {
        readonly GameServer server;
        readonly ServerHost host;
        public readonly UIManager Manager;

        public World(string dataDir)
        {
            server = new GameServer(GameServer.FreePort(), dataDir);
            host = new ServerHost(server.Port);
            Manager = ToTheWorldMap();
        }

        public void Dispose()
        {
            host.Dispose();
            server.Dispose();
        }
    }

    // A data folder of the stand-in server before its usual data.
    static string Before(string folder)
    {
        return Path.Combine(Path.GetDirectoryName(GameServer.DefaultDataDir.TrimEnd('/', '\\'))!, folder) + Path.PathSeparator + GameServer.DefaultDataDir;
    }

    public class Client : MonoBehaviour
    {
        public readonly List<string> Got = new List<string>();
        void Ok() { Got.Add("ok"); }
        void Err(APIAccessCallbackArgument arg) { Got.Add("error"); }
    }

    const string Guild = "{\"gdId\":7,\"gdName\":\"Seven\",\"gdComm\":\"hi\",\"mCnt\":2,\"mMax\":30,\"joinReqCnt\":3}";
    const string Members = "{\"memberList\":[{\"userId\":42,\"name\":\"me\",\"role\":1,\"lv\":20},{\"userId\":43,\"name\":\"you\",\"role\":0,\"lv\":9}]}";

    // A server that signs in user 42 and answers the guild's info and members, echoing the request
    // (reqData) as the game's server does for these ids.
    static string Reply(LocalServer.Call call)
    {
        if (!call.Body.Contains("\"220001\"")) return "{\"venus_status\":1,\"resData\":{}}";
        return "{\"venus_status\":1,\"resData\":{\"220001\":" + Guild + ",\"220002\":" + Members + "},\"reqData\":" + Activities(call.Body) + "}";
    }

    static string Activities(string body)
    {
        return body.Substring(body.IndexOf("activityList=") + "activityList=".Length).Split('&')[0];
    }

    static LocalServer SignIn()
    {
        LocalServer server = new LocalServer(call =>
            call.Path == "/app/LaunchController" ? (200, "{\"userId\":42}", 0) : (200, Reply(call), 0));
        TestScene.Load();
        Assert.True(LocalServer.RunUntil(() => APIAgent.Instance.userId == 42 && !APIAgent.Instance.IsActive()));
        // The user's info (as the start's user info reply gives it) names the guild.
        userData user = new userData(new JSONObject("{\"playerInfo\":{\"userId\":42,\"guild\":{\"id\":7,\"name\":\"Seven\",\"role\":1}}}"));
        masterDataManager.Instance.userDataInfo = user;
        Singleton<GuildManager>.Instance.SetMyGuildPartial(user.GuildId, user.GuildName, user.GuildRole, user.GuildLeaderMonster);
        return server;
    }

    static Client Ask(bool isSelf)
    {
        Client client = new GameObject("client").AddComponent<Client>();
        APIAccessParameter param = new APIAccessParameter();
        param.m_parameterDictionary = new Dictionary<string, object>
            { { "gdId", 7 }, { "isSelf", isSelf }, { "addMLReq", true }, { "addALReq", false } };
        Assert.True(APIAgent.Instance.Access(APIAccessId.ID.GUILD_INFO, client, "Ok", "Err", param));
        Assert.True(LocalServer.RunUntil(() => client.Got.Count > 0));
        return client;
    }

    // The guild top (as the footer's guild button opens it for a user in a guild) asks for its guild's info
    // with the members (addMLReq) and activity log (addALReq), as itself; the reply fills the guild it shows,
    // its join request badge, and the member widgets around its hall, with the user's own role.
    [Fact]
    public void TheGuildTopsInfoIsSentWithItsParametersAndItsReplyFillsTheMembers()
    {
        using LocalServer server = SignIn();
        GuildManager guild = Singleton<GuildManager>.Instance;
        GuildManager.ShowGuildTop();
        Assert.True(LocalServer.RunUntil(() => UnityEngine.Object.FindObjectsOfType<WidgetGuildMember>().Any(w => w.UserId != 0)));

        JsonObject sent = JsonNode.Parse(Activities(server.Calls.Single(c => c.Body.Contains("\"220001\"")).Body))!.AsObject();
        Assert.Equal("7", sent["220001"]!["gdId"]!.ToString());
        Assert.Equal("1", sent["220001"]!["isSelf"]!.ToString());
        Assert.Equal("7", sent["220002"]!["gdId"]!.ToString());
        Assert.NotNull(sent["220009"]);
        Assert.Equal("Seven", guild.GetMyGuild().GuildName);
        Assert.Equal(3, guild.OtherJoinReqCntForMyGuild);
        Assert.Equal(new[] { 42, 43 }, UnityEngine.Object.FindObjectsOfType<WidgetGuildMember>().Select(w => w.UserId).Where(id => id != 0).OrderBy(id => id));
        Assert.Equal(GuildMemberData.ROLE.LEADER, guild.GetSelfRole());
    }

    // A guild's profile (PopupGuildProfile) asks for it not as itself: the reply fills the other guild
    // and its members, and leaves the user's own guild as it was.
    [Fact]
    public void AnotherGuildsInfoFillsTheOtherGuildAndLeavesTheUsersOwn()
    {
        using LocalServer server = SignIn();
        GuildManager guild = Singleton<GuildManager>.Instance;
        guild.ClearMyGuildMemberList();
        Assert.Equal(new[] { "ok" }, Ask(false).Got);

        Assert.Equal("Seven", guild.GetOtherGuild().GuildName);
        Assert.Equal(2, guild.GetOtherGuildMembers().Count);
        Assert.Equal(GuildData.INIT_TYPE.PARTIAL, guild.GetMyGuild().InitType);
        Assert.Empty(guild.GetMyGuildMembers(true));
    }

    // The leader breaks the guild up from the guild menu: its confirm sends GUILD_BREAK_UP for the guild,
    // and the reply leaves the user without a guild.
    [Fact]
    public void TheMenusBreakUpConfirmSendsItAndTheReplyLeavesTheGuild()
    {
        using LocalServer server = SignIn();
        UIManager.ShowModal("PopupGuildMenu", new Dictionary<string, object>(), null);
        Assert.True(LocalServer.RunUntil(() => UIManager.GetWindowLike("PopupGuildMenu") != null));
        ((PopupGuildMenu)UIManager.GetWindowLike("PopupGuildMenu")).OnTapButtons((int)GuildMemberData.PERMISSION.GUILD_BREAKUP);
        Assert.True(LocalServer.RunUntil(() => UIManager.GetWindowLike("PopupGuildLeaveConfirm") != null));
        ((PopupGuildLeaveConfirm)UIManager.GetWindowLike("PopupGuildLeaveConfirm")).BtnYes();

        Assert.True(LocalServer.RunUntil(() => !Singleton<GuildManager>.Instance.IsInGuild()));
        JsonObject sent = JsonNode.Parse(Activities(server.Calls.Single(c => c.Body.Contains("\"220108\"")).Body))!.AsObject();
        Assert.Equal("7", sent["220108"]!["gdId"]!.ToString());
    }

    // From the world map: the footer's guild tab opens the guild's entrance, whose war banner (open to a member while
    // the stand-in server's war takes entries) changes to the war screen; its top (GUILD_WAR_TOP) names the user's
    // guild on the screen's plate, and its map comes to rest (free: its forts take touches).
    [Fact]
    public void TheFootersGuildEntranceOpensTheWarWithTheServersTop()
    {
        using World world = new World(GameServer.DefaultDataDir);
        TestScene.Tap(world.Manager, "Footer ChangeToGuildTop\nPopupGuildList OnTapGuildWar\n");

        ScreenGuildWar war = Assert.IsType<ScreenGuildWar>(world.Manager.m_ActiveScreen);
        Assert.Equal("Morning Star", war.transform.Find("MyGuild/Name").GetComponent<UILabel>().text);
        Assert.True(LocalServer.RunUntil(() => GuildWarManager.Map.GetComponent<GuildWarMap>().CurrentMapState == WorldMap.MapState.FREE));
    }

    // The leader's guild menu lists the entries that its role permits in the menu's order (join requests, settings,
    // leader, sub-leader, expel, break-up: the rows name their PERMISSION values); its settings row opens the guild's edit, whose decide sends the changed
    // comment (GUILD_UPDATE_INFO) and, on the reply, keeps it as the guild's.
    [Fact]
    public void TheLeadersMenuListsItsRowsInOrderAndItsSettingsRowSendsTheEdit()
    {
        using World world = new World(GameServer.DefaultDataDir);
        TestScene.Tap(world.Manager, "Footer ChangeToGuildTop\nPopupGuildList OnTapGuildTop\nModalGuildTop OnTapMenu\n");

        string[] rows = UnityEngine.Object.FindObjectsOfType<ListPartGuildMenu>().OrderByDescending(r => r.transform.localPosition.y)
            .Select(r => r.transform.Find("Button/Label").GetComponent<UILabel>().text).ToArray();
        Assert.Equal(new[] { "GUILD_MENU_01", "GUILD_MENU_02", "GUILD_MENU_03", "GUILD_MENU_04", "GUILD_MENU_07", "GUILD_MENU_05" }, rows);
        TestScene.Tap(world.Manager, "ListPartGuildMenu[2]/Button OnClick\nWidgetGuildEditStep1/Comment Insert Also mornings.\nWidgetGuildEditStep1/Next OnClick\n"
            + "WidgetGuildEditStep2/Next OnClick\nWidgetGuildEditStep3/Decide OnClick\nTutorialOverlay OnTapBoard\n");
        Assert.Equal("Raids every evening.Also mornings.", Singleton<GuildManager>.Instance.GetMyGuild().GuildComment);
    }

    // The server keeps the settings' edit: the guild top, closed and reopened, asks for the guild's info and shows the
    // edited comment.
    [Fact]
    public void TheReopenedTopShowsTheEditedComment()
    {
        using World world = new World(GameServer.DefaultDataDir);
        TestScene.Tap(world.Manager, "Footer ChangeToGuildTop\nPopupGuildList OnTapGuildTop\nModalGuildTop OnTapMenu\nListPartGuildMenu[2]/Button OnClick\n"
            + "WidgetGuildEditStep1/Comment Insert Also mornings.\nWidgetGuildEditStep1/Next OnClick\nWidgetGuildEditStep2/Next OnClick\n"
            + "WidgetGuildEditStep3/Decide OnClick\nTutorialOverlay OnTapBoard\nModalGuildTop OnBack\nFooter ChangeToGuildTop\nPopupGuildList OnTapGuildTop\n");

        Assert.Equal("Raids every evening.Also mornings.", UIManager.GetWindowLike("ModalGuildTop").transform.Find("NamePlate/Comment").GetComponent<UILabel>().text);
    }

    // The menu's join requests (PopupGuildRecruit, GUILD_RECRUIT_LIST) list the stand-in's one requester; its reply
    // button's confirm allows it (GUILD_JOIN_REPLY), and the list, asked again, has no one left.
    [Fact]
    public void TheMenusJoinRequestIsAllowedAndLeavesTheList()
    {
        using World world = new World(GameServer.DefaultDataDir);
        TestScene.Tap(world.Manager, "Footer ChangeToGuildTop\nPopupGuildList OnTapGuildTop\nModalGuildTop OnTapMenu\nListPartGuildMenu[1]/Button OnClick\n");
        Transform noList = UIManager.GetWindowLike("PopupGuildRecruit").transform.Find("NoList");
        Assert.False(noList.gameObject.activeSelf);

        TestScene.Tap(world.Manager, "ListPartGuildMember/Buttons/Reply OnClick\nPopupGuildMemberConfirm/Buttons/Allow OnClick\nTutorialOverlay OnTapBoard\n");
        Assert.True(noList.gameObject.activeSelf);
        Assert.Equal(0, Singleton<GuildManager>.Instance.OtherJoinReqCntForMyGuild);
    }

    // The member search's name search (PopupGuildMemberSearch, from the search result's name button): the name typed
    // enables the search, which lists the candidates of that name (GUILD_SEARCH_MEMBER_CANDIDATE by name). The found
    // user's invite (PopupGuildMemberInvite) sends the comment typed (GUILD_INVITE_REQUEST) and closes on its success.
    [Fact]
    public void TheMemberSearchByNameListsTheCandidatesOfThatNameAndInvitesOne()
    {
        using World world = new World(GameServer.DefaultDataDir);
        TestScene.Tap(world.Manager, "Footer ChangeToGuildTop\nPopupGuildList OnTapGuildTop\nModalGuildTop OnTapSearchMember\n"
            + "PopupGuildMemberSearchResult OnTapNameSearch\nPopupGuildMemberSearch/Input Insert Eli\nPopupGuildMemberSearch/Search OnClick\n");

        Assert.NotNull(UIManager.GetWindowLike("PopupGuildMemberSearchResult"));
        Assert.Equal(new[] { 6 }, Singleton<GuildManager>.Instance.GetSearchGuildMemberResult().Keys);
        TestScene.Tap(world.Manager, "ListPartGuildMember/Buttons/Positive OnClick\nPopupGuildMemberInvite/Comment Insert Join us\n"
            + "PopupGuildMemberInvite/Buttons/Yes OnClick\n");
        Assert.Equal(GuildManager.RESULT_INVITE_REQ_TYPE.SUCCESS, Singleton<GuildManager>.Instance.GuildInviteReqResult);
        Assert.Null(UIManager.GetWindowLike("PopupGuildMemberInvite"));
    }

    // A member's row in the guild's member list opens that member's profile, filled from the reply to the profile's
    // own request (SYSTEM_GET_USER_PROFILE_INFO for its targetUserId).
    [Fact]
    public void AMembersRowOpensThatMembersProfile()
    {
        using World world = new World(GameServer.DefaultDataDir);
        TestScene.Tap(world.Manager, "Footer ChangeToGuildTop\nPopupGuildList OnTapGuildTop\nModalGuildTop OnTapMembers\nListPartGuildMember[2]/Tap OnClick\n");

        UIBase profile = UIManager.GetWindowLike("PopupUserProfile");
        Assert.Equal("Ayame", profile.transform.Find("wrap/Main/Name").GetComponent<UILabel>().text);
    }

    // A user in no guild: the join confirm's guild row (the search's second guild, Iron Lantern) opens that guild's
    // profile (PopupGuildProfile) with its member count and its own members (GUILD_MEMBER_LIST for its id).
    [Fact]
    public void TheJoinConfirmsGuildRowOpensThatGuildsProfile()
    {
        using World world = new World(Before("data-no-guild"));
        TestScene.Tap(world.Manager, PastTheCreationHelp + "PopupGuildList OnTapGuildJoin\nListPartGuild[2] OnTapList\n"
            + "PopupGuildRequest/GuildParts/Info/ListPartGuild OnTapList\n");

        UIBase profile = UIManager.GetWindowLike("PopupGuildProfile");
        Assert.Equal("29/30", profile.transform.Find("MemberCnt").GetComponent<UILabel>().text);
        Assert.Equal(new[] { 12, 14 }, Singleton<GuildManager>.Instance.GetOtherGuildMembers().Select(m => m.UserId).OrderBy(id => id));
    }

    // The join confirm opened with a guild's id alone (as a user's profile opens it) asks for the guild (GUILD_INFO);
    // its yes tapped before the answer is ignored, and the answer fills the confirm's guild row.
    [Fact]
    public void AJoinConfirmOpenedByAGuildsIdIgnoresItsYesUntilTheGuildArrives()
    {
        using World world = new World(GameServer.DefaultDataDir);
        PopupGuildRequest confirm = (PopupGuildRequest)UIManager.ShowModal("PopupGuildRequest", new Dictionary<string, object>
            { { "GuildId", 7 }, { "ReqType", PopupGuildRequest.REQUEST_TYPE.JOIN_REQ } });

        confirm.BtnDecide();

        Assert.True(LocalServer.RunUntil(() => confirm.GetComponentInChildren<ListPartGuild>() != null, 60000));
        Assert.Equal(7, Singleton<GuildManager>.Instance.GetOtherGuild().GuildId);
        Assert.NotNull(UIManager.GetWindowLike("PopupGuildRequest"));
    }

    // A member (the data folder data-guild-member: role 0) has the menu's leave, whose confirm sends GUILD_LEAVE and
    // leaves the user in no guild, the guild's windows closed. The guild top showed the member count before.
    [Fact]
    public void AMemberLeavesTheGuildFromTheMenu()
    {
        using World world = new World(Before("data-guild-member"));
        TestScene.Tap(world.Manager, "Footer ChangeToGuildTop\nPopupGuildList OnTapGuildTop\n");
        Assert.Equal("3/30", UIManager.GetWindowLike("ModalGuildTop").transform.Find("NamePlate/MemberCnt").GetComponent<UILabel>().text);

        TestScene.Tap(world.Manager, "ModalGuildTop OnTapMenu\nListPartGuildMenu[2]/Button OnClick\nPopupGuildLeaveConfirm BtnYes\n");
        Assert.False(Singleton<GuildManager>.Instance.IsInGuild());
        Assert.Equal(0, UIManager.GetModalCount());
    }

    // The guild raid from the guild top: past its five help slides and the day's grade (closed by its tap area), the
    // enter button's mode select, training, opens the boss's quest confirm, whose start goes into the raid boss's
    // battle (its stage, 091201's day's stage 1).
    [Fact]
    public void TheRaidsTrainingStartsTheBossBattle()
    {
        using World world = new World(GameServer.DefaultDataDir);
        TestScene.Tap(world.Manager, "Footer ChangeToGuildTop\nPopupGuildList OnTapGuildTop\nModalGuildTop OnTapGuildRaid\n"
            + "PopupSlideHelp/Container1/WidgetTipsSlide OnTapRightButton\nPopupSlideHelp/Container0/WidgetTipsSlide OnTapRightButton\n"
            + "PopupSlideHelp/Container1/WidgetTipsSlide OnTapRightButton\nPopupSlideHelp/Container0/WidgetTipsSlide OnTapRightButton\n"
            + "PopupSlideHelp/Container1/WidgetTipsSlide OnTapRightNegaButton\nGuildRaidGradeUp/TapArea OnClick\nScreenGuildRaid/Enter OnClick\n"
            + "ModalGuildRaidMultiSelect/Training OnClick\nPopupRebirthQuestConfirm/StartButton OnClick\n");

        Assert.IsType<ScreenBattle>(world.Manager.m_ActiveScreen);
        Assert.Equal(1, GameManager.instance.SelectDungeonId);
    }

    // The world map's start shows a user in no guild the creation help (three slides), then the guild's entrance.
    const string PastTheCreationHelp = "PopupSlideHelp/Container1/WidgetTipsSlide OnTapRightButton\nPopupSlideHelp/Container0/WidgetTipsSlide OnTapRightButton\n"
        + "PopupSlideHelp/Container1/WidgetTipsSlide OnTapRightNegaButton\n";

    // A user in no guild creates one from the entrance: the first step's next waits for both the name and the comment,
    // the settings are picked, and the last step's decide sends GUILD_CREATE; the reply's user info names the new guild,
    // whose top then opens with the name given; the user's own profile (the header's) names it too.
    [Fact]
    public void AGuildCreatedFromTheEntranceOpensItsTopWithTheNameGiven()
    {
        using World world = new World(Before("data-no-guild"));
        TestScene.Tap(world.Manager, PastTheCreationHelp + "PopupGuildList OnTapGuildMake\nWidgetGuildEditStep1/Next OnClick\n"
            + "WidgetGuildEditStep1/Name Insert Sunrise\n");
        Assert.Null(GameObject.Find("WidgetGuildEditStep2"));
        TestScene.Tap(world.Manager, "WidgetGuildEditStep1/Comment Insert All welcome\nWidgetGuildEditStep1/Next OnClick\n"
            + "WidgetGuildEditStep2/Mood/Beginner OnClick\nWidgetGuildEditStep2/Accept/Auto OnClick\nWidgetGuildEditStep2/Time/AllDay OnClick\n"
            + "WidgetGuildEditStep2/Next OnClick\nWidgetGuildEditStep3/Decide OnClick\nTutorialOverlay OnTapBoard\n");

        ModalGuildTop top = Assert.IsType<ModalGuildTop>(UIManager.GetWindowLike("ModalGuildTop"));
        Assert.Equal("Sunrise", top.transform.Find("NamePlate/Name").GetComponent<UILabel>().text);
        Assert.True(Singleton<GuildManager>.Instance.IsInGuild());
        TestScene.Tap(world.Manager, "Header OpenPlayerProfile\n");
        Assert.Equal("Sunrise", UIManager.GetWindowLike("PopupUserProfile").transform.Find("wrap/Guild/Btn/Name").GetComponent<UILabel>().text);
    }

    // The war screen's first visit shows four help slides.
    const string IntoTheWar = "Footer ChangeToGuildTop\nPopupGuildList OnTapGuildWar\nPopupSlideHelp/Container1/WidgetTipsSlide OnTapRightButton\n"
        + "PopupSlideHelp/Container0/WidgetTipsSlide OnTapRightButton\nPopupSlideHelp/Container1/WidgetTipsSlide OnTapRightButton\n"
        + "PopupSlideHelp/Container0/WidgetTipsSlide OnTapRightNegaButton\n";

    // The war's parties (past their own three help slides): the first party's edit adds three monsters to its one and
    // proceeds.
    const string TheFirstWarPartyFilled = "ScreenGuildWar OnTapPartyEdit\nPopupSlideHelp/Container1/WidgetTipsSlide OnTapRightButton\n"
        + "PopupSlideHelp/Container0/WidgetTipsSlide OnTapRightButton\nPopupSlideHelp/Container1/WidgetTipsSlide OnTapRightNegaButton\n"
        + "PopupGuildWarParty/Party0/WidgetQuestParty/AllEdit OnClick\nDRVRow0/WidgetMonsterIcon[2] OnClick\nDRVRow0/WidgetMonsterIcon[3] OnClick\n"
        + "DRVRow0/WidgetMonsterIcon[4] OnClick\nWindowMonsterPartyEdit/Proceed OnClick\n";

    // The party edit's proceed sets the war's parties (GUILD_WAR_SET_PARTY) and, on the reply, closes; the party is full.
    [Fact]
    public void TheWarsPartyEditSetsTheWarParty()
    {
        using World world = new World(GameServer.DefaultDataDir);
        TestScene.Tap(world.Manager, IntoTheWar + TheFirstWarPartyFilled);

        Assert.Null(UIManager.GetWindowLike("WindowMonsterPartyEdit"));
        Assert.True(MonsterManager.IsMonsterMax(0));
    }

    // With the full party, a touch on the map's first fort (held by another guild: 230001's stages) opens its confirm,
    // whose info comes from GUILD_WAR_STAGE_INFO, and its battle button starts the war's battle (GUILD_WAR_BATTLE_START).
    [Fact]
    public void AFortsBattleButtonStartsTheWarBattle()
    {
        using World world = new World(GameServer.DefaultDataDir);
        TestScene.Tap(world.Manager, IntoTheWar + TheFirstWarPartyFilled + "PopupGuildWarParty OnBack\ntouch GuildWarLevelMarker\n");
        Assert.Equal("North Fort", UIManager.GetWindowLike("PopupGuildWarQuestConfirm").transform.Find("Wrap/Stage/Name").GetComponent<UILabel>().text);

        TestScene.Tap(world.Manager, "PopupGuildWarQuestConfirm/Wrap/Attack/Battle OnClick\n");
        Assert.IsType<ScreenBattle>(world.Manager.m_ActiveScreen);
        Assert.Equal(GameManager.GAME_MODE.GAME_MODE_GUILD_WAR, GameManager.instance.GameMode);
    }

    // The war's bonus lists the stages with a bonus that the user's guild holds (230001's South Fort).
    [Fact]
    public void TheWarsBonusListsTheGuildsBonusStages()
    {
        using World world = new World(GameServer.DefaultDataDir);
        TestScene.Tap(world.Manager, IntoTheWar + "ScreenGuildWar OnTapBonus\n");

        Assert.Equal(new[] { "South Fort" }, UnityEngine.Object.FindObjectsOfType<ListPartGuildWarBonus>().Select(r => r.transform.Find("Name").GetComponent<UILabel>().text));
    }

    // A fort's defence party row on its default (party) layout, given no deck, shows no name and no CPU mark.
    [Fact]
    public void ADefencePartyRowWithoutADeckShowsNoNameAndNoCpuMark()
    {
        UIManager manager = GameScene.Start();
        UIBase row = UIManager.LoadCommonWidget("ListPartGuildWarDefenseParty", new Dictionary<string, object>(), manager.Screens);

        Assert.Equal("", row.transform.Find("Party/Name").GetComponent<UILabel>().text);
        Assert.False(row.transform.Find("Party/Cpu").gameObject.activeSelf);
    }

    // A user in no guild whom guilds have invited: the world map's information request (with GUILD_USER_RECRUIT in its
    // batch) gives the invites' counts, and the map shows the invites' button with the new ones on its badge.
    [Fact]
    public void TheWorldMapShowsTheGuildInvitesButtonWithTheNewOnesOnItsBadge()
    {
        using World world = new World(Before("data-no-guild"));

        Transform brother = world.Manager.m_ActiveScreen.transform.Find("Brother");
        Assert.True(LocalServer.RunUntil(() => brother.gameObject.activeSelf));
        Assert.Equal("1", brother.Find("Badge/Num").GetComponent<UILabel>().text);
    }
}
