/*
 * Parses the monsterList object of a gacha response into gachaMonsterList, with one list of
 * GachaMonster per gacha id key. Each element's fields are read with defaults when absent, and its
 * nested setAsset array becomes setAssetList.
 */
using UnityEngine;
using System.Collections.Generic;

public class respones_GACHA_GET_MONSTER_LIST : responseBase
{
    // キーがガチャID
    public Dictionary<int, List<GachaMonster>> gachaMonsterList = new Dictionary<int, List<GachaMonster>>();

    /*
    "monsterList":
	{
	    "gachaThemeID":
	    [
            {
			    "monsterId": 16244,	// モンスターID
			    "collectionStatus": 1,	// モンスター図鑑コレクション情報	//
                "setAsset": [
                {
                // [ supporting for 348:#4354 セットアイテム・モンスター]
				    "assetCategoryId": 27, //タイプ
				    "monsterId": 10000046
			    }
                ]
		    },
            {
		    }
	    ]
    }
    */

    public respones_GACHA_GET_MONSTER_LIST(JSONObject json)
    {
        JSONObject gachaMonsterM = json.GetJSONObject("monsterList");
        // A missing monsterList, or one without keys, leaves gachaMonsterList empty.
        if (gachaMonsterM == null || gachaMonsterM.keys == null)
        {
            return;
        }

        foreach (string key in gachaMonsterM.keys)
        {
            var listGacha = new List<GachaMonster>();
            JSONObject tmpListJson = gachaMonsterM.GetJSONObject(key);
            // The value under each key is walked by index as an array, and every element becomes
            // one GachaMonster.
            for (int i = 0; i < tmpListJson.Count; ++i)
            {
                var gachaMonsterData = new GachaMonster();
                gachaMonsterData.monsterId = tmpListJson[i].GetInt("monsterId", 0);
                gachaMonsterData.assetCategory = (AssetData.CATEGORY)tmpListJson[i].GetInt("assetCategoryId", 1);
                //強化素材ならカード枚数
                gachaMonsterData.addSouls = tmpListJson[i].GetInt("assetNum", 0);
                // Only a collectionStatus of 2 counts as collected; 0, 1 or a missing field give
                // false.
                gachaMonsterData.isCollection = (tmpListJson[i].GetInt("collectionStatus", 0) == 2) ? true : false;
                gachaMonsterData.ribbonId = tmpListJson[i].GetInt("ribbonId", 0);
                // Any positive ribbonFlg is true.
                gachaMonsterData.ribbonFlg = tmpListJson[i].GetInt("ribbonFlg", 0) > 0;
                // PICKUO_DELETED stays only when the entry has no pickup field; otherwise the
                // value read is cast to PICKUP_STATUS.
                gachaMonsterData.pickup = GachaMonster.PICKUP_STATUS.PICKUO_DELETED;
                if (tmpListJson[i].HasField("pickup"))
                {
                    gachaMonsterData.pickup = (GachaMonster.PICKUP_STATUS)tmpListJson[i].GetInt("pickup", 3);
                }
                // ---=== #4354 [Supporting for 348:#4354 セットアイテム・モンスター
                gachaMonsterData.setAssetList = new List<GachaMonster.GachaSetAsset>();
                var setAssetJsonList = tmpListJson[i].GetJSONObject("setAsset");
                // setAssetList is always a list, left empty when UIUtil.JSON_IsNull reports
                // setAsset as null.
                if (!UIUtil.JSON_IsNull(setAssetJsonList))
                {
                    for (int j = 0; j < setAssetJsonList.Count; j++)
                    {
                        var setAssetData = new GachaMonster.GachaSetAsset();
                        // Each set item defaults to category 27, and its id is read from the
                        // item's monsterId field.
                        setAssetData.assetCategory = (AssetData.CATEGORY)setAssetJsonList[j].GetInt("assetCategoryId", 27);
                        setAssetData.assetId = setAssetJsonList[j].GetInt("monsterId", 0);

                        gachaMonsterData.setAssetList.Add(setAssetData);
                    }
                }
                // ---=== #4354 ]Supporting for 348:#4354 セットアイテム・モンスター



                listGacha.Add(gachaMonsterData);
            }
            // The string key is parsed as the int gacha id; a non-numeric key makes int.Parse
            // throw FormatException.
            gachaMonsterList.Add(int.Parse(key), listGacha);
        }
    }
}
