using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The first scene of example/, run into ScreenDownloadTitle. With no game server its sign-in only fails and opens
// its error dialog, so the API agent is taken out of the scene and the dialog closed.
static class GameScene
{
    public static UIManager Start()
    {
        EngineHost.Reset();
        UIManager manager = FirstScene.Load();
        // Sixty frames of 1/30 s is two simulated seconds, enough for the splash to hand over to
        // the download title.
        EngineHost.Run(60, 1f / 30f);
        // DestroyImmediate removes the object within this call, so it is gone before HideAllModals
        // runs and before the manager is returned.
        UnityEngine.Object.DestroyImmediate(GameObject.Find("APIAgent"));
        UIManager.HideAllModals();
        return manager;
    }

    public static void Frames(int count)
    {
        // Each frame is 1/30 s, so Frames(30) is one simulated second and Frames(45) is 1.5 s.
        EngineHost.Run(count, 1f / 30f);
    }

    // A transition named as given, with no animation: its first half ends on the next frame.
    public static void Transition(UIManager manager, string name)
    {
        // The object's name is what the third argument of ChangeScreen has to match, such as
        // "Fade".
        GameObject transition = new GameObject(name);
        transition.AddComponent<UITransitionComponent>();
        manager.TransitionManager.Setup(new[] { transition });
    }
}

public class UiTests
{
    [Fact]
    public void APassthroughScreenGetsItsParametersAndChangesToTheScreenTheyName()
    {
        UIManager manager = GameScene.Start();
        // The passthrough screen reads ChangeToScreen from its data and moves on to the screen it
        // names.
        UIManager.ChangeScreen("ScreenPassthrough", new Dictionary<string, object> { { "ChangeToScreen", "ScreenMonsterEvolution" } });
        GameScene.Frames(30);

        Assert.Equal("ScreenMonsterEvolution", manager.m_ActiveScreen.name);
        // The passthrough is recorded as the previous screen, so it takes part in the screen
        // history.
        Assert.Equal("ScreenPassthrough", UIManager.PreviousScreen());
        Assert.Equal(UIBase.UIState.READY, manager.m_ActiveScreen.CurrentState);
        EngineHost.Reset();
    }

    [Fact]
    public void AChangeThroughATransitionSwapsTheScreenAtItsApexAndIgnoresAnotherChangeMeanwhile()
    {
        UIManager manager = GameScene.Start();
        GameScene.Transition(manager, "Fade");
        Dictionary<string, object> passed = new Dictionary<string, object> { { "From", "test" } };

        UIManager.ChangeScreen("ScreenMonsterEvolution", passed, "Fade");
        Assert.True(UIManager.IsInTransition());
        // Asked for while the Fade transition is still running, this change must be dropped: the
        // asserts expect ScreenMonsterEvolution, not the ranking menu.
        UIManager.ChangeScreen("ScreenRankingMenu");
        GameScene.Frames(30);

        Assert.False(UIManager.IsInTransition());
        Assert.Equal("ScreenMonsterEvolution", manager.m_ActiveScreen.name);
        // Same, not Equal: the screen must hold the very dictionary given to ChangeScreen.
        Assert.Same(passed, manager.m_ActiveScreen.GetData());
        EngineHost.Reset();
    }

    [Fact]
    public void ATransitionGivenAMinimumWaitEndsNoSoonerThanThat()
    {
        UIManager manager = GameScene.Start();
        GameScene.Transition(manager, "Fade");

        UIManager.ChangeScreen("ScreenMonsterEvolution", new Dictionary<string, object> { { "minWaitTime", 2f } }, "Fade");
        // 45 frames is 1.5 s: the screen has already swapped, but the 2 s minimum keeps the
        // transition running.
        GameScene.Frames(45);
        Assert.Equal("ScreenMonsterEvolution", manager.m_ActiveScreen.name);
        Assert.True(UIManager.IsInTransition());
        // 20 more frames bring the total to about 2.17 s, past the minimum, so the transition must
        // have ended.
        GameScene.Frames(20);

        Assert.False(UIManager.IsInTransition());
        EngineHost.Reset();
    }

