using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The gacha, the shop's mana buy, a monster's evolution and a weapon's equip, each through the game's own calls
// against a local server that answers each activity by its id.
public class DrawShopMonsterTests : IDisposable
{
    public void Dispose()
    {
        EngineHost.Reset();
        NpOAuthController.clearInitialized();
        // The game's prefs stay in memory from one install to the next within the test run: the next install's
        // monster tab shows the weapon tutorial again.
        TeldevoPrefs.SetInt(TeldevoPrefs.GKEY.WEAPON_SUBTUTO_SHOWED, 0);
    }

    // A server that answers an activity whose id the test names with its reply, any other with nothing, and echoes
    // the activities asked (reqData) as the game's server does.
    static LocalServer Server(Dictionary<string, string> replies)
    {
        return new LocalServer(call =>
        {
            string res = "";
            foreach (KeyValuePair<string, string> r in replies)
                if (call.Body.Contains("\"" + r.Key + "\"")) res += (res.Length > 0 ? "," : "") + "\"" + r.Key + "\":" + r.Value;
            string asked = call.Body.Split('&').FirstOrDefault(p => p.StartsWith("activityList=")) ?? "activityList={}";
            return (200, "{\"venus_status\":1,\"resData\":{" + res + "},\"reqData\":" + asked.Substring(13) + "}", 0);
        });
    }

    // The first scene, its sign-in left out, with the API agent as the scene holds it.
    static void Scene()
    {
        GameScene.Start();
        GameObject agent = new GameObject("APIAgent");
        agent.SetActive(false);
        agent.AddComponent<APIAgent>();
        agent.AddComponent<APIAccessCallbackChecker>();
        agent.SetActive(true);
        masterDataManager.Instance.IsUserDataValid = true;
    }

    // The master tables named, empty, then the monster 101 (its soul abilities group 3, experience type 1) and its
    // evolution 102.
    static void Monsters(params string[] tables)
    {
        foreach (string name in tables.Append("MonsterTable")) DataAssetManager.Instance.LoadTableSync(name);
        MonsterTable table = (MonsterTable)DataAssetManager.Instance.GetTable("MonsterTable");
        table.AddData(new MonsterTable.MonsterData { monster_id_ = 101, monster_category_id_ = 7, evolution_step_ = 1, max_level_ = 10, soul_ability_group_id_ = 3, experience_type_ = 1 });
        table.AddData(new MonsterTable.MonsterData { monster_id_ = 102, monster_category_id_ = 7, evolution_step_ = 2, max_level_ = 20 });
        masterDataManager.Instance.fastConfFlexibleBf = 1 << (int)masterDataManager.FC_FLEXIBLE_BF.OPTIMIZE_LOAD_MONSTER_DATA;
        MasterDataAssets.LoadMonsterData();
    }

    // The footer's monster tab, its weapon tutorial's five slides closed.
    const string MonsterTab = "Footer OnTapMonster\nPopupSlideHelp/Container1/WidgetTipsSlide OnTapRightButton\n"
        + "PopupSlideHelp/Container0/WidgetTipsSlide OnTapRightButton\nPopupSlideHelp/Container1/WidgetTipsSlide OnTapRightButton\n"
        + "PopupSlideHelp/Container0/WidgetTipsSlide OnTapRightButton\nPopupSlideHelp/Container1/WidgetTipsSlide OnTapRightNegaButton\n";

