using UnityEngine;
using Xunit;

// The game's API calls, run from the program's own start: the title screen signs in (AccessOAuth and the
// launch process), then fetches the fast config (APIAgent.Access, APIAccess, APIRequest over NpWWWPlus).
public class ApiTests : IDisposable
{
    // Each test leaves the engine empty and the install signed out, whatever its end.
    public void Dispose()
    {
        EngineHost.Reset();
        NpOAuthController.clearInitialized();
    }

    const string FastConfReply = "{\"venus_status\":1,\"resData\":{\"000010\":{\"flexibleBf\":5}}}";
    const string LogReply = "{\"venus_status\":1,\"resData\":{\"000503\":{}}}";

    /// <summary>Receives an access's callbacks as the game's screens do, by SendMessage, and reads the
    /// result then (the access is reset after its callback).</summary>
    public class Client : MonoBehaviour
    {
        public readonly List<string> Got = new List<string>();
        public string ErrorCode;
        public JSONObject Response;
        void Ok(APIAccessCallbackArgument arg) { Got.Add("ok"); Read(arg); }
        void Err(APIAccessCallbackArgument arg) { Got.Add("error"); Read(arg); }
        void Read(APIAccessCallbackArgument arg)
        {
            if (arg == null) return;  // an access refused before it starts calls back with no result
            ErrorCode = arg.m_oResult.GetErrorCode();
            Response = arg.m_oResult.GetActivityResponse(APIRequest.REQUEST_ID.REPORT_GENERAL_LOG);
        }
    }

    /// <summary>The first scene against a server that signs in user 42, gives the fast config, and answers
    /// a general log whose text is "mine" as the test says.</summary>
    static LocalServer Start(Func<LocalServer.Call, (int, string, int)> mine)
    {
        LocalServer server = new LocalServer(call =>
            call.Path == "/app/LaunchController" ? (200, "{\"userId\":42}", 0)
            : call.Body.Contains("\"log\":\"mine\"") ? mine(call)
            : call.Body.Contains("\"000010\"") ? (200, FastConfReply, 0)
            : (200, LogReply, 0));
        TestScene.Load();
        return server;
    }

    static int Mine(LocalServer server)
    {
        return server.Calls.Count(c => c.Body.Contains("\"log\":\"mine\""));
    }

    /// <summary>Waits for the title to finish its start (the fast config, then the log of its own hash),
    /// then reports a general log through APIAgent.Access.</summary>
    static Client AccessLog(LocalServer server, bool isRetry)
    {
        Assert.True(LocalServer.RunUntil(() => server.Calls.Any(c => c.Body.Contains("\"logType\":\"9900\""))));
        Client client = new GameObject("client").AddComponent<Client>();
        UIUtil.GeneralLogType = "1000";
        UIUtil.GeneralLogData = "mine";
        Assert.True(APIAgent.Instance.Access(APIAccessId.ID.SYSTEM_REPORT_GENERAL_LOG, client, "Ok", "Err", null, isRetry));
        return client;
    }

    [Fact]
    public void TheTitleSignsInThenFetchesTheFastConfig()
    {
        using LocalServer server = Start(call => (200, LogReply, 0));

        Assert.True(LocalServer.RunUntil(() => masterDataManager.Instance.fastConfFlexibleBf == 5));
        Assert.Equal(42, APIAgent.Instance.userId);
        LocalServer.Call fastConf = server.Calls.Single(c => c.Body.Contains("\"000010\""));
        Assert.Equal("/app/ActivityController", fastConf.Path);
        Assert.Contains("activityList={\"000010\":{\"uniqueRequestId\":", fastConf.Body);
        Assert.Equal("42", fastConf.Headers["X-User-Id"]);
    }

    // A log reported before the sign-in is held, and sent once the sign-in succeeds.
    [Fact]
    public void ALogReportedBeforeTheSignInIsSentAfterIt()
    {
        using LocalServer server = Start(call => (200, LogReply, 0));
        UIUtil.reportGeneralLog("mine", UIUtil.GENERAL_LOG_TYPE.TYPE_UPDATE_STORE_BUTTON);
        Assert.Empty(server.Calls);

        Assert.True(LocalServer.RunUntil(() => Mine(server) == 1));
        LocalServer.Call log = server.Calls.Single(c => c.Body.Contains("\"log\":\"mine\""));
        Assert.Contains("\"000503\":{\"logType\":\"1001\",\"log\":\"mine\"", log.Body);
        Assert.Equal("42", log.Headers["X-User-Id"]);
    }

