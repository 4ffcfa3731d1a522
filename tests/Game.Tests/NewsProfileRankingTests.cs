using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The news and presents, the profile, the rankings, the missions and the asset download, from the start against the
// stand-in server's data.
public class NewsProfileRankingTests : NewDataFolderTest
{
    public NewsProfileRankingTests() : base("news-")
    {
    }

    // The README's two input lines, then the world map's own information request (the news list).
    static UIManager Start()
    {
        UIManager manager = TestScene.Load();
        Taps taps = new Taps(new StringReader("ScreenDownloadTitle OnTapStart\nPopupAgreement OnAgree\n"));
        Assert.True(LocalServer.RunUntil(() => taps.Step(manager) != null && !taps.Pending, 60000));
        Assert.Equal("ScreenWorldMap", manager.m_ActiveScreen.name);
        return manager;
    }

    // The text of the message dialog on top.
    static string ShownMessage()
    {
        return Assert.IsType<ModalMessage>(UIManager.GetTopModal()).transform.Find("wrap/Message").GetComponent<UILabel>().text;
    }

    // The world map fetches the news: its information button opens the list with the server's items (infoList), and
    // "receive all" on the news list opens the received presents, a row each.
    [Fact]
    public void TheNewsListShowsTheServersItemsAndReceiveAllShowsThePresents()
    {
        using GameServer server = new GameServer(GameServer.FreePort(), GameServer.DefaultDataDir);
        using ServerHost host = new ServerHost(server.Port);
        ScreenWorldMap map = (ScreenWorldMap)Start().m_ActiveScreen;
        Assert.True(LocalServer.RunUntil(() => masterDataManager.Instance.userEtcData.informationListItems.Length == 2, 60000));
        Assert.Equal(new[] { 101, 102 }, masterDataManager.Instance.userEtcData.informationListItems.Select(x => x.InformationId));

        Assert.True(LocalServer.RunUntil(() => { map.OpenInformationPopup(); return UIManager.GetTopModal() is PopupNewsList; }, 60000));
        PopupNewsList news = (PopupNewsList)UIManager.GetTopModal();
        Assert.True(LocalServer.RunUntil(() => news.GetComponentsInChildren<WidgetNews>().Length == 2));
        Assert.Equal(new[] { "Maintenance on Tuesday", "A present for every player" }, news.GetComponentsInChildren<WidgetNews>().Select(w => w.transform.Find("Title").GetComponent<UILabel>().text));
        news.OnAllKaifeng();
        Assert.True(LocalServer.RunUntil(() => UIManager.GetTopModal() is PopupNewsPresent, 60000));
        Transform grid = UIManager.GetTopModal().transform.Find("List/Grid");
        Assert.Equal(1, grid.childCount);
        Assert.NotNull(grid.GetChild(0).GetComponent<WidgetNewsPresent>());
    }

    // The header's profile (PopupUserProfile) opens its edit (PopupUserProfileEdit), which lists the held titles
    // (180001, named by the title table's bundle); a title picked and decided is sent (SYSTEM_SET_USER_PROFILE), and the
    // profile shows it back with the extra info that the request also fetches (020002's trophies, forgotten first).
    [Fact]
    public void AProfileEditsTitleIsShownBack()
    {
        using GameServer server = new GameServer(GameServer.FreePort(), GameServer.DefaultDataDir);
        using ServerHost host = new ServerHost(server.Port);
        Start();
        Assert.True(LocalServer.RunUntil(() => masterDataManager.Instance.userEtcData.informationListItems.Length == 2 && !APIAgent.Instance.IsActive(), 60000));
        UIManager.GetWindowLike("WindowIndicator").GetComponentInChildren<Header>().OpenPlayerProfile();
        PopupUserProfile profile = Assert.IsType<PopupUserProfile>(UIManager.GetTopModal());
        Assert.True(LocalServer.RunUntil(() => !APIAgent.Instance.IsActive(), 60000));
        masterDataManager.Instance.userDataInfo.ResetExtraInfo();
        profile.OnClick_ChangeProfile();

        PopupUserProfileEdit edit = Assert.IsType<PopupUserProfileEdit>(UIManager.GetTopModal());
        ListPartUserProfileTitle[] titles = edit.GetComponentsInChildren<ListPartUserProfileTitle>();
        Assert.Equal(new[] { "Rookie", "Explorer" }, titles.Select(t => t.transform.Find("Title/Label").GetComponent<UILabel>().text));
        titles[1].OnClick_Select();
        edit.AcceptChanges();

        Assert.True(LocalServer.RunUntil(() => UIManager.GetTopModal() == profile, 60000));
        Assert.Equal("Explorer", profile.transform.Find("wrap/Main/Title/Label").GetComponent<UILabel>().text);
        Assert.Equal(12, masterDataManager.Instance.userDataInfo.TrophyCount);
    }