    // From the world map, as the user taps it: the footer's gacha tab, the gacha top's single or ten crystal draw (theme
    // 5 of 050001) and its confirmation (GACHA_PLAY: 050002's monster 1002, or 050002.playCount10's ten, 2003 new and
    // nine souls of 1002); the new monster's get animation and information are tapped through, the balls open through
    // their animator's events, and the list's close button, shown once all are revealed, goes back to the gacha top.
    [Theory]
    [InlineData("OnPushRunSingle", 1, 1002)]
    [InlineData("OnPushRunMultiple", 10, 2003)]
    public void ADrawFromTheWorldMapRevealsItsBallsAndGoesBackToTheGachaTop(string run, int balls, int first)
    {
        using MatchingTests.NewInstall game = new MatchingTests.NewInstall();
        UIManager manager = UnityEngine.Object.FindObjectOfType<UIManager>();
        TestScene.Tap(manager, "Footer OnTapGacha\nListPartGachaDetailRun " + run + "\nPopupGachaConfirm OnOK\n"
            + "ModalMonsterGetAnimation OnPress\nModalMonsterInformation OnBack\n");

        ModalGachaResultList list = Assert.IsType<ModalGachaResultList>(UIManager.GetTopModal());
        ListPartGachaResult[] shown = list.GetComponentsInChildren<ListPartGachaResult>();
        Assert.Equal(first, ((GachaResult)shown[0].GetData()["result"]).m_hitMonsterId);
        Assert.True(LocalServer.RunUntil(() => shown.Count(part => part.GachaAnimator.GetBool("IsRevealedGacha")) == balls));
        TestScene.Tap(manager, "ModalGachaResultList/CloseButton OnClick\n");
        Assert.IsType<ScreenGachaTop>(manager.m_ActiveScreen);
    }

    // The gacha top's right arrow moves to the artifact gacha's tab (050001's header 2), whose first visit shows the
    // help; its part (AFGACHA_GET_LIST, 200001) opens the appear list (200004: artifact 7001) and runs the gacha
    // through its confirm (AFGACHA_PLAY), which changes to the box's screen with the drawn artifact.
    [Fact]
    public void TheArtifactGachaTabListsItsArtifactsAndDraws()
    {
        using MatchingTests.NewInstall game = new MatchingTests.NewInstall();
        UIManager manager = UnityEngine.Object.FindObjectOfType<UIManager>();
        TestScene.Tap(manager, "Footer OnTapGacha\nWidgetGachaTabList/ArrowR OnClick\nModalWebWindow Hide\n"
            + "ListPartGachaDetailArtifact/AppearList OnClick\n");
        Assert.Equal("炎の杯", Assert.IsType<PopupArtifactGachaAppearList>(UIManager.GetTopModal()).transform.Find("Scroll/Wrap/ListPartArtifactGachaAppear/Name").GetComponent<UILabel>().text);

        TestScene.Tap(manager, "PopupArtifactGachaAppearList/Close OnClick\nListPartGachaDetailArtifact/Run OnClick\nPopupArtifactGachaConfirm OnTapOk\n");

        Assert.IsType<ScreenArtifactGachaAnimation>(manager.m_ActiveScreen);
        Assert.Equal(7001, Assert.Single(Singleton<ArtifactManager>.Instance.GetArtifactGachaResultDatas()).afterArtifactId);
    }