    [Fact]
    public void TheAnswerOfAnApiCallReachesTheCallersSuccessCallback()
    {
        using LocalServer server = Start(call => (200, "{\"venus_status\":1,\"resData\":{\"000503\":{\"accepted\":7}}}", 0));
        Client client = AccessLog(server, false);

        Assert.True(LocalServer.RunUntil(() => client.Got.Count > 0));
        Assert.Equal(new[] { "ok" }, client.Got);
        Assert.Equal(7, client.Response.GetInt("accepted", 0));
        Assert.False(APIAgent.Instance.IsActive());
    }

    // A failed reply (the server's error code, text that isn't JSON, no resData, an HTTP error, no answer
    // within the timeouts) reaches the caller's error callback with its code, and frees the access.
    [Theory]
    [InlineData(200, "{\"venus_status\":2,\"subject\":\"E-XX01\",\"message\":\"SOME_ERROR\"}", 0, "E-XX01")]
    [InlineData(200, "<html>busy</html>", 0, "E-CL399")]
    [InlineData(200, "{\"venus_status\":1}", 0, "E-CL399")]
    [InlineData(500, "oops", 0, null)]
    [InlineData(200, LogReply, 3000, null)]
    public void AFailedReplyReachesTheCallersErrorCallback(int status, string reply, int delayMs, string code)
    {
        using LocalServer server = Start(call => (status, reply, delayMs));
        masterDataManager.Instance.connectTimeout = 0;
        masterDataManager.Instance.sendTimeout = 0;
        masterDataManager.Instance.receiveTimeout = 1;
        Client client = AccessLog(server, false);

        Assert.True(LocalServer.RunUntil(() => client.Got.Count > 0));
        Assert.Equal(new[] { "error" }, client.Got);
        Assert.Equal(code, client.ErrorCode);
        Assert.False(APIAgent.Instance.IsActive());
        Assert.Equal(1, Mine(server));
    }

    // An access made with retry on is sent again after a failure, and the caller hears only of the success.
    [Fact]
    public void ARetryingAccessIsSentAgainAndReportsOnlyTheSuccess()
    {
        int asked = 0;
        using LocalServer server = Start(call => Interlocked.Increment(ref asked) == 1
            ? (200, "{\"venus_status\":2,\"subject\":\"E-XX01\",\"message\":\"SOME_ERROR\"}", 0)
            : (200, LogReply, 0));
        Client client = AccessLog(server, true);

        Assert.True(LocalServer.RunUntil(() => client.Got.Count > 0));
        EngineHost.Run(30, 1f / 30f);
        Assert.Equal(new[] { "ok" }, client.Got);
        Assert.Equal(2, Mine(server));
    }

    // The agent runs at most seven accesses at once: one more is refused at once, through its error callback.
    [Fact]
    public void AnAccessBeyondTheSevenSlotsIsRefusedAtOnce()
    {
        using LocalServer server = Start(call => (200, LogReply, 1500));
        Client client = AccessLog(server, false);
        int free = 7 - APIAgent.Instance.GetActiveAccessNum();
        for (int i = 0; i < free; i++) Assert.True(APIAgent.Instance.Access(APIAccessId.ID.SYSTEM_REPORT_GENERAL_LOG, client, "Ok", "Err"));

        Assert.False(APIAgent.Instance.Access(APIAccessId.ID.SYSTEM_REPORT_GENERAL_LOG, client, "Ok", "Err"));
        Assert.Equal(new[] { "error" }, client.Got);
        Assert.True(LocalServer.RunUntil(() => client.Got.Count(g => g == "ok") == free + 1));
        Assert.Equal(free + 1, Mine(server));
    }

    // The launch refused for maintenance shows the maintenance notice and calls no API.
    [Fact]
    public void ASignInRefusedForMaintenanceShowsTheNoticeAndCallsNoApi()
    {
        using LocalServer server = new LocalServer(call => (200, "{\"status\":3,\"type\":2,\"message\":\"until noon\"}", 500));
        UIManager manager = TestScene.Load();
        Assert.True(LocalServer.RunUntil(() => manager.m_ActiveScreen != null && manager.m_ActiveScreen.name == "ScreenDownloadTitle"));

        Assert.True(LocalServer.RunUntil(() => UIManager.GetTopModal() != null));
        Assert.StartsWith("ModalMaintenance", UIManager.GetTopModal().name);
        Assert.Equal("until noon", UIManager.GetTopModal().GetData()["Message"]);
        Assert.True(APIAgent.Instance.IsMaintenance);
        EngineHost.Run(30, 1f / 30f);
        Assert.Equal(new[] { "/app/LaunchController" }, server.Calls.Select(c => c.Path));
        Assert.Equal(0, APIAgent.Instance.userId);
    }
}
