using System.Collections.Generic;
using System.IO;
using System.Text;
using SELLEVIK.Zenbevan.Script;
using UnityEngine;
using Xunit;

public class LuaErrorTests
{
    private class StringLoader : ICpLuaFileLoader
    {
        public Stream OpenFile(string file_name) { return new MemoryStream(Encoding.UTF8.GetBytes(file_name == "LuaErrorTestsBroken" ? Broken : Script)); }
        public bool Readable(string file_name) { return file_name.StartsWith("LuaErrorTests"); }
    }

    private const string Broken = "function Ok(\n";

    private const string Script =
        "function Ok() return 1 end\n" +
        "function Raise() error('no party') end\n" +
        "function WrongInstance() return AbilityData.Get_Name(MonsterData.New()) end\n" +
        "function CallMissing() return NoSuchModule.Get_Name() end\n" +
        "function Update() coroutine.yield() error('update failed') end\n";

    private static readonly StringLoader Loader = new StringLoader();

    private static CpLuaSandbox NewSandbox()
    {
        EngineHost.Reset();
        CpLuaFileUtility.AddLoader(Loader);
        CpLuaSandbox sandbox = new GameObject("LuaErrorTests").AddComponent<CpScriptEngine>().GetNewSandbox();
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

        Assert.False(sandbox.CallLuaFunction(function, new List<object>()));
        Assert.Contains(message, sandbox.LastErrorMessage);

        List<object> results = new List<object>();
        Assert.True(sandbox.CallLuaFunction("Ok", results), sandbox.LastErrorMessage);
        Assert.Equal(new object[] { 1.0 }, results);
        sandbox.DeleteSandbox();
        EngineHost.Reset();
    }

    [Fact]
    public void AScriptThatDoesNotLoadIsAFailedDoFile()
    {
        CpLuaSandbox sandbox = NewSandbox();

        Assert.False(sandbox.DoFile("LuaErrorTestsBroken"));
        Assert.Contains("LuaErrorTestsBroken", sandbox.LastErrorMessage);
        Assert.False(sandbox.DoFile("NotAScript"));
        Assert.True(sandbox.CallLuaFunction("Ok"), sandbox.LastErrorMessage);
        sandbox.DeleteSandbox();
        EngineHost.Reset();
    }

    // UIBase's LuaUpdate resumes Update once a frame and stops at its first error.
    [Fact]
    public void AnErrorInAResumedUpdateFailsThatResumeAndTheNextOneStartsItAgain()
    {
        CpLuaSandbox sandbox = NewSandbox();

        Assert.True(sandbox.CallLuaResume("Update"), sandbox.LastErrorMessage);
        Assert.False(sandbox.CallLuaResume("Update"));
        Assert.Contains("update failed", sandbox.LastErrorMessage);
        Assert.True(sandbox.CallLuaResume("Update"), sandbox.LastErrorMessage);
        sandbox.DeleteSandbox();
        EngineHost.Reset();
    }
}
