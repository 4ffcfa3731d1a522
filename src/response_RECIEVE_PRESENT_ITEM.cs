//=========================================================================
// プレゼントアイテム1オブジェクト格納クラス
//=========================================================================
public class response_RECIEVE_PRESENT_ITEM : responseBase
{
    public int userPrizeReceiveId;
    public int userId;
    public int fromType;
    public int fromId;
    public int assetCategoryId;
    public int assetValue;
    public int assetNum;
    public string message;
    public int receiveLimitTime;
    public int receiveStatus;
    public int exValue;
    public string updateTime;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public response_RECIEVE_PRESENT_ITEM(JSONObject json)
    {
        // Missing int keys read as 0 and missing strings as empty, so every field always holds a
        // value.
        userPrizeReceiveId = json.GetInt("userPrizeReceiveId", 0);
        userId = json.GetInt("userId", 0);
        fromType = json.GetInt("fromType", 0);
        fromId = json.GetInt("fromId", 0);
        assetCategoryId = json.GetInt("assetCategoryId", 0);
        assetValue = json.GetInt("assetValue", 0);
        assetNum = json.GetInt("assetNum", 0);
        message = json.GetString("message", string.Empty);
        receiveLimitTime = json.GetInt("receiveLimitTime", 0);
        receiveStatus = json.GetInt("receiveStatus", 0);
        exValue = json.GetInt("exValue", 0);
        updateTime = json.GetString("updateTime", string.Empty);
    }

    /// <summary>
    /// プレゼント受け取りのリザルトデータに変換します
    /// </summary>
    /// <returns></returns>
    public PresentRecieveResult CreatePresentRecieveResult()
    {
        // Only six of the twelve parsed fields are carried over; the receive id, user id, source
        // id, limit time, status and extra value stay in this object only.
        PresentRecieveResult result = new PresentRecieveResult
        {
            FromType = this.fromType,
            AssetCategory = this.assetCategoryId,
            AssetValue = this.assetValue,
            AssetNum = this.assetNum,
            Message = this.message,
            UpdateTime = this.updateTime,
        };

        return result;
    }
}