    // An artifact draw (AFGACHA_PLAY: one box, effect "good") changes to the box's screen as the gacha top's success
    // does; the user's tap opens the box through its animator's events, the get popup shows the artifact and, closed,
    // leads back to the gacha top.
    [Fact]
    public void AnArtifactBoxOpensOnTheTapAndItsPopupLeadsBackToTheGachaTop()
    {
        using LocalServer server = Server(new Dictionary<string, string> { { "200002", "{\"result\":[{\"base\":[1,7001,9001],\"before\":[0,0,0],\"after\":[1,0,0]}],\"effect\":2,\"heraldBf\":0}" } });
        Scene();
        DataAssetManager.Instance.LoadTableSync("ArtifactTable");
        ((ArtifactTable)DataAssetManager.Instance.GetTable("ArtifactTable")).AddData(new ArtifactTable.ArtifactData { artifact_id_ = 7001, rarity_ = 3 });
        MasterDataAssets.LoadArtifactData();
        APIAccessParameter param = new APIAccessParameter { m_parameterDictionary = new Dictionary<string, object> { { "gpThemeId", 8 }, { "gpPlayCnt", 1 } } };
        APIAgent.Instance.Access(APIAccessId.ID.AFGACHA_PLAY, null, null, null, param);
        Assert.True(LocalServer.RunUntil(() => Singleton<ArtifactManager>.Instance.GetArtifactGachaResultDatas().Count == 1));
        UIManager.ChangeScreen("ScreenArtifactGachaAnimation", new Dictionary<string, object> { { "boxViewType", 0 } });
        Assert.True(LocalServer.RunUntil(() => UIManager.Internal.m_ActiveScreen is ScreenArtifactGachaAnimation && !UIManager.IsInTransition()));
        GameScene.Frames(10);

        UIManager.Internal.m_ActiveScreen.SendMessage("OnPress");
        Assert.True(LocalServer.RunUntil(() => UIManager.GetTopModal() is ModalArtifactGetAnimation));
        GameScene.Frames(40);
        ((ModalArtifactGetAnimation)UIManager.GetTopModal()).DialogTapped();
        GameScene.Frames(40);
        ((ModalArtifactGetAnimation)UIManager.GetTopModal()).DialogTapped();

        Assert.True(LocalServer.RunUntil(() => UIManager.Internal.m_ActiveScreen is ScreenGachaTop));
    }

    // The exchange shop's list (140001) is merged into the exchange data that the game starts with.
    [Fact]
    public void TheExchangeShopsListIsKeptByItsType()
    {
        using GameServer server = new GameServer(GameServer.FreePort(), GameServer.DefaultDataDir);
        using ServerHost host = new ServerHost(server.Port);
        Scene();

        APIAgent.Instance.Access(APIAccessId.ID.EXCHANGE_TOP);

        Assert.True(LocalServer.RunUntil(() => masterDataManager.Instance.exchangeData.exchangeList.ContainsKey(2)));
        Assert.Equal("Exchange", Assert.Single(masterDataManager.Instance.exchangeData.exchangeList[2]).name);
    }

    [Fact]
    public void AManaBuyIsSentAndCountsTheServersMana()
    {
        using GameServer server = new GameServer(GameServer.FreePort(), GameServer.DefaultDataDir);
        using ServerHost host = new ServerHost(server.Port);
        Scene();
        masterDataManager.Instance.userDataInfo = new userData { StarPiece = 50, Gamemoney = 0 };
        ShopBothUserData mana = new ShopBothUserData { ShopAssetId = 31, DataType = ShopBothUserData.DATA_TYPE.TYPE_GAMEMONEY, PriceExchange = 10, GameMoneyNum = 5000 };
        ShopData shop = new ShopData { shopDefaultUserDataArray = new[] { mana } };
        ListPartShop offer = (ListPartShop)UIManager.LoadCommonWidget("ListPartShop", new Dictionary<string, object>
        {
            { "ShopType", PopupShop.SHOP_ITEM_TYPE.MANA }, { "ShopData", shop }, { "ItemIndex", 0 }, { "ShopBothData", mana }, { "ShopReference", null },
        });

        offer.AccessShop();
        GameScene.Frames(3);
        ((PopupShopExchange)UIManager.GetTopModal()).Confirm();

        Assert.True(LocalServer.RunUntil(() => !DataAgent.Instance.HaltPurchase));
        Assert.Equal(1000, masterDataManager.Instance.userDataInfo.Gamemoney);
        Assert.NotNull(UIManager.GetTopModal().GetComponentInChildren<ShopResult>());
    }