    // A guild raid's personal ranking (as PopupGuildRaidScore opens it) shows the server's rows as the event's leader
    // rows, not the ordeal's party rows.
    [Fact]
    public void ARankingShowsItsEventsRows()
    {
        using GameServer server = new GameServer(GameServer.FreePort(), GameServer.DefaultDataDir);
        using ServerHost host = new ServerHost(server.Port);
        Start();
        Assert.True(LocalServer.RunUntil(() => masterDataManager.Instance.userEtcData.informationListItems.Length == 2, 60000));
        RankingManager.Instance.SetupRequestData(0, 23, new[] { 1 }, 1, 10, 1, 5, 5, -1);
        RankingManager.OpenRankingList(EventData.EVENT_TYPE.GUILD_RAID, string.Empty, false);

        Assert.True(LocalServer.RunUntil(() => UIManager.GetTopModal() is PopupRankingList popup && popup.GetComponentsInChildren<ListPartRankingBase>().Length > 0, 60000));
        ListPartRankingBase[] rows = UIManager.GetTopModal().GetComponentsInChildren<ListPartRankingBase>();
        Assert.Equal(2, rows.Length);
        Assert.All(rows, r => Assert.IsType<ListPartLeaderRanking>(r));
    }

    // A row of that ranking, another user's (Ace, whom only the ranking's rows name), opens that user's profile: the
    // server's reply to the profile's request for its targetUserId.
    [Fact]
    public void ARankingsRowOpensThatUsersProfile()
    {
        using GameServer server = new GameServer(GameServer.FreePort(), GameServer.DefaultDataDir);
        using ServerHost host = new ServerHost(server.Port);
        UIManager manager = Start();
        RankingManager.Instance.SetupRequestData(0, 23, new[] { 1 }, 1, 10, 1, 5, 5, -1);
        RankingManager.OpenRankingList(EventData.EVENT_TYPE.GUILD_RAID, string.Empty, false);
        TestScene.Tap(manager, "00000000 OnTouch\n");

        Assert.Equal("Ace", UIManager.GetWindowLike("PopupUserProfile").transform.Find("wrap/Main/Name").GetComponent<UILabel>().text);
    }

