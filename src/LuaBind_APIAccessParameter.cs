public sealed partial class LuaBind_APIAccessParameter : SELLEVIK.Zenbevan.Script.ICpLuaModule {
    /// <summary>
    /// Reports APIAccessParameter as the bound type.
    /// </summary>
    public System.Type OriginalType { get { return typeof(APIAccessParameter); } }
    /// <summary>
    /// Fixed string, identical to the bound type's name.
    /// </summary>
    public string Name { get { return "APIAccessParameter"; } }
}