    // From the world map the shop's third offer (060001: 550 crystals for mana, past the 500 held) opens the quick buy on
    // its mana layout with the crystal offer that covers the 50 short (60); its close (the friend invite offered once)
    // goes back to the shop, nothing paid.
    [Fact]
    public void AnExchangePastTheCrystalsHeldOpensTheQuickBuyAndClosesBackToTheShop()
    {
        using MatchingTests.NewInstall game = new MatchingTests.NewInstall();
        UIManager manager = UnityEngine.Object.FindObjectOfType<UIManager>();
        TestScene.Tap(manager, "Footer OnTapShop\nListPartShop[3]/Wrap/ManaButton OnClick\n");
        Assert.Equal("60", TestScene.Open<PopupQuickBuy>().transform.Find("Mana/Crystal").GetComponent<UILabel>().text);

        TestScene.Tap(manager, "PopupQuickBuy/Close OnClick\nPopupInvite CloseBtn\n");
        Assert.IsType<PopupShop>(UIManager.GetTopModal());
        Assert.Equal(500, masterDataManager.Instance.userDataInfo.StarPiece);
    }

    // From the world map, as the user taps it: the monster tab (its weapon tutorial's slides closed), the centre
    // monster's upgrade view (101, monster 1001, whose material 1 the stand-in user holds) and its evolve button, which
    // the unfinished evolution tutorial sends straight to MONSTER_EVOLUTION; the evolution screen shows 1001 becoming
    // its next form 1004: its animator's steps turn the monster into it (ChangeMonster's fade) and show its stars.
    [Fact]
    public void AnEvolutionShowsTheEvolvedMonster()
    {
        using MatchingTests.NewInstall game = new MatchingTests.NewInstall();
        UIManager manager = UnityEngine.Object.FindObjectOfType<UIManager>();
        TestScene.Tap(manager, MonsterTab + "MonsterParty1 TappedMonsterCamp\nUpgrade/Evolve OnClick\n");

        ScreenEvolve screen = Assert.IsType<ScreenEvolve>(manager.m_ActiveScreen);
        Assert.Equal(1001, screen.GetData()["MonsterID"]);
        Assert.Equal(1004, screen.GetData()["EvolveMonsterID"]);
        // The press waits for the evolution's clip to end (the monster changed, the stars shown: a press before them
        // is dropped), then ends it.
        TestScene.Tap(manager, "ScreenEvolveAnimation OnPress\n");
        Assert.IsType<ScreenMonsterManage>(manager.m_ActiveScreen);
    }

    // Past the evolution tutorial (102, which can't evolve, shows its message, which ends it), 101's evolve opens the
    // evolve with souls: its plus adds a soul that the server offers (010305: 600 mana), the ability reached shows,
    // and its evolve (MONSTER_EVOLUTION) goes to the evolution screen with the monster as it was.
    [Fact]
    public void AnEvolutionPastTheTutorialAddsTheChosenSouls()
    {
        using MatchingTests.NewInstall game = new MatchingTests.NewInstall();
        UIManager manager = UnityEngine.Object.FindObjectOfType<UIManager>();
        TestScene.Tap(manager, MonsterTab + "MonsterParty1/Slots/1 OnClick\nMonsterParty1 TappedMonsterCamp\n"
            + "TutorialOverlay/Middle/TabS OnClick\nTutorialOverlay/Middle/TabS OnClick\nFooter OnTapBack\nFooter OnTapMonster\n"
            + "MonsterParty1 TappedMonsterCamp\nUpgrade/Evolve OnClick\nPopupEvolveSoul/wrap/Soul/Plus OnClick\n");
        PopupEvolveSoul popup = TestScene.Open<PopupEvolveSoul>();
        Assert.Equal("600", popup.transform.Find("wrap/Soul/Cost").GetComponent<UILabel>().text);
        Assert.Equal("火の心得", popup.GetComponentInChildren<WidgetSoulAbilityInfo>().transform.Find("Ability/Name").GetComponent<UILabel>().text);

        TestScene.Tap(manager, "PopupEvolveSoul/wrap/Evolve OnClick\n");
        ScreenEvolve screen = Assert.IsType<ScreenEvolve>(manager.m_ActiveScreen);
        Assert.Equal(1004, screen.GetData()["EvolveMonsterID"]);
        Assert.Equal(101, ((userMonsterData)screen.GetData()["OldUserMonster"]).UserMonsterId);
    }