    // The world map's mission button opens the mission list with the server's missions, each row with its description
    // and progress: receive-all shows the cleared missions, and once their list animation is closed receives the rewards
    // (MISSION_PRIZE_RECEIVE), a row each; closed, the result leaves a wait that closes once the indicator has shown the
    // rewards; a mission not cleared opens its challenge (PopupMissionChallenge, with its prize), whose go button takes
    // the user to its destination (the gacha).
    [Fact]
    public void AMissionsChallengeOpensAndItsRewardIsReceived()
    {
        using GameServer server = new GameServer(GameServer.FreePort(), GameServer.DefaultDataDir);
        using ServerHost host = new ServerHost(server.Port);
        UIManager manager = Start();
        ScreenWorldMap map = (ScreenWorldMap)manager.m_ActiveScreen;
        Assert.True(LocalServer.RunUntil(() => MissionManager.MissionTabDic.ContainsKey(MissionTabType.Daily), 60000));

        // The button answers once the world map's own requests are done.
        Assert.True(LocalServer.RunUntil(() => { map.OnTapMissionListBtn(); return UIManager.GetTopModal() is PopupMission; }, 60000));
        PopupMission popup = (PopupMission)UIManager.GetTopModal();
        Assert.True(LocalServer.RunUntil(() => popup.GetComponentsInChildren<ListPartMission>().Length == 2));
        Transform row = popup.GetComponentsInChildren<ListPartMission>()[0].transform;
        Assert.Equal(("Draw a gacha", "0/1"), (row.Find("Description").GetComponent<UILabel>().text, row.Find("Progress/Count").GetComponent<UILabel>().text));
        popup.OnTapReceive();
        Assert.True(LocalServer.RunUntil(() => UIManager.GetTopModal()?.name.StartsWith("WindowMissionClearListAnimation") == true, 60000));
        UIManager.GetTopModal().Hide();
        Assert.True(LocalServer.RunUntil(() => UIManager.GetTopModal() is ModalMissionResultAll modal && modal.GetComponentsInChildren<WidgetNewsPresent>().Length == 1, 60000));
        Assert.NotNull(MissionManager.ReceiveReward);
        UIManager.GetTopModal().Hide();
        Assert.True(LocalServer.RunUntil(() => TestScene.Open<WindowMissionPrizeGetWaiting>() != null));
        Assert.True(LocalServer.RunUntil(() => TestScene.Open<WindowMissionPrizeGetWaiting>() == null));

        Assert.True(LocalServer.RunUntil(() => UIManager.GetTopModal() == popup && !APIAgent.Instance.IsActive(), 60000));
        popup.GetComponentsInChildren<ListPartMission>()[0].OnTap();
        PopupMissionChallenge challenge = Assert.IsType<PopupMissionChallenge>(UIManager.GetTopModal());
        Assert.Equal("Draw a gacha", challenge.transform.Find("wrap/MissionWindow/Description").GetComponent<UILabel>().text);
        Assert.True(LocalServer.RunUntil(() => challenge.GetComponentInChildren<WidgetMissionDetailChallenge>() != null));
        challenge.GoButtonTapped();
        Assert.True(LocalServer.RunUntil(() => manager.m_ActiveScreen is ScreenGachaTop, 60000));
    }

    // What was received stays received: the news list that the receipt's reply brings offers no present, and the mission
    // list, none to receive.
    [Fact]
    public void ReceivedPresentsAndMissionPrizesStayReceived()
    {
        using GameServer server = new GameServer(GameServer.FreePort(), GameServer.DefaultDataDir);
        using ServerHost host = new ServerHost(server.Port);
        TestScene.Tap(Start(), "ScreenWorldMap OpenInformationPopup\nPopupNewsList OnAllKaifeng\nPopupNewsPresent Hide\nScreenWorldMap OnTapMissionListBtn\n"
            + "PopupMission OnTapReceive\nWindowMissionClearListAnimation Hide\nModalMissionResultAll/CloseBtn OnClick\n");

        Assert.All(masterDataManager.Instance.userEtcData.informationListItems, i => Assert.Empty(i.PrizeReceiveIds));
        Assert.Equal(0, MissionManager.ClearCount);
    }

    // The old brothers' top that the world map opens asks for the brothers' new count (BROTHER_GET_NEW) and shows it;
    // its list shows the server's brother and, seen, clears the count.
    [Fact]
    public void TheOldBrothersListShowsTheServersBrotherAndClearsTheNewCount()
    {
        using GameServer server = new GameServer(GameServer.FreePort(), GameServer.DefaultDataDir);
        using ServerHost host = new ServerHost(server.Port);
        UIManager manager = Start();
        Assert.True(LocalServer.RunUntil(() => masterDataManager.Instance.userEtcData.informationListItems.Length == 2, 60000));
        ((ScreenWorldMap)manager.m_ActiveScreen).OnTapOpenOldBrotherTop();
        TW_PopupOldBrotherTop top = Assert.IsType<TW_PopupOldBrotherTop>(UIManager.GetTopModal());
        Assert.True(LocalServer.RunUntil(() => top.transform.Find("ListBtn/Alert/Num").GetComponent<UILabel>().text == "1", 60000));
        top.OpenPopupBrotherList();

        Assert.True(LocalServer.RunUntil(() => UIManager.GetTopModal() is TW_PopupOldBrotherList list && list.GetComponentsInChildren<ListPartBrother>().Length == 1, 60000));
        Assert.Equal("Old Friend", UIManager.GetTopModal().GetComponentInChildren<ListPartBrother>().transform.Find("Name").GetComponent<UILabel>().text);
        Assert.Equal(0, BrotherManager.Instance.NewBrotherCnt);
    }

