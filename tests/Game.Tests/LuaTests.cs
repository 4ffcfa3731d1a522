/*
 * Binds AbilityData into a sandbox through an in-memory script. Lua calls the getters on a record
 * passed in from C#, makes a fresh record with New, and gets a failed call when it calls a getter
 * without an instance.
 */
using System.IO;
using System.Text;
using SELLEVIK.Zenbevan.Script;
using UnityEngine;
using Xunit;

public class LuaTests
{
    private class StringLoader : ICpLuaFileLoader
    {
        /// <summary>
        /// Every name gets the same Script, and only "LuaTestsAbility" is readable.
        /// </summary>
        public Stream OpenFile(string file_name) { return new MemoryStream(Encoding.UTF8.GetBytes(Script)); }
        public bool Readable(string file_name) { return file_name == "LuaTestsAbility"; }
    }

    private const string Script =
        "function Describe(ability)\n" +
        "  return ability:Get_Name() .. ' rank ' .. ability:Get_Rank(), AbilityData.New():Get_Rank()\n" +
        "end\n" +
        "function CallStatic()\n" +
        "  return AbilityData.Get_Name()\n" +
        "end\n";

    [Fact]
    public void ScriptReadsAGameRecordThroughItsBoundModule()
    {
        CpLuaFileUtility.AddLoader(new StringLoader());
        CpScriptEngine engine = new GameObject("LuaTests").AddComponent<CpScriptEngine>();
        CpLuaSandbox sandbox = engine.GetNewSandbox();
        Assert.True(sandbox.DoFile("LuaTestsAbility"), sandbox.LastErrorMessage);

        AbilityTable.AbilityData ability = new AbilityTable.AbilityData { name_ = "連撃", rank_ = 3 };
        var results = new System.Collections.Generic.List<object>();
        Assert.True(sandbox.CallLuaFunction("Describe", results, ability), sandbox.LastErrorMessage);
        // Concatenation turns rank 3 into the text "3". A new record's rank of 0 returns as the
        // double 0.0.
        Assert.Equal(new object[] { "連撃 rank 3", 0.0 }, results);

        // a getter called with '.' has no instance: its L_Error comes back as a failed call
        Assert.False(sandbox.CallLuaFunction("CallStatic"));
        Assert.Contains("Get_Name is function not static.", sandbox.LastErrorMessage);
        sandbox.DeleteSandbox();
    }
}
