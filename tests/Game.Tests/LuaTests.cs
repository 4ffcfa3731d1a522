using System.IO;
using System.Text;
using SELLEVIK.Zenbevan.Script;
using UnityEngine;
using Xunit;

public class LuaTests
{
    private class StringLoader : ICpLuaFileLoader
    {
        public Stream OpenFile(string file_name) { return new MemoryStream(Encoding.UTF8.GetBytes(Script)); }
        public bool Readable(string file_name) { return file_name == "LuaTestsItem"; }
    }

    private const string Script =
        "function Describe(item)\n" +
        "  return item:Get_Name() .. ' x' .. item:Get_Price(), ItemData.New():Get_ItemId()\n" +
        "end\n" +
        "function CallStatic()\n" +
        "  return ItemData.Get_Name()\n" +
        "end\n";

    [Fact]
    public void ScriptReadsAGameItemThroughItsBoundModule()
    {
        CpLuaFileUtility.AddLoader(new StringLoader());
        CpScriptEngine engine = new GameObject("LuaTests").AddComponent<CpScriptEngine>();
        CpLuaSandbox sandbox = engine.GetNewSandbox();
        Assert.True(sandbox.DoFile("LuaTestsItem"), sandbox.LastErrorMessage);

        ItemTable.ItemData item = new ItemTable.ItemData { name_ = "ポーション", price_ = 120 };
        var results = new System.Collections.Generic.List<object>();
        Assert.True(sandbox.CallLuaFunction("Describe", results, item), sandbox.LastErrorMessage);
        Assert.Equal(new object[] { "ポーション x120", 0.0 }, results);

        // a getter called with '.' has no instance: its L_Error comes back as a failed call
        Assert.False(sandbox.CallLuaFunction("CallStatic"));
        Assert.Contains("Get_Name is function not static.", sandbox.LastErrorMessage);
        sandbox.DeleteSandbox();
    }
}