    [Fact]
    public void BackOnAScreenReturnsToThePreviousOneAndAChangeToTheActiveScreenIsIgnored()
    {
        UIManager manager = GameScene.Start();
        // An empty transition name changes the screen without a transition, so ten frames are
        // enough.
        UIManager.ChangeScreen("ScreenMonsterEvolution", null, "");
        GameScene.Frames(10);
        UIManager.ChangeScreen("ScreenRankingMenu", null, "");
        GameScene.Frames(10);
        UIScreen ranking = manager.m_ActiveScreen;
        // Changing to the screen that is already active must keep the same instance rather than
        // building a new one.
        UIManager.ChangeScreen("ScreenRankingMenu", null, "");
        GameScene.Frames(10);
        Assert.Same(ranking, manager.m_ActiveScreen);

        // Back from the ranking menu returns to ScreenMonsterEvolution, and the ranking menu
        // becomes the previous screen.
        manager.AndroidBackButton();
        GameScene.Frames(10);

        Assert.Equal("ScreenMonsterEvolution", manager.m_ActiveScreen.name);
        Assert.Equal("ScreenRankingMenu", UIManager.PreviousScreen());
        EngineHost.Reset();
    }

    [Fact]
    public void AModalShowsItsDataAndHandsItsAnswerToTheCallbackWhenItCloses()
    {
        GameScene.Start();
        Dictionary<string, object> answer = null;

        UIBase modal = UIManager.ShowModal("ModalFullEnhanceConfirm", new Dictionary<string, object> { { "Level", "12" }, { "Mana", "3400" } }, d => answer = d);
        Assert.Same(modal, UIManager.GetTopModal());
        // Passing true includes inactive labels; their texts must come out in order as Level then
        // Mana.
        Assert.Equal(new[] { "12", "3400" }, System.Array.ConvertAll(modal.GetComponentsInChildren<UILabel>(true), l => l.text));

        ((ModalFullEnhanceConfirm)modal).OnClick_Accept();

        // No frames are run after the accept, so the callback and the modal's close must both
        // happen within OnClick_Accept.
        Assert.Equal(true, answer["Accept"]);
        Assert.Equal(0, UIManager.GetModalCount());
        EngineHost.Reset();
    }

    [Fact]
    public void AMessageModalOpensInItsContainerFromTheProjectsPrefabsAndItsButtonAnswersTheCallback()
    {
        GameScene.Start();
        Dictionary<string, object> answer = null;

        UIBase modal = UIManager.ShowModal("ModalMessage", new Dictionary<string, object> { { "Title", "T" }, { "Message", "M" } }, d => answer = d);
        Assert.IsType<UIModalContainer>(modal.ParentUI);
        Assert.Equal("M", modal.transform.Find("wrap/Message").GetComponent<UILabel>().text);
        Assert.False(modal.transform.Find("wrap/Btn_Yes").gameObject.activeSelf);
        // SendMessage calls the button's OnClick handler as a tap would; Btn_Yes is inactive
        // because this message shows the single-button layout.
        modal.transform.Find("wrap/Btn_Yes_Single").gameObject.SendMessage("OnClick");
        GameScene.Frames(30);

        Assert.Equal("success", answer["Response"]);
        Assert.Equal(0, UIManager.GetModalCount());
        EngineHost.Reset();
    }

    // Each prefab that the project holds as a file loads with its root script (a field or part renamed in src/
    // breaks its file); a window, modal or overlay's is a UIBase.
    [Fact]
    public void EveryPrefabFileOfTheProjectLoadsWithItsRootScript()
    {
        EngineHost.Reset();
        string folder = System.IO.Path.Combine(System.AppContext.BaseDirectory, "Resources");
        foreach (string file in System.IO.Directory.GetFiles(folder, "*.prefab", System.IO.SearchOption.AllDirectories))
        {
            // Backslashes are turned into slashes so the same relative path works on Windows.
            string path = System.IO.Path.GetRelativePath(folder, file).Replace('\\', '/');
            // Resources.Load takes the path without its extension, so ".prefab" is cut off.
            GameObject prefab = Resources.Load<GameObject>(path.Substring(0, path.Length - ".prefab".Length));
            // Prefabs under UIPrefabs/ need a UIBase at the root, while any other prefab needs
            // only some Behaviour; the path is the failure message, naming the file that broke.
            Assert.True((path.StartsWith("UIPrefabs/") ? prefab.GetComponent<UIBase>() : prefab.GetComponent<Behaviour>()) != null, path);
        }
    }

