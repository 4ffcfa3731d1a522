using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The footer's menu on the world map, tapped as the user taps it (example/'s input lines), against the stand-in server.
public class FooterTests : NewDataFolderTest
{
    public FooterTests() : base("footer-")
    {
    }

    static void Tap(UIManager manager, string lines)
    {
        Taps taps = new Taps(new StringReader(lines));
        Assert.True(LocalServer.RunUntil(() => taps.Step(manager) != null && !taps.Pending, 60000));
    }

    // A new install's start into the world map, then the other menu's entry (its method, as the entry's button calls it).
    static UIManager OtherMenuEntry(string method)
    {
        UIManager manager = TestScene.Load();
        Tap(manager, "ScreenDownloadTitle OnTapStart\nPopupAgreement OnAgree\n");
        TestScene.Tap(manager, "Footer OnTapOther\nModalOther " + method + "\n");
        return manager;
    }

    // From the world map the "other" tab opens the other menu, whose options entry (its button) opens the options
    // dialog; with both closed by the back key, the gacha tab changes to the gacha top.
    [Fact]
    public void TheOtherTabLeadsToTheOptionsAndTheGachaTabToTheGachaTop()
    {
        using GameServer server = new GameServer(GameServer.FreePort(), GameServer.DefaultDataDir);
        using ServerHost host = new ServerHost(server.Port);
        UIManager manager = TestScene.Load();
        Tap(manager, "ScreenDownloadTitle OnTapStart\nPopupAgreement OnAgree\n");
        Assert.Equal("ScreenWorldMap", manager.m_ActiveScreen.name);

        Tap(manager, "Footer OnTapOther\n");
        OtherScreenController other = TestScene.Open<OtherScreenController>();
        Assert.NotNull(other);
        ListPartOther options = other.GetComponentsInChildren<ListPartOther>()
            .Single(part => part.GetComponentInChildren<UILabel>().text == UIManager.LocalizeKey("OPTION_TITLE"));
        options.transform.Find("Button").SendMessage("OnClick");
        Assert.True(LocalServer.RunUntil(() => TestScene.Open<OptionsDialog>() != null));

        manager.AndroidBackButton();
        Assert.True(LocalServer.RunUntil(() => TestScene.Open<OptionsDialog>() == null));
        manager.AndroidBackButton();
        Assert.True(LocalServer.RunUntil(() => TestScene.Open<OtherScreenController>() == null));
        Taps gacha = new Taps(new StringReader("Footer OnTapGacha\n"));
        Assert.True(LocalServer.RunUntil(() => gacha.Step(manager) == null && manager.m_ActiveScreen is ScreenGachaTop, 60000));
    }

    // From the world map the shop tab lists the stand-in server's goods (060001: a crystal offer and two mana offers, a row
    // each, then the legal links). The mana row's buy, confirmed, sends SHOP_EXCHANGE and shows its result once the
    // server answers; the crystal row's buy, decided, ends in the buy error as the billing stand-in refuses it, unpaid:
    // no purchase result, the crystals as they were.
    [Fact]
    public void TheShopTabListsTheServersGoodsBuysManaAndLeavesACrystalPurchaseUnpaid()
    {
        using GameServer server = new GameServer(GameServer.FreePort(), GameServer.DefaultDataDir);
        using ServerHost host = new ServerHost(server.Port);
        UIManager manager = TestScene.Load();
        Tap(manager, "ScreenDownloadTitle OnTapStart\nPopupAgreement OnAgree\nFooter OnTapShop\n");
        ListPartShop[] rows = TestScene.Open<PopupShop>().GetComponentsInChildren<ListPartShop>();
        Assert.Equal(4, rows.Length);
        Assert.Equal("¥1,000", rows[0].transform.Find("Wrap/CrystalButton/Price").GetComponent<UILabel>().text);
        Assert.Equal("5,000", rows[1].transform.Find("Wrap/ManaButton/Amount").GetComponent<UILabel>().text);

        Tap(manager, "ListPartShop[2]/Wrap/ManaButton OnClick\nPopupShopExchange Confirm\n");
        Assert.NotNull(TestScene.Open<PopupShopExchange>().GetComponentInChildren<ShopResult>());
        Assert.False(DataAgent.Instance.HaltPurchase);

        TestScene.Open<PopupShopExchange>().Hide();
        Tap(manager, "ListPartShop[1]/Wrap/CrystalButton OnClick\nPopupBuyConfirm/Decide OnClick\n");
        Assert.Equal(UIManager.LocalizeTitleKey("ERROR_BUY_CRYSTAL", "購入エラー"),
            Assert.IsType<ModalMessage>(UIManager.GetTopModal()).transform.Find("wrap/Title").GetComponent<UILabel>().text);
        Tap(manager, "ModalMessage NextButton success\n");
        Assert.IsType<PopupBuyConfirm>(UIManager.GetTopModal());
        Assert.Null(TestScene.Open<PopupPurchaseConfirm>());
        Assert.Equal(500, masterDataManager.Instance.userDataInfo.StarPiece);
        Assert.False(DataAgent.Instance.HaltPurchase);
    }

