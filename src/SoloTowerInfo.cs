/*
 * Parses a solo tower event from server JSON into SoloTowerInfo, with one DungeonFloorData per
 * floor boss. UpdateData overwrites most scalar fields only when their keys are present. It
 * rebuilds floors, asset entries and ranking rewards from nested objects and registers each
 * floor's asset bundle info in the shared user data. Last, it stamps the local time. The time
 * getters count down from that stamp, so each UpdateData call restarts the remaining-time
 * calculations from the server's fresh values.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


/// <summary>
/// ボスのうち１体分の情報
/// </summary>
public class DungeonFloorData
{
    public void UpdateAbilityData( JSONObject json )
    {
        // A null ability object keeps the existing list. Otherwise the list is replaced, with a
        // missing name or description read as an empty string and a missing iconId as 0.
        if (json == null)
            return;
        abilityDataList = new List<AbilityData>();

        for (int i = 0; i < json.Count; i++)
        {
            var data = new AbilityData();
            data.name = json[i].GetString( "name", string.Empty );
            data.description = json[i].GetString( "description", string.Empty );
            data.iconId = json[i].GetInt( "iconId", 0 );
            data.monsterIds = json[i].GetIntArray( "monsterIds" );
            abilityDataList.Add( data );
        }
    }

    public struct AbilityData
    {
        public string name;
        public string description;
        public int iconId;
        public int[] monsterIds;
    }
    public List<AbilityData> abilityDataList = new List<AbilityData>();

    //------------- getter / setter --------------//
    public int BossMonsterId
    {
        get { return bossMonsterId; }
        set { bossMonsterId = value; }
    }
    public int FloorNum
    {
        get { return floorNum; }
        set { floorNum = value; }
    }

    private int bossMonsterId;
    private int floorNum;

}

/// <summary>
/// ソロタワーの情報
/// </summary>
public class SoloTowerInfo
{
    /// <summary>
    /// Fields keep earlier values when a later UpdateData call lacks their key.
    /// </summary>
    public int worldScoreEventId = 0; 
    public int worldStageId;
    public int worldPositionId;
    public int openTime;
    public int closeTime;
    public int remainingSecond;
	public int needStamina;
    public int informationId;
	public string message;
    public int actionFlg;
    public List<DropItem> dropItemList;
    public List<response_GET_ASSET_BUNDLE_INFO_ITEM> monsterAssets = null; 
    public List<DungeonFloorData> floorDataList = null;
    public int slotIndex;
    public string assetbundlePath;
    public string accessPath;
    public DownloadImageData detailBannerImageData;
    public DownloadImageData prizeBannerImageData;
    public DownloadImageData eventlistImageData;
    public DownloadImageData topBannerImageData;
    public string hintUrl;
    public bool isPlayable = false;
    public string unplayableMessage = null;
    public bool isUseTopBanner;
    public int topBannerNum; // 上部バナー（検索）の表示優先順
    public string CountMessage;// カウント関連メッセージ

    public SoloTowerInfo( JSONObject json ) { UpdateData( json ); }
    
    /// <summary>
    /// Epoch seconds from DateTime.Now taken at the end of the latest UpdateData; every countdown
    /// measures elapsed time from here.
    /// </summary>
    int creationTimeStamp;
    //----- ランキング(2014/12/12追加) -----//
    public int termRemainingSecond;
    public RankingScoreData rankingScore;
    public List<RankingRewardData> rankingRewardList = new List<RankingRewardData>();

    /// <summary>
    /// Set on every UpdateData from playableUserLevel, or -1 when that key is absent.
    /// </summary>
    int requiredRank;
    public int RequiredRank
    {
        get { return requiredRank;}
        set { requiredRank = value; }
    }

    /// <summary>
    /// 速攻期間中に表示する速攻関連データを渡す
    /// </summary>
    public List<RankingRewardData> GetSpeedReward()
    {
        // Keeps the rewards that ResultItem.GetRewardType classes as speed-clear, in a new list
        // that is empty if none match.
        var speedRankingRewardList = new List<RankingRewardData>();
        for (int i = 0; i < rankingRewardList.Count; i++)
        {
            if (ResultItem.GetRewardType(rankingRewardList[i].prizeCategory, rankingRewardList[i].prizeId) == ResultItem.REWARD_TYPE.REWARD_SPEED_CLEAR)
            {
                speedRankingRewardList.Add(rankingRewardList[i]);
            }
        }
        return speedRankingRewardList;
    }

    /// <summary>
    /// 速攻期間中の残り秒を取得
    /// </summary>
    public int GetSpeedClearRemainingSec()
    {
        // Both ends use DateTime.Now, so only the difference between them matters.
        TimeSpan now = DateTime.Now - new DateTime(1970, 1, 1);
        int nowTime = (int)now.TotalSeconds;

        var timeDiff = nowTime - creationTimeStamp;
        // Counts down from the smaller of termRemainingSecond and remainingSecond, clamped at 0.
        // Example: term 1200, remaining 3600 and 300 seconds since the update give 1200 - 300 =
        // 900; after 1500 seconds it returns 0.
        var origin_time = termRemainingSecond < remainingSecond ? termRemainingSecond : remainingSecond;
        var time = origin_time - timeDiff;
        time = time < 0 ? 0 : time;
        return time;
    }

    public bool HasScoreRankingReward()
    {
        // True as soon as any reward is a score-clear reward.
        for (int i = 0; i < rankingRewardList.Count; i++)
        {
            if (ResultItem.GetRewardType(rankingRewardList[i].prizeCategory, rankingRewardList[i].prizeId) == ResultItem.REWARD_TYPE.REWARD_SCORE_CLEAR)
            {
                return true;
            }
        }
        return false;
    }

    public List<RankingRewardData> GetScoreRankingRewrd()
    {
        // Same filter as GetSpeedReward, but keeping score-clear rewards.
        var scoreRankingRewardList = new List<RankingRewardData>();
        for (int i = 0; i < rankingRewardList.Count; i++)
        {
            if (ResultItem.GetRewardType(rankingRewardList[i].prizeCategory, rankingRewardList[i].prizeId) == ResultItem.REWARD_TYPE.REWARD_SCORE_CLEAR)
            {
                scoreRankingRewardList.Add(rankingRewardList[i]);
            }
        }
        return scoreRankingRewardList;
    }

    public bool IsValid
    {
        get
        {
            TimeSpan now = DateTime.Now - new DateTime(1970, 1, 1);
            int nowTime = (int)now.TotalSeconds;

            // Valid while elapsed seconds stay under remainingSecond; with remainingSecond 3600 it
            // turns false 3600 seconds after the update.
            var diff = nowTime - creationTimeStamp;
            if (diff < remainingSecond)
                return true;
            return false;
        }
    }
    public int TimeTillClose
    {
        get
        {
            TimeSpan now = DateTime.Now - new DateTime(1970, 1, 1);
            int nowTime = (int)now.TotalSeconds;

            // Not clamped, so it goes negative once the time has passed: 3600 remaining and 4000
            // elapsed give -400.
            var diff = nowTime - creationTimeStamp;
            return (this.remainingSecond - diff);
        }
    }

    public void UpdateData( JSONObject json )
    {
        // A null json skips all parsing but still restamps creationTimeStamp at the end.
        if (json != null)
        {
            // ワールドをクリアしていないと属性などの情報がわからないため、開催中のイベントのみ属性情報を受け取る。
            if (json.HasField("worldScoreEventId")) worldScoreEventId = json.GetInt("worldScoreEventId", 0); 
                
            if (json.HasField("worldStageId")) worldStageId = json.GetInt("worldStageId", 0);
            if (json.HasField("openTime")) openTime = json.GetInt("openTime", 0);
            if (json.HasField("closeTime")) closeTime = json.GetInt("closeTime", 0);
            if (json.HasField("termRemainingSecond")) termRemainingSecond = json.GetInt("termRemainingSecond", 0);
            if (json.HasField("remainingSecond")) remainingSecond = json.GetInt("remainingSecond", 0);
			if (json.HasField("needStamina")) needStamina = json.GetInt("needStamina", 0);

            if (json.HasField("informationId")) informationId = json.GetInt("informationId", 0);
            if (json.HasField("message")) message = json.GetString("message", String.Empty);
            if (json.HasField("hintUrl")) hintUrl = json.GetString("hintUrl", String.Empty);

            if (json.HasField("actionFlg")) actionFlg = json.GetInt("actionFlg", 0);
            if (json.HasField("worldPositionId")) worldPositionId = json.GetInt("worldPositionId", 0);

            // 挑戦可能なクエストイベント（猿の軍勢、など）であるか（0は挑戦不可らしい）
            this.isPlayable = true;
            // isPlayable resets to true on every call, so an update without playableFlg marks the
            // event playable again.
            if (json.HasField("playableFlg"))  this.isPlayable = (json.GetInt("playableFlg", 0) > 0) ? true : false;
            if (json.HasField("playableMessage")) this.unplayableMessage = json.GetString("playableMessage", String.Empty);
            if (json.HasField("topBannerFlg")) this.isUseTopBanner = (json.GetInt("topBannerFlg", 0) > 0) ? true : false;
            if (json.HasField("topBannerNum")) this.topBannerNum = json.GetInt("topBannerNum", 0);
            if (json.HasField("countMessage")) this.CountMessage = json.GetString("countMessage", String.Empty);

            // Unlike the fields above, this is overwritten even when the key is absent.
            this.requiredRank = json.GetInt("playableUserLevel", -1);

            // 上部バナー（検索用）
            var topBannerJson = json.GetJSONObject( "topBanner" );
            // Each banner is replaced only when its object is present, so an older banner survives
            // an update that omits it.
            if( topBannerJson != null )
                topBannerImageData = new DownloadImageData( topBannerJson );

            // 詳細画面バナー
            var detailBannerJson = json.GetJSONObject( "detailBanner" );
            if (detailBannerJson != null)
                detailBannerImageData = new DownloadImageData( detailBannerJson );

            // Of the images, only this one logs a warning when its object is missing.
            var assetbundleJson = json.GetJSONObject( "assetbundle" );
            if( assetbundleJson != null )
                eventlistImageData = new DownloadImageData( assetbundleJson );
            else
                Debug.LogWarning( "eventlistImageData is NULL" );

            // ランキング報酬バナー
            var prizeBannerJson = json.GetJSONObject( "prizeBanner" );
            if (prizeBannerJson != null)
                prizeBannerImageData = new DownloadImageData( prizeBannerJson );

            // 出現フロアの情報
            var monsterListJson = json.GetJSONObject( "monsterList" );
            // Floors and monster assets are rebuilt only when monsterList has keys; otherwise the
            // previous lists, or null, remain.
            if (monsterListJson != null && !monsterListJson.IsNull && monsterListJson.keys != null)
            {
                floorDataList = new List<DungeonFloorData>();
                monsterAssets = new List<response_GET_ASSET_BUNDLE_INFO_ITEM>();
                // Each key adds one floor entry and one asset entry in the same order, so
                // floorDataList[i] and monsterAssets[i] describe the same boss.
                foreach (string key in monsterListJson.keys)
                {
                    int floorNum = 0;
                    try
                    {
                        floorNum = int.Parse( key );    // PHPで配列だとインデックス0からなのでフロア数と一致
                    }
                    catch
                    {
                        // パースに失敗した場合だとフロアが分からないがフロア番号こそ重要ではないので無視して無かったことにしちゃう
                    }
                    var monsterJson = monsterListJson.GetJSONObject( key );
                    var floorData = new DungeonFloorData();
                    floorData.FloorNum = floorNum;
                    floorData.BossMonsterId = monsterJson.GetInt( "monsterId", 0 );
                    floorDataList.Add( floorData );
                    // 追加の強化があればリストに加える
                    // { "name":"THIS MONSTER'S CRIT RATE&DEFENSE UP", "description":"(updated for this mission)", "monsterIds":[163201, 164701, 162901, 163401, 164301, 164001, 163701, 163001, 162801, 162601, 163801, 163501, 164601, 164201, 162101, 162301, 163101, 162401, 162701, 164401, 163601, 163301, 164101, 164701 ],"iconId":109255 }
                    var abilityJson = monsterJson.GetJSONObject( "ability" );
                    floorData.UpdateAbilityData( abilityJson );

                    var assetbundleItemJson = monsterJson.GetJSONObject( "assetbundle" );
                    // The asset entry is built even when the floor has no assetbundle object.
                    var assetInfoItem = new response_GET_ASSET_BUNDLE_INFO_ITEM( assetbundleItemJson, false );
                    monsterAssets.Add( assetInfoItem );
                }
            }

            // あらかじめユーザーマスターデータに突っ込んでおく。
            var userMaster = masterDataManager.Instance.userTemporary;
            // Creates the shared dictionary on first use.
            if (userMaster.m_oDictAssetBundleInfo == null)
                userMaster.m_oDictAssetBundleInfo = new Dictionary<string, AssetBundleVersionInfo>();

            if (monsterAssets != null)
            {
                for (int i = 0; i < monsterAssets.Count; ++i)
                {
                    var assetInfo = monsterAssets[i].CreateAssetBundleVersionInfo();
                    // Keyed by FileName with the first entry kept, so a bundle already registered
                    // by this or an earlier event is not overwritten.
                    if (!userMaster.m_oDictAssetBundleInfo.ContainsKey(assetInfo.FileName))
                        userMaster.m_oDictAssetBundleInfo.Add(assetInfo.FileName, assetInfo);
                }
            }

            #region スコアランキング系
            // ランキング報酬リストの最新データ取得
            var prizeListJson = json.GetJSONObject( "prizeList" );
            // Rewards are cleared on every call with json, so a response without a valid prizeList
            // leaves the list empty.
            rankingRewardList.Clear();
            // The list is rebuilt only when prizeListJson passes the prizeCategory array check;
            // each element becomes one RankingRewardData.
            if (prizeListJson != null
                && prizeListJson.IsProperArray( "prizeCategory" )
            )
            {
                rankingRewardList = new List<RankingRewardData>();
                for (int i = 0; i < prizeListJson.Count; ++i)
                {
                    var rankingReward = new RankingRewardData( prizeListJson[i] );
                    this.rankingRewardList.Add( rankingReward );
                }
            }

            // 自分のスコアランキング最新データ取得
            var rankingInfoJson = json.GetJSONObject( "rankingInfo" );
            // The player's ranking score is replaced only when rankingInfo is present.
            if (rankingInfoJson != null)
                rankingScore = new RankingScoreData( rankingInfoJson );
            #endregion スコアランキング系
        }

        // Stamped after parsing, so remainingSecond and termRemainingSecond count from this
        // moment.
        TimeSpan now = DateTime.Now - new DateTime(1970, 1, 1);
        creationTimeStamp = (int)now.TotalSeconds;
    }
}
