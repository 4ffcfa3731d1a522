/*
 * Checks that a Lua failure inside a CpLuaSandbox reaches the C# caller as a false result with
 * LastErrorMessage set, and that the sandbox keeps working afterwards. NewSandbox resets the
 * engine host, registers the in-memory loader and loads the main script, which every sandbox test
 * relies on. Each of those tests ends with DeleteSandbox and another Reset. WithScripts starts the
 * whole game against a local GameServer that serves the given scripts as the ScriptData bundle,
 * then hands the UIManager to a window test.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using SELLEVIK.Zenbevan.Script;
using UnityEngine;
using Xunit;

public class LuaErrorTests
{
    /// <summary>
    /// Serves scripts from memory. Readable accepts any name that starts with "LuaErrorTests", so
    /// "NotAScript" is refused before any parse.
    /// </summary>
    private class StringLoader : ICpLuaFileLoader
    {
        /// <summary>
        /// Only "LuaErrorTestsBroken" gets the unterminated Broken text; every other readable name
        /// gets Script.
        /// </summary>
        public Stream OpenFile(string file_name) { return new MemoryStream(Encoding.UTF8.GetBytes(file_name == "LuaErrorTestsBroken" ? Broken : Script)); }
        public bool Readable(string file_name) { return file_name.StartsWith("LuaErrorTests"); }
    }

    /// <summary>
    /// The function header is never closed, so this chunk fails while it is parsed, before any of
    /// it runs.
    /// </summary>
    private const string Broken = "function Ok(\n";

    /// <summary>
    /// Each function fails in its own way. Raise calls error, WrongInstance calls an AbilityData
    /// getter on a MonsterData, and CallMissing indexes an undefined global. Update yields once
    /// before it raises, so its error only shows on a second resume.
    /// </summary>
    private const string Script =
        "function Ok() return 1 end\n" +
        "function Raise() error('no party') end\n" +
        "function WrongInstance() return AbilityData.Get_Name(MonsterData.New()) end\n" +
        "function CallMissing() return NoSuchModule.Get_Name() end\n" +
        "function Update() coroutine.yield() error('update failed') end\n";

    /// <summary>
    /// This one shared instance is registered again by every NewSandbox call.
    /// </summary>
    private static readonly StringLoader Loader = new StringLoader();

    private static CpLuaSandbox NewSandbox()
    {
        // The reset comes before AddLoader and before the engine object is created, so both are
        // set up on a freshly reset host.
        EngineHost.Reset();
        CpLuaFileUtility.AddLoader(Loader);
        // The CpScriptEngine component made here is the one the thread test later finds with
        // FindObjectOfType.
        CpLuaSandbox sandbox = new GameObject("LuaErrorTests").AddComponent<CpScriptEngine>().GetNewSandbox();
        // Every test here needs the main script loaded; on failure the assert shows the sandbox's
        // message.
        Assert.True(sandbox.DoFile("LuaErrorTestsScript"), sandbox.LastErrorMessage);
        return sandbox;
    }

    // Each failure comes back to the caller as false with its message, and leaves the sandbox usable.
    [Theory]
    [InlineData("Raise", "LuaErrorTestsScript:2: no party")]
    [InlineData("WrongInstance", "NullReferenceException")]
    [InlineData("CallMissing", "NoSuchModule")]
    public void AFailingCallReachesTheCallerAndTheSandboxGoesOn(string function, string message)
    {
        CpLuaSandbox sandbox = NewSandbox();

        // The failure comes back as false, not as an exception.
        Assert.False(sandbox.CallLuaFunction(function, new List<object>()));
        Assert.Contains(message, sandbox.LastErrorMessage);

        List<object> results = new List<object>();
        // Ok runs straight after the failure, which shows the sandbox still works.
        Assert.True(sandbox.CallLuaFunction("Ok", results), sandbox.LastErrorMessage);
        // Lua numbers return as double, so Ok's 1 arrives as 1.0.
        Assert.Equal(new object[] { 1.0 }, results);
        sandbox.DeleteSandbox();
        EngineHost.Reset();
    }

    [Fact]
    public void AScriptThatDoesNotLoadIsAFailedDoFile()
    {
        CpLuaSandbox sandbox = NewSandbox();

        // The unclosed chunk fails to load, and its file name appears in the message.
        Assert.False(sandbox.DoFile("LuaErrorTestsBroken"));
        Assert.Contains("LuaErrorTestsBroken", sandbox.LastErrorMessage);
        // No loader accepts this name, so DoFile fails.
        Assert.False(sandbox.DoFile("NotAScript"));
        // Ok, loaded by NewSandbox, survives both failed loads.
        Assert.True(sandbox.CallLuaFunction("Ok"), sandbox.LastErrorMessage);
        sandbox.DeleteSandbox();
        EngineHost.Reset();
    }

    // UIBase's LuaUpdate resumes Update once a frame (on a thread of its own when the window asks for one) and
    // stops at its first error; StartLuaUpdate starts it again.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AnErrorInAResumedUpdateFailsThatResumeAndTheNextOneStartsItAgain(bool ownThread)
    {
        CpLuaSandbox sandbox = NewSandbox();
        if (ownThread)
        {
            // The sandbox's resumes now run on a thread of the engine created in NewSandbox.
            sandbox.OwnerThread = UnityEngine.Object.FindObjectOfType<CpScriptEngine>().GetNewThread();
        }

        // The first resume runs Update up to its yield, so it succeeds.
        Assert.True(sandbox.CallLuaResume("Update"), sandbox.LastErrorMessage);
        // The second resume continues past the yield into error('update failed').
        Assert.False(sandbox.CallLuaResume("Update"));
        Assert.Contains("update failed", sandbox.LastErrorMessage);
        // The third resume starts Update afresh and stops again at the yield, so it succeeds.
        Assert.True(sandbox.CallLuaResume("Update"), sandbox.LastErrorMessage);
        sandbox.DeleteSandbox();
        EngineHost.Reset();
    }

    // Starts the game as a user does, against the stand-in server with the given scripts laid over its data as
    // the ScriptData bundle (each under the CRC of its name), into the world map: the title downloads the bundle
    // and loads its scripts. The given test runs there; the folders go at the end.
    private static void WithScripts(System.Action<UIManager> test, params string[] nameAndCode)
    {
        // dataDir becomes the game's data folder through GAME_DATA_DIR, and serverDir holds the
        // files laid over the server's data.
        string dataDir = Directory.CreateTempSubdirectory("LuaErrorTests-").FullName;
        string serverDir = Directory.CreateTempSubdirectory("LuaErrorTests-server-").FullName;
        // The earlier value is kept, even when null, so the finally block can restore it.
        string oldDataDir = System.Environment.GetEnvironmentVariable("GAME_DATA_DIR");
        System.Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
        try
        {
            string folder = Path.Combine(serverDir, "asset", "System", "ScriptData.unity3d");
            Directory.CreateDirectory(folder);
            // nameAndCode holds pairs: a name at each even index and its code at the next one. For
            // ("PopupCredit", code), a file named by the CRC of "PopupCredit" plus ".txt" holds
            // the code.
            for (int i = 0; i < nameAndCode.Length; i += 2)
            {
                File.WriteAllText(Path.Combine(folder, SELLEVIK.Zenbevan.Core.CpCrc32.Compute(nameAndCode[i]) + ".txt"), nameAndCode[i + 1]);
            }
            using GameServer server = new GameServer(GameServer.FreePort(), serverDir + Path.PathSeparator + GameServer.DefaultDataDir);
            using ServerHost host = new ServerHost(server.Port);
            // The server and host built above are disposed when the try block ends, before finally
            // deletes their folders.
            UIManager manager = TestScene.Load();
            // Each line names a window and the handler to tap: start on the title, then agree on
            // the agreement popup.
            Taps taps = new Taps(new StringReader("ScreenDownloadTitle OnTapStart\nPopupAgreement OnAgree\n"));
            // The run counts as done once a Step returns non-null with no taps pending, within the
            // limit of 60000.
            Assert.True(LocalServer.RunUntil(() => taps.Step(manager) != null && !taps.Pending, 60000));
            // Hiding every modal leaves the test on the bare world map.
            UIManager.HideAllModals();
            test(manager);
        }
        finally
        {
            // This runs even when the test throws. It resets the host, clears the OAuth flag,
            // restores the variable and removes both folders.
            EngineHost.Reset();
            NpOAuthController.clearInitialized();
            System.Environment.SetEnvironmentVariable("GAME_DATA_DIR", oldDataDir);
            Directory.Delete(dataDir, true);
            Directory.Delete(serverDir, true);
        }
    }

    // The credits, opened from the world map's other menu, run their script from the downloaded bundle.
    [Fact]
    public void AWindowsScriptRunsOnOpeningAndGetsTheAnswerOfTheModalItOpens()
    {
        WithScripts(manager =>
        {
            // The taps open the other menu, open the credits, then accept the confirmation modal
            // that the script's Initialize opened.
            TestScene.Tap(manager, "Footer OnTapOther\nModalOther GoCredit\nModalFullEnhanceConfirm OnClick_Accept\n");
            UIBase credit = UnityEngine.Object.FindObjectOfType<PopupCredit>();

            List<object> results = new List<object>();
            Assert.True(credit.GetSandBox().CallLuaFunction("Opened", results), credit.GetSandBox().LastErrorMessage);
            // credit.name comes from go:Get_Name() in Initialize, and true is answer.Accept from
            // the accepted modal.
            Assert.Equal(new object[] { credit.name, true }, results);
        },
        "PopupCredit",
        "function Initialize(go, sandbox)\n" +
        "  opened = go:Get_Name()\n" +
        "  UIManager.ShowModalLua('ModalFullEnhanceConfirm', nil, sandbox, 'Answered')\n" +
        "end\n" +
        "function Answered(answer) accepted = answer.Accept end\n" +
        "function Opened() return opened, accepted end\n");
    }

    [Fact]
    public void AWindowOpensDespiteAnErrorInItsScriptsInitialize()
    {
        WithScripts(manager =>
        {
            // The script laid over ModalPassConfirm raises inside Initialize.
            UIBase broken = UIManager.ShowModal("ModalPassConfirm");

            Assert.Same(broken, UIManager.GetTopModal());
            // The window still reaches READY and stays on top after the error.
            Assert.Equal(UIBase.UIState.READY, broken.CurrentState);
            List<object> results = new List<object>();
            // posted is set only by PostInitialize, so the call shows that PostInitialize still
            // ran after Initialize failed.
            Assert.True(broken.GetSandBox().CallLuaFunction("Posted", results), broken.GetSandBox().LastErrorMessage);
            Assert.Equal(new object[] { true }, results);
        },
        "ModalPassConfirm",
        "function Initialize(go, sandbox) error('broken') end\n" +
        "function PostInitialize() posted = true end\n" +
        "function Posted() return posted end\n");
    }
}
