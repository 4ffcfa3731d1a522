/// <summary>
/// 取得資源情報
/// </summary>
public class PurchaseAssetInfo
{
    /// <summary>
    /// All four counts start at zero, the same value the JSON constructor passes as the fallback
    /// for each key.
    /// </summary>
    public PurchaseAssetInfo()
    {
        this.Crystal    = 0;
        this.CrystalFree= 0;
        this.Mana       = 0;
        this.ManaFree   = 0;
    }
    /// <summary>
    /// Reads the keys "cry", "cryFree", "mana" and "manaFree", passing 0 as the fallback for each,
    /// so a response missing some keys still gives an object with those amounts at zero.
    /// </summary>
    public PurchaseAssetInfo(JSONObject json)
    {
        this.Crystal    = json.GetInt("cry", 0);
        this.CrystalFree= json.GetInt("cryFree", 0);
        this.Mana       = json.GetInt("mana", 0);
        this.ManaFree   = json.GetInt("manaFree", 0);
    }

    /// <summary>
    /// 購入結晶
    /// </summary>
    public int Crystal { get; private set; }

    /// <summary>
    /// 無料結晶
    /// </summary>
    public int CrystalFree { get; private set; }

    /// <summary>
    /// 購入魔力
    /// </summary>
    public int Mana { get; private set; }

    /// <summary>
    /// 無料魔力
    /// </summary>
    public int ManaFree { get; private set; }
}