    // The old brothers' search (from their top) finds the user of a typed code (OLDBROTHER_LIST with viewType 1), whose
    // confirm sends the request (viewType 2, the list after it): the search says it was sent and counts the places left.
    [Fact]
    public void AnOldBrotherFoundByCodeIsAsked()
    {
        using GameServer server = new GameServer(GameServer.FreePort(), GameServer.DefaultDataDir);
        using ServerHost host = new ServerHost(server.Port);
        UIManager manager = Start();
        Assert.True(LocalServer.RunUntil(() => masterDataManager.Instance.userEtcData.informationListItems.Length == 2, 60000));
        ((ScreenWorldMap)manager.m_ActiveScreen).OnTapOpenOldBrotherTop();
        ((TW_PopupOldBrotherTop)UIManager.GetTopModal()).OpenPopupBrotherApplyList();
        TW_PopupOldBrotherSearch search = Assert.IsType<TW_PopupOldBrotherSearch>(UIManager.GetTopModal());
        Assert.True(LocalServer.RunUntil(() => !APIAgent.Instance.IsActive(), 60000));
        search.transform.Find("InviteCodeInput").GetComponent<UIInput>().value = "20000003";
        search.Search();

        Assert.True(LocalServer.RunUntil(() => UIManager.GetTopModal() is TW_PopupOldBrotherConfirm, 60000));
        TW_PopupOldBrotherConfirm confirm = (TW_PopupOldBrotherConfirm)UIManager.GetTopModal();
        Assert.Equal("New Friend", confirm.transform.Find("NameFrame/Name").GetComponent<UILabel>().text);
        confirm.OnTapDone();
        Assert.True(LocalServer.RunUntil(() => UIManager.GetTopModal() == search, 60000));
        Assert.Equal("己提出邀請", search.transform.Find("State").GetComponent<UILabel>().text);
        Assert.Equal("3/5", search.transform.Find("FollowCount").GetComponent<UILabel>().text);
    }

    // A user in no guild (data-no-guild) whom two guilds have invited: the world map's brother button lists the invites
    // (GUILD_USER_INVITE_LIST) with their comments; one denied leaves the list, the other allowed puts the user in that
    // guild, whose top opens.
    [Fact]
    public void AGuildInviteDeniedLeavesTheListAndOneAllowedOpensThatGuildsTop()
    {
        string data = GameServer.DefaultDataDir;
        using GameServer server = new GameServer(GameServer.FreePort(), Path.Combine(data, "..", "data-no-guild") + Path.PathSeparator + data);
        using ServerHost host = new ServerHost(server.Port);
        UIManager manager = Start();
        TestScene.Tap(manager, "PopupSlideHelp/Container1/WidgetTipsSlide OnTapRightButton\nPopupSlideHelp/Container0/WidgetTipsSlide OnTapRightButton\n"
            + "PopupSlideHelp/Container1/WidgetTipsSlide OnTapRightNegaButton\nPopupGuildList OnBack\nScreenWorldMap OnTapOpenBrotherTop\n"
            + "ListPartGuild[2] OnTapList\nPopupGuildRequest/Buttons/Deny OnClick\n");
        Assert.Equal(new[] { "Come raid with us!" }, UIManager.GetWindowLike("PopupGuildInviteList").GetComponentsInChildren<ListPartGuild>().Select(r => r.transform.Find("Comment/Label").GetComponent<UILabel>().text));

        TestScene.Tap(manager, "ListPartGuild OnTapList\nPopupGuildRequest/Buttons/Yes OnClick\n");
        Assert.Equal("Quiet Harbour", Singleton<GuildManager>.Instance.GetMyGuild().GuildName);
        Assert.NotNull(UIManager.GetWindowLike("ModalGuildTop"));
    }

