/// <summary>
/// Declares TextureKey as an AbstractMultiKey over an IAssetBundle and a string, adding no members.
/// </summary>
public class TextureKey : AbstractMultiKey<TextureKey, IAssetBundle, string> {

}
