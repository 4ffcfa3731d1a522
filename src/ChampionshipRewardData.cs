/*
 * Turns a JSON array of rewards into a list of ChampionshipRewardItem, skipping null entries. It
 * also declares the RewardStatus enum that each item's numeric status is mapped to.
 */
using System.Collections.Generic;

/// <summary>
/// 試合結果時・TREASURE HUNT時のチャンピオンシップ報酬情報を保持するクラス.
/// </summary>
public class ChampionshipRewardData
{
    /// <summary>
    /// チャンピオンシップ報酬の情報を保持するクラスインスタンス
    /// </summary>
    public List<ChampionshipRewardItem> RewardList;

    /// <summary>
    /// リザルト情報からJSONを取得して、ChampionshipRewardItemリストを作成して返却する.
    /// </summary>
    /// <param name="rewardJson">試合結果時のマッチ情報から取得できる報酬JSONデータ</param>
    public ChampionshipRewardData(JSONObject rewardJson)
    {
        // If the JSON or its list is null, RewardList stays null rather than empty, so callers
        // must check for null.
        if (rewardJson == null || rewardJson.list == null) return;

        RewardList = new List<ChampionshipRewardItem>();

        for (int i = 0; i < rewardJson.Count; ++i)
        {
            if (rewardJson.list[i] == null || rewardJson.list[i].IsNull) continue;

            // The reward ID is the entry's index in the array, counting skipped entries; a null at
            // index 1 gives IDs 0 and 2.
            ChampionshipRewardItem rewardItem = new ChampionshipRewardItem(i, rewardJson.list[i]);

            if (!RewardList.Contains(rewardItem))
            {
                RewardList.Add(rewardItem);
            }
        }
    }

    /// <summary>
    /// RewardItemの状態
    /// </summary>
    public enum RewardStatus
    {
        /// <summary>
        /// 未受け取り.
        /// </summary>
        NOT_RECEIVED = 0,

        /// <summary>
        /// 受け取り済み
        /// </summary>
        RECEIVED = 1,
    }
}
