using System.Collections.Generic;

/// <summary>
/// A Lua table as C# sees it: its fields keyed by name. It passes wherever the game takes a
/// Dictionary&lt;string, object&gt; (window parameters), and CpLuaStackControl turns it into a Lua
/// table and back.
/// </summary>
public class DictionaryTable : Dictionary<string, object>
{
}