    [Fact]
    public void ClosingAModalUnderTheTopKeepsTheOthersInOrderAndBackClosesTheTopOne()
    {
        GameScene.Start();
        List<string> closed = new List<string>();
        UIBase first = UIManager.ShowModal("ModalPassConfirm", null, d => closed.Add("first"));
        UIBase second = UIManager.ShowModal("PopupCredit", null, d => closed.Add("second"));
        UIBase third = UIManager.ShowModal("ModalRedlConfirm", null, d => closed.Add("third"));

        // Hiding the middle modal closes it alone; the third stays on top and the first stays
        // under it.
        second.Hide();
        Assert.Equal(2, UIManager.GetModalCount());
        Assert.Same(third, UIManager.GetTopModal());

        UIManager.Internal.AndroidBackButton();
        Assert.Same(first, UIManager.GetTopModal());
        UIManager.Internal.AndroidBackButton();

        // The callbacks run in the order the modals closed: the middle one, then each top one in
        // turn as back closes it.
        Assert.Equal(new[] { "second", "third", "first" }, closed);
        Assert.Equal(0, UIManager.GetModalCount());
        Assert.Equal("ScreenDownloadTitle", UIManager.Internal.m_ActiveScreen.name);
        EngineHost.Reset();
    }

    [Fact]
    public void AModalShownWithoutOverlapClosesTheOneOfTheSameNameFirst()
    {
        GameScene.Start();
        bool firstClosed = false;
        UIManager.ShowModal("PopupCredit", null, d => firstClosed = true);

        // With overlap false, the earlier PopupCredit is closed, and its callback run, before the
        // new one opens, so one modal is left.
        UIBase second = UIManager.ShowModal("PopupCredit", new Dictionary<string, object> { { "overlap", false } });

        Assert.True(firstClosed);
        Assert.Equal(1, UIManager.GetModalCount());
        Assert.Same(second, UIManager.GetTopModal());
        EngineHost.Reset();
    }

    [Fact]
    public void ACommonWindowOpensOnceAndClosesWithItsCallbackWhenTheScreenChanges()
    {
        UIManager manager = GameScene.Start();
        Dictionary<string, object> closedWith = null;
        UIBase window = UIManager.ShowCommonWindow("PopupCredit", null, d => closedWith = d);
        Assert.Same(window, UIManager.GetWindow("PopupCredit"));
        // A second request for a common window that is already open returns null instead of
        // opening a copy.
        Assert.Null(UIManager.ShowCommonWindow("PopupCredit"));

        UIManager.ChangeScreen("ScreenMonsterEvolution", null, "");
        GameScene.Frames(10);

        // The screen change closes the window and hands its callback a non-null dictionary; once
        // it is closed, the window can be opened again.
        Assert.NotNull(closedWith);
        Assert.Null(UIManager.GetWindow("PopupCredit"));
        Assert.NotNull(UIManager.ShowCommonWindow("PopupCredit"));
        EngineHost.Reset();
    }

    // A cached window is unloaded by a part of its name (the search that UnloadCachedWindow makes).
    [Fact]
    public void ACachedWindowIsUnloadedByAPartOfItsName()
    {
        GameScene.Start();
        UIBase window = UIManager.ShowCommonWindow("PopupCredit");
        // KeepCached makes Hide leave the window in place, so GetWindow still finds it five frames
        // later.
        window.KeepCached = true;
        window.Hide();
        GameScene.Frames(5);
        Assert.Same(window, UIManager.GetWindow("PopupCredit"));

        // "Credit" is only part of the window's name, and it is still enough to unload
        // PopupCredit.
        UIManager.UnloadCachedWindow("Credit");

        Assert.Null(UIManager.GetWindow("PopupCredit"));
        EngineHost.Reset();
    }

