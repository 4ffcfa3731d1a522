/*
 * Holds one gacha history entry read from JSON, with 0 or an empty string for missing fields, and
 * copies it into a GachaHistoryListItem.
 */
using UnityEngine;


//////////////////////////////////////////////////////////////
// ガチャ結果.
//////////////////////////////////////////////////////////////
public class response_GACHA_GET_HISTORY_LIST_ITEM : responseBase
{
    public int gachaThemeId;                 // ガチャID
    public string gachaName;                 // ガチャ名称
    public int assetValue;                   // ガチャ結果
    public string createTime;                // ガチャ引いた時間
    public AssetData.CATEGORY assetCategory; // ガチャ結果：Cate
    public int assetNum;                     // ガチャ結果：Num

    public response_GACHA_GET_HISTORY_LIST_ITEM(JSONObject json)
    {
        this.gachaThemeId   = json.GetInt   ("gachaThemeId", 0);
        this.gachaName      = json.GetString("gachaName", string.Empty);
        this.assetValue     = json.GetInt   ("assetValue", 0);
        this.createTime     = json.GetString("createTime", string.Empty);
        // The category is read from the assetCategory key and falls back to 1 when missing.
        this.assetCategory  = (AssetData.CATEGORY)json.GetInt("assetCategory", 1);
        this.assetNum       = json.GetInt   ("assetNum", 0);
    }

    public GachaHistoryListItem CreateGachaHistoryListItem()
    {
        GachaHistoryListItem ret = new GachaHistoryListItem();
        ret.GachaThemeId = this.gachaThemeId;
        ret.GachaName = this.gachaName;
        // assetValue, the drawn result, is exposed as MasterId on the list item.
        ret.MasterId = this.assetValue;
        // createTime is passed through as the server's string, unparsed.
        ret.GachaTime = this.createTime;
        ret.AssetCategory = this.assetCategory;
        ret.AssetNum = this.assetNum;
        return ret;
    }

}