    // From the world map, as the user taps it: the monster tab (its weapon tutorial's slides closed), the party's
    // second slot (monster 102, no weapon) as the centre, its equip button's weapon list, the weapon (3001, on 101)
    // and its equip; the confirmation's WEAPON_EQUIP answered, the confirmation and the lists close (a failure
    // leaves it open).
    [Fact]
    public void AWeaponIsEquippedFromThePartyViewsEquipButton()
    {
        using MatchingTests.NewInstall game = new MatchingTests.NewInstall();
        UIManager manager = UnityEngine.Object.FindObjectOfType<UIManager>();
        TestScene.Tap(manager, MonsterTab + "MonsterParty1/Slots/1 OnClick\nMonsterParty1/Weapon/EquipButton OnClick\nWidgetWeaponIcon OnRelease\nModalWeaponInformation OnEquip\n");
        Assert.IsType<ModalWeaponEquipConfirm>(UIManager.GetTopModal());

        TestScene.Tap(manager, "ModalWeaponEquipConfirm OnBtnDecide\n");

        Assert.Null(UIManager.GetTopModal());
    }

    // From the world map, as the user taps it: the monster tab, the second slot's monster (102, monster 1002, which
    // can't evolve) as the centre and its upgrade view, whose evolution and enhance tutorials' messages are tapped away;
    // the enhance button's mana level-up of one level (MONSTER_POWER_UP) closes on its reply and sets the view up again,
    // so the soul button takes the tap: its seeds (1002's first soul needs 3, the user holds 10) are used
    // (MONSTER_SEED_EXCHANGE) and the soul's animation opens.
    [Fact]
    public void TheUpgradeViewsEnhanceAndSoulButtonsSendTheirRequests()
    {
        using MatchingTests.NewInstall game = new MatchingTests.NewInstall();
        UIManager manager = UnityEngine.Object.FindObjectOfType<UIManager>();
        TestScene.Tap(manager, MonsterTab + "MonsterParty1/Slots/1 OnClick\nMonsterParty1 TappedMonsterCamp\n"
            + "TutorialOverlay/Middle/TabS OnClick\nTutorialOverlay/Middle/TabS OnClick\n"
            + "Upgrade/Enhance OnClick\nPopupManaLevelUp OnPlus\nPopupManaLevelUp OnOK\n");
        Assert.Null(UIManager.GetTopModal());

        TestScene.Tap(manager, "Upgrade/Soul OnClick\nModalSoulUpSelect OnPress_UseSoulSeed\nPopupSoulSeedConfirm/Soul/Use OnClick\n"
            + "ModalMessage NextButton success\n");

        Assert.True(Assert.IsType<ModalMonsterGetAnimation>(UIManager.GetTopModal()).GetData().ContainsKey("SoulSeed"));
    }

    // The party box's edit button opens the party edit, whose list shows the party's four monsters first; tapping the
    // fourth (104) takes it out and the proceed button saves the party (MONSTER_SET_PARTY_ALL), which closes the edit.
    [Fact]
    public void ThePartyEditTakesAMonsterOutAndSavesTheParty()
    {
        using MatchingTests.NewInstall game = new MatchingTests.NewInstall();
        UIManager manager = UnityEngine.Object.FindObjectOfType<UIManager>();

        TestScene.Tap(manager, MonsterTab + "MonsterParty1/EditButton_Small OnClick\nDRVRow0/WidgetMonsterIcon[4] OnClick\n"
            + "WindowMonsterPartyEdit/Proceed OnClick\n");

        Assert.Null(UIManager.GetTopModal());
        userMonsterPartyData saved = masterDataManager.Instance.userMonster.getMonsterPartyData(1);
        Assert.Equal((103, 0), (saved.UserMonsterId3, saved.UserMonsterId4));
    }