    // The other menu's first entry is the friend invite, there while the server hands out an invite address (000002's
    // inviteUrl); tapped as the first of the menu's rows, it opens the invite.
    [Fact]
    public void TheOtherMenusFirstRowOpensTheFriendInvite()
    {
        using GameServer server = new GameServer(GameServer.FreePort(), GameServer.DefaultDataDir);
        using ServerHost host = new ServerHost(server.Port);
        UIManager manager = TestScene.Load();
        Tap(manager, "ScreenDownloadTitle OnTapStart\nPopupAgreement OnAgree\nFooter OnTapOther\nListPartOther[1]/Button OnClick\n");
        Assert.IsType<FriendInviteDialog>(UIManager.GetTopModal());
    }
    // The other menu's prize exchange lists the server's exchanges (EXCHANGE_TOP 140001: a row for its type, with the held
    // crystals it takes); the row opens its rewards once the window has opened, and a reward's exchange, decided, is
    // sent (EXCHANGE_REWARD 140011), whose reply's new assets are kept and whose confirm closes.
    [Fact]
    public void ThePrizeExchangeListsTheServersExchangeAndSendsAnExchange()
    {
        using GameServer server = new GameServer(GameServer.FreePort(), GameServer.DefaultDataDir);
        using ServerHost host = new ServerHost(server.Port);
        UIManager manager = OtherMenuEntry("OnTrade");
        Transform row = TestScene.Open<ListPartPrizeExchange>().transform;
        Assert.Equal(("Crystals for mana", "500"), (row.Find("DescOnly/Description").GetComponent<UILabel>().text, row.Find("AssetOnly/Num").GetComponent<UILabel>().text));

        TestScene.Tap(manager, "ListPartPrizeExchange/Button OnClick\nListPartTrade(Clone)/TradeBtn OnClick\nPopupTradeConfirm/ButtonYes OnClick\n");
        Assert.IsType<PopupTrade>(UIManager.GetTopModal());
        AssetData got = Assert.Single(masterDataManager.Instance.exchangeData.exchangeAssetList);
        Assert.Equal((AssetData.CATEGORY.GAME_MONEY, 1000), (got.AssetCategoryId, got.AssetNum));
    }

    // The other menu's guild settings show the other guilds' invites setting; switched and decided, it is saved
    // (SYSTEM_SET_OPTION, with the client's flags) and the dialog closes.
    [Fact]
    public void TheGuildSettingsSaveASwitchedSetting()
    {
        using GameServer server = new GameServer(GameServer.FreePort(), GameServer.DefaultDataDir);
        using ServerHost host = new ServerHost(server.Port);
        UIManager manager = OtherMenuEntry("GoGuildOptions");
        bool before = ClientDataMgr.CheckClientFlag(ClientDataMgr.DATA_ID.OTHER_GUILD_INVITE);
        Assert.Equal(before ? "ON" : "OFF", TestScene.Open<PopupOptionsGuild>().transform.Find("Settings/GuildInvite/OnOff").GetComponent<UILabel>().text);

        TestScene.Tap(manager, "Settings/GuildInvite OnClick\nPopupOptionsGuild/Decide OnClick\n");
        Assert.Null(TestScene.Open<PopupOptionsGuild>());
        Assert.Equal(!before, ClientDataMgr.CheckClientFlag(ClientDataMgr.DATA_ID.OTHER_GUILD_INVITE));
    }

    // The other menu's hints list the tips table's hints (the server's bundle), a row each by its title; a row opens its
    // hint (PopupTips) with its title.
    [Fact]
    public void TheHintsListTheTipsAndOpenOne()
    {
        using GameServer server = new GameServer(GameServer.FreePort(), GameServer.DefaultDataDir);
        using ServerHost host = new ServerHost(server.Port);
        UIManager manager = OtherMenuEntry("GoTipsList");
        Assert.True(LocalServer.RunUntil(() => TestScene.Open<WidgetTipsList>() != null));
        Assert.Equal(new[] { "パズルの基本", "ギルドについて" }, TestScene.Open<WindowTipsMenu>().GetComponentsInChildren<WidgetTipsList>().Select(r => r.transform.Find("Button/Title").GetComponent<UILabel>().text));

        TestScene.Tap(manager, "ListTips[2]/Button OnClick\n");
        Assert.Equal("ギルドについて", Assert.IsType<PopupTips>(UIManager.GetTopModal()).GetComponentInChildren<WidgetTips>().transform.Find("Title").GetComponent<UILabel>().text);
    }

    // The other menu's inquiry shows the letter's kinds; a kind hands its letter, to the support address, to the device's
    // mail form (which the stand-in device doesn't have).
    [Fact]
    public void TheInquiryHandsALetterToTheMailForm()
    {
        using GameServer server = new GameServer(GameServer.FreePort(), GameServer.DefaultDataDir);
        using ServerHost host = new ServerHost(server.Port);
        UIManager manager = OtherMenuEntry("GoHelp");
        TextWriter console = Console.Out;
        StringWriter written = new StringWriter();
        Console.SetOut(written);
        try
        {
            TestScene.Tap(manager, "OpinionBtn OnClick\n");
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("NpSendMailController: no mail app here; not opened for: support@mail.example", written.ToString());
    }
}