    // A code that no user has is not found: the server's error is shown, and the search, told of the failure, asks for a
    // correct code; no confirm opens.
    [Fact]
    public void AnOldBrothersCodeThatNoUserHasIsNotFound()
    {
        using GameServer server = new GameServer(GameServer.FreePort(), GameServer.DefaultDataDir);
        using ServerHost host = new ServerHost(server.Port);
        UIManager manager = Start();
        TestScene.Tap(manager, "ScreenWorldMap OnTapOpenOldBrotherTop\nTW_PopupOldBrotherTop OpenPopupBrotherApplyList\n"
            + "InviteCodeInput Insert 12345678\nTW_PopupOldBrotherSearch Search\n");

        Assert.Equal("該当するユーザーが見つかりませんでした。", ShownMessage());
        TestScene.Tap(manager, "ModalMessage NextButton\n");
        TW_PopupOldBrotherSearch search = Assert.IsType<TW_PopupOldBrotherSearch>(UIManager.GetTopModal());
        Assert.Equal("請輸入正確的邀請碼", search.transform.Find("State").GetComponent<UILabel>().text);
    }

    // A campaign code typed into its dialog (which the footer's other menu opens) is sent (SOCIAL_SEND_CAMPAIGN_CODE); the
    // server's acceptance shows its message and closes the dialog.
    [Fact]
    public void ACampaignCodeIsSentAndItsAcceptanceShown()
    {
        using GameServer server = new GameServer(GameServer.FreePort(), GameServer.DefaultDataDir);
        using ServerHost host = new ServerHost(server.Port);
        UIManager manager = Start();
        Assert.True(LocalServer.RunUntil(() => masterDataManager.Instance.userEtcData.informationListItems.Length == 2, 60000));
        TestScene.Tap(manager, "Footer OnTapOther\nModalOther CampaignCodeSent\n");
        PupupCampaignCodeDialog dialog = Assert.IsType<PupupCampaignCodeDialog>(UIManager.GetTopModal());
        LocalServer.RunUntil(() => false, 200);
        dialog.transform.Find("Input/T_NameChange").GetComponent<UILabel>().text = "SPRING2026";
        dialog.OnNameSubmit();

        Assert.True(LocalServer.RunUntil(() => UIManager.GetTopModal() is ModalMessage, 60000));
        Assert.Equal(1, masterDataManager.Instance.socialData.SocialCampaignCodeData.campaignStatus);
        Assert.Equal("キャンペーンコードを受け付けました。", ShownMessage());
        Assert.True(LocalServer.RunUntil(() => dialog == null || !dialog.gameObject.activeInHierarchy));
    }

    // A code that the server doesn't know is refused (040203's status 0): the dialog shows the refusal's message and
    // stays open for another code.
    [Fact]
    public void AWrongCampaignCodeIsRefusedAndTheDialogStaysOpen()
    {
        using GameServer server = new GameServer(GameServer.FreePort(), GameServer.DefaultDataDir);
        using ServerHost host = new ServerHost(server.Port);
        UIManager manager = Start();
        TestScene.Tap(manager, "Footer OnTapOther\nModalOther CampaignCodeSent\nInput Insert WRONG\nPupupCampaignCode/Send OnClick\n");

        Assert.Equal("このキャンペーンコードは無効です。", ShownMessage());
        TestScene.Tap(manager, "ModalMessage NextButton\n");
        Assert.IsType<PupupCampaignCodeDialog>(UIManager.GetTopModal());
    }

    // A zip bundle of the list (its folder once unpacked) is fetched at the first start and not at the next.
    [Fact]
    public void AListedBundleIsFetchedOnceAndNotAgain()
    {
        string unpacked = Path.Combine(AssetManager.SavPath(), "Images", "News", "News", "news_1.png");
        using (GameServer server = new GameServer(GameServer.FreePort(), GameServer.DefaultDataDir))
        using (ServerHost host = new ServerHost(server.Port))
        {
            Start();
        }
        Assert.True(File.Exists(unpacked));
        DateTime old = new DateTime(2000, 1, 1);
        File.SetLastWriteTime(unpacked, old);
        EngineHost.Reset();
        NpOAuthController.clearInitialized();

        using (GameServer server = new GameServer(GameServer.FreePort(), GameServer.DefaultDataDir))
        using (ServerHost host = new ServerHost(server.Port))
        {
            Start();
        }
        Assert.Equal(old, File.GetLastWriteTime(unpacked));
    }
}
