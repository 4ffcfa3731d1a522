/*
 * Parses the result of claiming a mission prize: one action's progress counters, an optional
 * monster drop, the drop's asset bundle info and any special reward data. GetTotalSoulOverItems
 * later merges the soul-over bonus items from every gacha result in the monster drop into one
 * list, with one entry for each category and value pair.
 */
using System.Collections.Generic;

//=========================================================================
// ミッション報酬受け取り Response
//=========================================================================
public class response_MISSION_PRIZE_RECEIVE : responseBase
{
    /// <summary>
    /// アクションID
    /// </summary>
    public int actionID
    {
        get;
        private set;
    }

    /// <summary>
    /// 現在のカウント
    /// </summary>
    public int currentCount
    {
        get;
        private set;
    }

    /// <summary>
    /// 最終受取時間タイムスタンプ
    /// </summary>
    public int lastTimeStamp
    {
        get;
        private set;
    }

    public int extraValue
    {
        get;
        private set;
    }

    /// <summary>
    /// モンスタードロップ報酬
    /// </summary>
    public response_GACHA_PLAY monsterDrop
    {
        get;
        private set;
    }

    /// <summary>
    /// Filled from the monster drop's asset info; it stays empty when there is no monster drop.
    /// </summary>
    public Dictionary<string, AssetBundleVersionInfo> assetInfo = new Dictionary<string, AssetBundleVersionInfo>();

    /// <summary>
    /// 特別報酬当選情報
    /// </summary>
    public ExtraRewardOverall extraRewardOverall
    {
        get;
        private set;
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public response_MISSION_PRIZE_RECEIVE(JSONObject json)
    {
        // Set to 0 before parsing, and the other counters also default to 0, so a response without
        // action data reports zero progress.
        currentCount = 0;

        JSONObject resultJson = json.GetJSONObject("missionPrizeReceiveResult");
        if (resultJson != null && resultJson.IsNull == false)
        {
            if (resultJson.keys != null && resultJson.Count > 0)
            {
                JSONObject actionDataJson = resultJson.GetJSONObject("actionData");
                if (actionDataJson != null && actionDataJson.IsNull == false)
                {
                    // Only the action stored under the key "1" inside actionData is read, and any
                    // other keys are ignored.
                    JSONObject actionDataIdJson = actionDataJson.GetJSONObject("1");
                    if (actionDataIdJson != null && actionDataIdJson.IsNull == false)
                    {
                        actionID = actionDataIdJson.GetInt("actionID", 0);
                        currentCount = actionDataIdJson.GetInt("currentCount", 0);
                        lastTimeStamp = actionDataIdJson.GetInt("lastTimeStamp", 0);
                        extraValue = actionDataIdJson.GetInt("extraValue", 0);
                    }
                }
            }

            // This read sits outside the keys and Count check, so the monster drop is parsed
            // whenever the result object is present and not null.
            JSONObject monsterJson = resultJson.GetJSONObject("monster");
            if (monsterJson != null){
                monsterDrop = new response_GACHA_PLAY(monsterJson);

                foreach( string version in monsterDrop.assetInfo.Keys ){
                    // Uses the indexer, so if a key appears twice the later value overwrites the
                    // earlier one instead of throwing.
                    assetInfo[version] = monsterDrop.assetInfo[version];
                }
            }
            // Set whenever the result object exists; what it holds when no reward is present
            // depends on CreateExtraRewardsByJson.
            extraRewardOverall = ExtraRewardOverall.CreateExtraRewardsByJson(resultJson);
        }
    }

    /// <summary>
    /// 魂おまけアイテムを統合し返します
    /// </summary>
    /// <returns></returns>
    public List<AssetData> GetTotalSoulOverItems()
    {
        // Returns null when there is nothing to merge from, and an empty list when gacha results
        // exist but none has soul-over items.
        if (monsterDrop == null)
        {
            return null;
        }
        if (monsterDrop.m_gachaResultList == null)
        {
            return null;
        }

        List<AssetData> ret = new List<AssetData>();
        foreach (GachaResult gacha in monsterDrop.m_gachaResultList)
        {
            if (gacha.SoulOverItems == null)
            {
                continue;
            }
            foreach (AssetData item in gacha.SoulOverItems)
            {
                bool isNewItem = true;
                // A linear search through ret, so the merge cost grows with the number of distinct
                // items times the number of input items.
                foreach (AssetData exItem in ret)
                {
                    if (exItem.AssetCategoryId == item.AssetCategoryId
                        && exItem.AssetValue == item.AssetValue)
                    {
                        // Adds into the entry already in ret, which was built from the first match
                        // through the AssetData(item) constructor; for example, (category 3, value
                        // 10, num 2) and then (3, 10, 5) give one entry with num 7, while (3, 11,
                        // 1) stays a separate entry.
                        exItem.AssetNum += item.AssetNum;
                        isNewItem = false;
                        break;
                    }
                }
                if (isNewItem)
                {
                    ret.Add(new AssetData(item));
                }
            }
        }

        return ret;
    }
}