    // A row of icons moved one monster on, as the list's wrap moves a row (DrumRollView sets its first index and count
    // and builds it again), then back: each monster is linked again to the icon that shows it. The party edit's rows
    // (DRVRowMonster) and the monster list's (DRVRowMonsterList, the monster screen's list button).
    [Theory]
    [InlineData("MonsterParty1/EditButton_Small OnClick\n", typeof(DRVRowMonster))]
    [InlineData("Party/List OnClick\n", typeof(DRVRowMonsterList))]
    public void AMonsterRowMovedOnAndBackLinksEachMonsterToTheIconThatShowsIt(string open, Type rowType)
    {
        using MatchingTests.NewInstall game = new MatchingTests.NewInstall();
        UIManager manager = UnityEngine.Object.FindObjectOfType<UIManager>();
        TestScene.Tap(manager, MonsterTab + open);
        DRVRow row = TestScene.Open<DRVRow>();
        Assert.IsType(rowType, row);
        int columns = row.Column;

        row.Column = columns - 1;
        row.IndexToData = 1;
        row.InitColumns();
        row.Column = columns;
        row.IndexToData = 0;
        row.InitColumns();

        MonsterIcon[] icons = row.GetComponentsInChildren<MonsterIcon>();
        Assert.All(icons, icon => Assert.Same(icon, icon.uimd.comMonsterIcon));
    }

    // The upgrade view of 103 (monster 1003, whose next form 1005 is a rebirth's: its rebirth button shows once the
    // tutorials' messages are tapped away) opens the rebirth's top, set up with the reborn form, then its first visit's
    // how-to; its challenge plays the trial's opening, whose end opens the trial's confirm. The monster list's button
    // opens the owned monsters, a tap on one its information.
    [Fact]
    public void TheRebirthTopAndTheMonsterListOpenFromTheMonsterScreen()
    {
        using MatchingTests.NewInstall game = new MatchingTests.NewInstall();
        UIManager manager = UnityEngine.Object.FindObjectOfType<UIManager>();

        TestScene.Tap(manager, MonsterTab + "Party/List OnClick\nDRVRow0/WidgetMonsterIcon[2] OnClick\n");
        Assert.IsType<ModalMonsterInformation>(UIManager.GetTopModal());
        TestScene.Tap(manager, "ModalMonsterInformation OnBack\nModalMonsterList Hide\nMonsterParty1/Slots/2 OnClick\nMonsterParty1 TappedMonsterCamp\n"
            + "TutorialOverlay/Middle/TabS OnClick\nTutorialOverlay/Middle/TabS OnClick\nUpgrade/RebirthInfo OnClick\n");

        Assert.IsType<ScreenRebirthTop>(manager.m_ActiveScreen);
        Assert.IsType<ModalWebWindow>(UIManager.GetTopModal());
        TestScene.Tap(manager, "ModalWebWindow Hide\nScreenRebirthTop/Challenge OnClick\n");
        Assert.True(LocalServer.RunUntil(() => UIManager.GetTopModal() is PopupRebirthQuestConfirm));
    }

    // A weapon's information (the weapon list's 3001) opens the workshop by its button; past the workshop's two help
    // slides its list (140101: 3001's refine to soul 2 for 100 mana) refines the weapon through the confirm and its
    // message (EXCHANGE_WORKSHOP_EXEC), whose result's effect ends in the got item's window.
    [Fact]
    public void TheWorkshopFromAWeaponsInformationRefinesTheWeapon()
    {
        using MatchingTests.NewInstall game = new MatchingTests.NewInstall();
        UIManager manager = UnityEngine.Object.FindObjectOfType<UIManager>();

        TestScene.Tap(manager, MonsterTab + "MonsterParty1/Slots/1 OnClick\nMonsterParty1/Weapon/EquipButton OnClick\nWidgetWeaponIcon OnRelease\n"
            + "ModalWeaponInformation/Workshop OnClick\nPopupSlideHelp/Container1/WidgetTipsSlide OnTapRightButton\n"
            + "PopupSlideHelp/Container0/WidgetTipsSlide OnTapRightNegaButton\nListPartWorkshop/Refine OnClick\n"
            + "PopupWorkshopConfirm/Refine OnClick\nModalMessage NextButton success\n");

        Assert.IsType<ModalStageClearItemGet>(UIManager.GetTopModal());
    }