    // The backup detail opened in the ordinary way stays open until it is closed.
    [Fact]
    public void TheBackupDetailStaysOpenUntilItIsClosed()
    {
        GameScene.Start();
        UIBase detail = UIManager.ShowModal("PopupBackupDetail", null);
        GameScene.Frames(10);
        Assert.Same(detail, UIManager.GetTopModal());

        // The modal count is checked right after Hide with no frames in between, so the close must
        // take effect at once.
        detail.Hide();

        Assert.Equal(0, UIManager.GetModalCount());
        EngineHost.Reset();
    }

    [Fact]
    public void AnOverlayShownTwiceStaysUntilItsSecondSoftClose()
    {
        GameScene.Start();
        UIManager.ShowOverlay("ScreenShotOverlay");
        // Shown twice, the overlay needs two soft closes: the first leaves it active and the
        // second hides it.
        UIManager.ShowOverlay("ScreenShotOverlay");

        UIManager.CloseOverlaySoft("ScreenShotOverlay");
        Assert.True(UIManager.IsActiveOverlay("ScreenShotOverlay"));
        UIManager.CloseOverlaySoft("ScreenShotOverlay");
        Assert.False(UIManager.IsActiveOverlay("ScreenShotOverlay"));
        EngineHost.Reset();
    }

    [Fact]
    public void AListPartShowsTheDataItIsGivenAndItsUpdates()
    {
        UIManager manager = GameScene.Start();
        // The list part is parented under the manager's Screens, and its title label shows the
        // "title" entry of its data.
        UIBase part = UIManager.LoadCommonWidget("ListPartHistory", new Dictionary<string, object> { { "title", "召喚履歴" }, { "index", 0 } }, manager.Screens);
        UILabel title = part.GetComponentInChildren<UILabel>();
        Assert.Equal("召喚履歴", title.text);

        // UpdateData must refresh the same label, not build a new one.
        part.UpdateData(new Dictionary<string, object> { { "title", "プレゼント履歴" }, { "index", 2 } });

        Assert.Equal("プレゼント履歴", title.text);
        EngineHost.Reset();
    }

    static TimeEventText EventTime(int secondsLeft)
    {
        Dictionary<string, MessageTable.MessageData> messages = DataAssetManager.Instance.GetMessageLookup();
        // The source text holds a backslash followed by n, and the expected text has a real line
        // break, so TimeEventText must turn that pair into a new line.
        messages["EVENT_TIME_UNIT_TEXT"] = new MessageTable.MessageData { search_key_ = "EVENT_TIME_UNIT_TEXT", message_text_ = "残り{0}分\\n開催中" };
        messages["EVENT_TIME_A_LITTLE"] = new MessageTable.MessageData { search_key_ = "EVENT_TIME_A_LITTLE", message_text_ = "まもなく終了" };
        TimeEventText text = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("TimeEventText")).GetComponent<TimeEventText>();
        // The end time is now plus secondsLeft in seconds, so -1 gives an event that has already
        // ended.
        text.endTimeSecond = UIUtil.UtcNowTime + secondsLeft;
        return text;
    }

    [Theory]
    [InlineData(630, "残り10分\n開催中")]
    [InlineData(30, "まもなく終了")]
    public void AnEventsTimeLeftShowsInWholeMinutesAndUnderAMinuteAsAShortText(int secondsLeft, string shown)
    {
        EngineHost.Reset();
        TimeEventText text = EventTime(secondsLeft);
        // One 0.1 s frame is enough for the label to receive its first text.
        EngineHost.RunFrame(0.1f);

        Assert.Equal(shown, text.GetComponentInChildren<UILabel>().text);
        EngineHost.Reset();
    }

    [Fact]
    public void AnEventTimeThatHasPassedHidesItselfAndRunsItsEndActionOnce()
    {
        EngineHost.Reset();
        TimeEventText text = EventTime(-1);
        int ended = 0;
        text.endAction = () => ended++;
        // Sixty frames is two simulated seconds after the end, yet the counter must stay at 1, so
        // the end action does not repeat from frame to frame.
        EngineHost.Run(60, 1f / 30f);

        Assert.False(text.gameObject.activeSelf);
        Assert.Equal(1, ended);
        EngineHost.Reset();
    }
}
