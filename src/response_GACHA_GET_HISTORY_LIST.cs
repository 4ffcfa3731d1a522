/*
 * Parses a gacha history response whose root is an array of entries into gachaHistoryRare.
 * CreateGachaHistoryListItemForRare then turns those entries into GachaHistoryListItem values.
 */
using UnityEngine;
using System.Collections.Generic;


//////////////////////////////////////////////////////////////
// ガチャ引き換え履歴.
//////////////////////////////////////////////////////////////
public class response_GACHA_GET_HISTORY_LIST : responseBase
{
    //ガチャ履歴.
    public List<response_GACHA_GET_HISTORY_LIST_ITEM> gachaHistoryRare = new List<response_GACHA_GET_HISTORY_LIST_ITEM>();
	//ガチャ履歴.
    public List<response_GACHA_GET_HISTORY_LIST_ITEM> gachaHistoryNormal = new List<response_GACHA_GET_HISTORY_LIST_ITEM>();
    /*
    [
        {
            "gachaThemeId": 325200,  ガチャID
            "gachaName":"■ シンプル１０連 [エフェクトなし]",  ガチャ名称
            "assetValue" : 9991500, ガチャ結果
            "createTime" : "2014-11-28 18:20:45" ,ガチャ引いた時間
        }
    ]
    */
	public response_GACHA_GET_HISTORY_LIST(JSONObject json)
    {
		//=== gachaHistoryRare ===
        if (json != null && json.IsProperArray("gachaThemeId"))
        {
            // Entries are read only when the root is a proper array with gachaThemeId; otherwise
            // gachaHistoryRare stays empty.
            for (int i = 0; i < json.Count; i++)
            {
                gachaHistoryRare.Add(new response_GACHA_GET_HISTORY_LIST_ITEM(json[i]));
            }
        }    
    }
    public GachaHistoryListItem[] CreateGachaHistoryListItemForRare()
    {
        // The result has the same length and order as gachaHistoryRare, so it is an empty array,
        // not null, when nothing was parsed.
        GachaHistoryListItem[] ret = new GachaHistoryListItem[this.gachaHistoryRare.Count];
        for(int i = 0; i < this.gachaHistoryRare.Count; ++i)
        {
            ret[i] = this.gachaHistoryRare[i].CreateGachaHistoryListItem();
        }
        return ret;
    }

}