    // The mana level-up asks for the exp that the chosen level needs (two exp a mana) and hands back the monster.
    [Fact]
    public void AManaLevelUpSendsTheExpOfTheChosenLevel()
    {
        using LocalServer server = Server(new Dictionary<string, string> { { "010201", "{\"fusionType\":1}" } });
        Scene();
        Monsters("MonsterExperienceTable");
        MonsterExperienceTable exp = (MonsterExperienceTable)DataAssetManager.Instance.GetTable("MonsterExperienceTable");
        foreach (int[] row in new[] { new[] { 1, 0 }, new[] { 2, 100 }, new[] { 3, 301 } }) exp.AddData(new MonsterExperienceTable.MonsterExperienceData { experience_type_ = 1, level_ = row[0], experience_num_ = row[1] });
        MasterDataAssets.LoadMonsterExperienceData();
        masterDataManager.Instance.userDataInfo = new userData { Gamemoney = 1000 };
        userMonsterData owned = new userMonsterData { UserMonsterId = 5001, MonsterId = 101, Level = 1 };
        masterDataManager.Instance.userMonster.SetMonsterList(new Dictionary<int, userMonsterData> { { 5001, owned } });
        Dictionary<string, object> returned = null;
        UIManager.ShowModal("PopupManaLevelUp", new Dictionary<string, object> { { "UserMonster", owned } }, x => returned = x);
        GameScene.Frames(3);

        PopupManaLevelUp popup = (PopupManaLevelUp)UIManager.GetTopModal();
        popup.OnPlus();
        popup.OnOK();

        Assert.True(LocalServer.RunUntil(() => returned != null));
        Assert.Contains(server.Calls, c => c.Body.Contains("\"010201\":{\"baseMonster\":5001,\"addExp\":301"));
        Assert.Same(owned, returned["ReturningMonster"]);
    }

    // The crystal awakening asks the server for its crystal count, then awakes with that many crystals.
    [Fact]
    public void ACrystalAwakeningPaysTheCountTheServerAsks()
    {
        using LocalServer server = Server(new Dictionary<string, string> { { "010307", "{\"needItemList\":{\"1\":30}}" }, { "010306", "{}" } });
        Scene();
        Monsters();
        masterDataManager.Instance.userDataInfo = new userData { StarPiece = 50 };
        userMonsterData owned = new userMonsterData { UserMonsterId = 5001, MonsterId = 101, Level = 10 };
        masterDataManager.Instance.userMonster.SetMonsterList(new Dictionary<int, userMonsterData> { { 5001, owned } });
        Dictionary<string, object> returned = null;
        UIManager.ShowModal("PopupCrystalAwake", new Dictionary<string, object> { { "UserMonster", owned } }, x => returned = x);
        Assert.True(LocalServer.RunUntil(() => masterDataManager.Instance.userMonster.ArousalNeedData != null));
        GameScene.Frames(3);

        ((PopupCrystalAwake)UIManager.GetTopModal()).OnOK();

        Assert.True(LocalServer.RunUntil(() => returned != null));
        Assert.Contains(server.Calls, c => c.Body.Contains("\"010306\":{\"baseMonster\":101,\"num\":30,\"type\":1"));
        Assert.Same(owned, returned["ReturningMonster"]);
    }
}
