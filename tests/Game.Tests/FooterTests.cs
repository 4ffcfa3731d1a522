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

    static T Open<T>() where T : Component
    {
        return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.gameObject.activeInHierarchy);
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
        OtherScreenController other = Open<OtherScreenController>();
        Assert.NotNull(other);
        ListPartOther options = other.GetComponentsInChildren<ListPartOther>()
            .Single(part => part.GetComponentInChildren<UILabel>().text == UIManager.LocalizeKey("OPTION_TITLE"));
        options.transform.Find("Button").SendMessage("OnClick");
        Assert.True(LocalServer.RunUntil(() => Open<OptionsDialog>() != null));

        manager.AndroidBackButton();
        Assert.True(LocalServer.RunUntil(() => Open<OptionsDialog>() == null));
        manager.AndroidBackButton();
        Assert.True(LocalServer.RunUntil(() => Open<OtherScreenController>() == null));
        Taps gacha = new Taps(new StringReader("Footer OnTapGacha\n"));
        Assert.True(LocalServer.RunUntil(() => gacha.Step(manager) == null && manager.m_ActiveScreen is ScreenGachaTop, 60000));
    }

    // From the world map the shop tab lists the stand-in server's goods (060001: a crystal offer and a mana offer, a row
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
        ListPartShop[] rows = Open<PopupShop>().GetComponentsInChildren<ListPartShop>();
        Assert.Equal(3, rows.Length);
        Assert.Equal("¥1,000", rows[0].transform.Find("Wrap/CrystalButton/Price").GetComponent<UILabel>().text);
        Assert.Equal("5,000", rows[1].transform.Find("Wrap/ManaButton/Amount").GetComponent<UILabel>().text);

        Tap(manager, "ListPartShop[2]/Wrap/ManaButton OnClick\nPopupShopExchange Confirm\n");
        Assert.NotNull(Open<PopupShopExchange>().GetComponentInChildren<ShopResult>());
        Assert.False(DataAgent.Instance.HaltPurchase);

        Open<PopupShopExchange>().Hide();
        Tap(manager, "ListPartShop[1]/Wrap/CrystalButton OnClick\nPopupBuyConfirm/Decide OnClick\n");
        Assert.Equal(UIManager.LocalizeTitleKey("ERROR_BUY_CRYSTAL", "購入エラー"),
            Assert.IsType<ModalMessage>(UIManager.GetTopModal()).transform.Find("wrap/Title").GetComponent<UILabel>().text);
        Tap(manager, "ModalMessage NextButton success\n");
        Assert.IsType<PopupBuyConfirm>(UIManager.GetTopModal());
        Assert.Null(Open<PopupPurchaseConfirm>());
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
}
