/// <summary>
/// Reads the purchase-enabled flag and two price strings from "debugInfo"; IsAgeError is true for
/// any purchaseEnabled other than 1, including a missing key read as 0.
/// </summary>
public class response_SHOP_CHECK_AGE : responseBase
{
    public string limitationPrice;
    public string priceThisMonth;
    public int purchaseEnabled;

    public response_SHOP_CHECK_AGE(JSONObject json)
    {
        JSONObject debugjson = json.GetJSONObject("debugInfo");
        this.limitationPrice = debugjson.GetString("limitationPrice", string.Empty);
        this.priceThisMonth = debugjson.GetString("priceThisMonth", string.Empty);
        this.purchaseEnabled = json.GetInt("purchaseEnabled", 0);
    }
    
    public bool IsAgeError()
    {
        return !(this.purchaseEnabled == 1);
    }
}
