/*
 * Parses server JSON into present information entries, each with banner images, a countdown and
 * flag bits, and runs the chain of modal screens shown after presents are received. ParseJson
 * builds the PresentInfoItem list and starts the banner downloads; the count methods then filter
 * that list by IsValid and flag bits. ParsePresentReceiveJson must run before
 * ShowReceivedPresents, because it fills the received and history lists that the chain reads.
 * Control moves through modal close callbacks: one modal per received reward, then grouped monster
 * soul animations, then the monster piece, prize overview and coin-limit screens, and last the
 * caller's callback, after which the shared lists are cleared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// One present information entry. Its countdown starts when the object is constructed, so
/// RemainingSeconds is measured from parse time, not from any server timestamp.
/// </summary>
public class PresentInfoItem
{
    /// <summary>
    /// Bits of Flags.
    /// </summary>
    public enum PRESENT_FLAGS
    {
        BANNER_COUNT_DOWN_SUBTEXT = 1 << 0,
        BANNER_LARGE_SUBTEXT = 1 << 1,
    }

    /// <summary>
    /// ParseJson casts the JSON "type" integer straight to this enum, so declaration order sets the
    /// numbers: ITEM_GET is 0 and TREASURE is 9. Reordering or inserting members changes how server
    /// values map.
    /// </summary>
    public enum PresentInfoType
    {
        ITEM_GET,
        GACHA,
        WORLD_MAP,
        MONSTER_MANAGE,
        RETWEET,
        BROWSER,
        INVITE,
        SHOP,
        COMEBACK,
        TREASURE,
    }

    /// <summary>
    /// Each member is one bit of Flags, tested with a bitwise AND and a "&gt; 0" check. For
    /// example, Flags 6 has HAS_ACTION (2) and COUNT_PRESENT (4) set.
    /// </summary>
    public enum InfoFlags
    {
        HAS_PRESENT                 = 1 << 0,
        HAS_ACTION                  = 1 << 1,
        COUNT_PRESENT               = 1 << 2,
        USE_MAP_BANNER              = 1 << 3,
        USE_MAP_TIMER               = 1 << 4,
        USE_LARGE_DISPLAY           = 1 << 5,
        USE_LIST_BANNER             = 1 << 6,
        REFRESH_INFORMATION         = 1 << 7,
        USE_USER_COUNTER            = 1 << 8,
        USE_WORLD_LARGE_LABEL       = 1 << 9,
        TAP_EVENT_CHANGE            = 1 << 10,
        HAS_HIGH_PRIORITY           = 1 << 11,
        USE_MAP_TIMER_WITH_SUB_TEXT = 1 << 12,
    }

    public PresentInfoType Type;
    /// <summary>
    /// Lifetime in seconds, counted from m_creationTimeStamp. A value of 0 or less makes IsValid
    /// false as soon as the elapsed time is not negative.
    /// </summary>
    public int RemainingSeconds;
    public string BannerPath;
    public string BannerUrl;
    public string MapBannerPath;
    public string MapBannerUrl;
    /// <summary>
    /// Set by ParseJson to MapBannerUrl's hash code, or 0 when the URL is empty. Equal URLs give
    /// equal ids within one run.
    /// </summary>
    public int MapBannerId;
    public string MapBannerText;
    /// <summary>
    /// ParseJson leaves these three texts null when the key is absent and empty when the key is
    /// present but blank, so callers can tell the two cases apart.
    /// </summary>
    public string BannerText;       // might be null
    public string BannerTitle;      // might be null
    public string BannerSubText;    // might be null
    public string Url;
    /// <summary>
    /// Filled from the JSON field "actionId".
    /// </summary>
    public int Value;
    /// <summary>
    /// Sent to the server as "presentInfoId" by GetParametersForPresent.
    /// </summary>
    public int InformationId;
    /// <summary>
    /// Bit set of InfoFlags values, read from the JSON field "flags".
    /// </summary>
    public int Flags;
    public bool UseMapBannerTextLarge;
    /// <summary>
    /// False from the start of DownLoadBannerImage until its completion callback runs; it stays at
    /// the default false when no download was started.
    /// </summary>
    public bool BannerDownloadFinished { get; set; }
    public bool MapBannerDownloadFinished { get; set; }

    public int InviteRemainCount;
    public int InviteRewardNum;

    /// <summary>
    /// -1 marks a missing JSON value. GetParametersForPresent sends these only when they are above
    /// 0, so both -1 and 0 are left out.
    /// </summary>
    public int prizeAssetCategory = -1;
    public int prizeAssetValue = -1;

    /// <summary>
    /// Whole Unix-epoch seconds in UTC at construction time; IsValid and GetRemainingTime both
    /// measure elapsed time from here.
    /// </summary>
    private int m_creationTimeStamp;

    // default constructor
    public PresentInfoItem()
    {
        // Subtracting the epoch from UtcNow and casting to int gives whole seconds, truncated
        // toward zero.
        TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1); // epoch
        m_creationTimeStamp = (int)ts.TotalSeconds;
    }

    // accessors
    public bool IsValid()
    {
        // Don't accept retweets if campaign not ongoing
        if (Type == PresentInfoType.RETWEET) 
        {
            // A retweet entry also needs a present campaign with a present count above 0, checked
            // before the timer.
            PresentCampaign campaign = masterDataManager.Instance.presentCampaign;
            if(campaign == null || campaign.GetPresentCount() <= 0)
            {
                return false;
            }
        }

        // Example: created at second 1000 with RemainingSeconds 60; at 1059 elapsed is 59 and the
        // entry is valid, at 1060 elapsed is 60 and it is not.
        TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1); // epoch
        int now = (int)ts.TotalSeconds;
        int elapsed = now - m_creationTimeStamp;
        if (elapsed < RemainingSeconds)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same clock as IsValid, clamped at 0. For example, 60 seconds with 75 elapsed returns 0
    /// rather than -15. The retweet campaign check is not applied here.
    /// </summary>
    public int GetRemainingTime()
    {
        TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1);
        int now = (int)ts.TotalSeconds;
        int elapsed = now - m_creationTimeStamp;
        return Mathf.Max(RemainingSeconds - elapsed, 0);
    }

    // downloader
    public void DownLoadBannerImage()
    {
        // Reset before the download starts, so a repeated call reads as unfinished until the new
        // callback fires.
        BannerDownloadFinished = false;

        // The cache name is the path's file name without its extension, e.g. "a/b/banner01.png"
        // gives "banner01".
        string fileName = System.IO.Path.GetFileNameWithoutExtension(BannerPath);
        DownloadManager.Instance.StartDownloadRawImage(BannerPath, BannerUrl, fileName, () =>
            {
                BannerDownloadFinished = true;
            });
    }

    public bool HasBanner()
    {
        // Both values must be non-empty; ParseJson starts a download only when this holds.
        return (string.IsNullOrEmpty(BannerPath) == false && string.IsNullOrEmpty(BannerUrl) == false);
    }

    public void DownLoadMapBannerImage()
    {
        // Reset for the same reason as in DownLoadBannerImage: a repeated call stays unfinished
        // until its own callback runs.
        MapBannerDownloadFinished = false;

        // The cache file name is taken from MapBannerPath.
        string fileName = System.IO.Path.GetFileNameWithoutExtension(MapBannerPath);
        DownloadManager.Instance.StartDownloadRawImage(MapBannerPath, MapBannerUrl, fileName, () =>
            {
                MapBannerDownloadFinished = true;
            });
    }

    /// <summary>
    /// Tests the map banner fields.
    /// </summary>
    public bool HasMapBanner()
    {
        return (string.IsNullOrEmpty(MapBannerPath) == false && string.IsNullOrEmpty(MapBannerUrl) == false);
    }

    /// <summary>
    /// Single-line debug text for one entry, used by DumpLog; each flag bit is shown as True or
    /// False.
    /// </summary>
    public override string ToString()
    {
        // Null banner texts print as "<null>", so they stay distinct from empty strings.
        string ret = 
                "MapBannerId: " + MapBannerId
            + "  InformationId: " + InformationId
            + "  prizeAssetCategory: " + prizeAssetCategory
            + "  prizeAssetValue: " + prizeAssetValue
            + "  Type: " + Type
            + "  RemainingSeconds: " + RemainingSeconds
            + "  MapBannerPath: " + MapBannerPath
            + "  MapBannerUrl: " + MapBannerUrl
            + "  BannerPath: " + BannerPath
            + "  BannerUrl: " + BannerUrl
            + "  BannerText: " + (BannerText == null ? "<null>" : BannerText)
            + "  BannerTitle: " + (BannerTitle == null ? "<null>" : BannerTitle)
            + "  BannerSubText: " + (BannerSubText == null ? "<null>" : BannerSubText)
            + "  Value: " + Value
            + "  Flags: " + Flags
            + "  HAS_PRESENT: " + ((Flags & (int)InfoFlags.HAS_PRESENT) > 0)
            + "  HAS_ACTION: " + ((Flags & (int)InfoFlags.HAS_ACTION) > 0)
            + "  COUNT_PRESENT: " + ((Flags & (int)InfoFlags.COUNT_PRESENT) > 0)
            + "  USE_MAP_BANNER: " + ((Flags & (int)InfoFlags.USE_MAP_BANNER) > 0)
            + "  USE_MAP_TIMER: " + ((Flags & (int)InfoFlags.USE_MAP_TIMER) > 0)
            + "  USE_LARGE_DISPLAY: " + ((Flags & (int)InfoFlags.USE_LARGE_DISPLAY) > 0)
            + "  USE_LIST_BANNER: " + ((Flags & (int)InfoFlags.USE_LIST_BANNER) > 0)
            + "  REFRESH_INFORMATION: " + ((Flags & (int)InfoFlags.REFRESH_INFORMATION) > 0)
            + "  USE_WORLD_LARGE_LABEL: " + ((Flags & (int)InfoFlags.USE_WORLD_LARGE_LABEL) > 0)
            + "  TAP_EVENT_CHANGE: " + ((Flags & (int)InfoFlags.TAP_EVENT_CHANGE) > 0)
            + "  HAS_HIGH_PRIORITY: " + ((Flags & (int)InfoFlags.HAS_HIGH_PRIORITY) > 0); 
        return ret;
    }
}

/// <summary>
/// Holds two separate sets of state: the parsed information entries, and the lists that drive one
/// receive-and-display sequence.
/// </summary>
public class PresentInfoList
{
    /// <summary>
    /// Both default to enabled. ParsePresentReceiveJson overwrites them only when it reaches its
    /// end; an early return keeps the earlier values.
    /// </summary>
    private bool m_useMonsterAnimation = true;
    private bool m_useMonsterChunkAnimation = true;

    /// <summary>
    /// Built by ShowMonsterAnimations from MONSTERCHUNK history rewards and shown all at once by
    /// AnimationChunk.
    /// </summary>
    List<ResultItem> m_rewardChunkList = new List<ResultItem>();
    /// <summary>
    /// Keyed by monster id, with souls summed by AddMonsterData. AnimationMonster removes one entry
    /// per modal until the dictionary is empty.
    /// </summary>
    Dictionary<int, GachaMonster> m_rewardMonsters = new Dictionary<int, GachaMonster>();

    /// <summary>
    /// Null until ParseJson runs. The count methods check for null, and GetAllPresentItems returns
    /// it as is.
    /// </summary>
    private List<PresentInfoItem> m_presentItems = null;
    /// <summary>
    /// Null until ParsePresentReceiveJson runs; the display chain iterates over both lists without
    /// a null check.
    /// </summary>
    private List<EventCompletionRewardItem> m_rewardItemList = null;
    private List<EventCompletionRewardItem> m_rewardItemHistoryList = null;
    private ExtraRewardOverall m_extraRewardOverall = null;
    private bool m_canShowCrystal = false;
    private bool m_hideBanners = false;

    public PresentInfoList()
    {
    }

    public PresentInfoList(JSONObject json)
    {
        ParseJson(json);
    }

    public void ParseJson(JSONObject json)
    {
        // Replaced before the null check, so after any ParseJson call the list is empty rather
        // than null. The crystal and banner flags keep their earlier values when json is null.
        m_presentItems = new List<PresentInfoItem>();

        if (json == null || json.IsNull)
        {
            return;
        }

        // Any positive value counts as true; a missing key reads as 0, which is false.
        m_canShowCrystal = json.GetInt("canShowCrystal", 0) > 0;
        m_hideBanners = json.GetInt("hideBanners", 0) > 0;

        JSONObject presentInfoList = json.GetJSONObject("presentInfoList");
        if (presentInfoList != null && !presentInfoList.IsNull)
        {
            // Null entries are skipped, so the item list can be shorter than the JSON array.
            for (int i = 0; i < presentInfoList.Count; ++i)
            {
                JSONObject jsonItem = presentInfoList[i];
                if (jsonItem == null || jsonItem.IsNull) 
                {
                    continue;
                }
                PresentInfoItem item = new PresentInfoItem();
                item.prizeAssetCategory  = jsonItem.GetInt("assetCategoryId", -1);
                item.prizeAssetValue = jsonItem.GetInt("assetValue", -1);
                // Cast with no range check; a value outside the enum is stored as an unnamed
                // PresentInfoType.
                item.Type = (PresentInfoItem.PresentInfoType)jsonItem.GetInt("type", 0);
                item.RemainingSeconds = jsonItem.GetInt("remainingSecond", 0);
                item.BannerUrl = jsonItem.GetString("accessPath", string.Empty);
                item.BannerPath = jsonItem.GetString("assetbundlePath", string.Empty);
                item.MapBannerUrl = jsonItem.GetString("mapAccessPath", string.Empty);
                item.MapBannerPath = jsonItem.GetString("mapAssetbundlePath", string.Empty);
                item.MapBannerText = jsonItem.GetString("mapBannerText", string.Empty);
                // A map banner id exists only when there is a map URL; its hash identifies the
                // banner.
                if(!string.IsNullOrEmpty(item.MapBannerUrl))
                {
                    item.MapBannerId = item.MapBannerUrl.GetHashCode();
                }
                else
                {
                    item.MapBannerId = 0;
                }

                // HasField is checked first so that a missing key gives null and not an empty
                // string.
                if (jsonItem.HasField("bannerText") == true)
                {
                    item.BannerText = jsonItem.GetString("bannerText", string.Empty);
                }
                else
                {
                    item.BannerText = null;
                }

                if (jsonItem.HasField("bannerTitle") == true)
                {
                    item.BannerTitle = jsonItem.GetString("bannerTitle", string.Empty);
                }
                else
                {
                    item.BannerTitle = null;
                }

                if (jsonItem.HasField("bannerSubText") == true)
                {
                    item.BannerSubText = jsonItem.GetString("bannerSubText", string.Empty);
                }
                else
                {
                    item.BannerSubText = null;
                }

                item.Url = jsonItem.GetString("browserUrl", string.Empty);
                item.Value = jsonItem.GetInt("actionId", 0);
                item.InformationId = jsonItem.GetInt("informationId", 0);
                item.Flags = jsonItem.GetInt("flags", 0);
                item.InviteRemainCount = jsonItem.GetInt("inviteRemainCount", 0);
                item.InviteRewardNum = jsonItem.GetInt("inviteRewardNum", 0);

                // Downloads begin during parsing, one per banner present; the *DownloadFinished
                // properties report when each one ends.
                if (item.HasBanner())
                {
                    item.DownLoadBannerImage();
                }
                if (item.HasMapBanner())
                {
                    item.DownLoadMapBannerImage();
                }

                m_presentItems.Add(item);
            }
        }
    }

    public void ParsePresentReceiveJson(JSONObject json)
    {
        // Reset before the null check, so after a failed parse the received count is 0 and the
        // display chain iterates empty lists.
        m_rewardItemList = new List<EventCompletionRewardItem>();
        m_rewardItemHistoryList = new List<EventCompletionRewardItem>();
        m_extraRewardOverall = null;

        if (json == null)
        {
            return;
        }

        // One counter is shared by both loops, so history items continue the numbering: with 3
        // non-null received items (0 to 2), history starts at 3.
        int index = 0;
        JSONObject prizeReceiveList = json.GetJSONObject("prizeReceiveList");
        // Returning here leaves the history list empty and skips re-reading the animation flags
        // and extra rewards.
        if (prizeReceiveList == null)
        {
            return;
        }

        for (int i = 0; i < prizeReceiveList.Count; ++i)
        {
            JSONObject jsonItem = prizeReceiveList[i];
            if (jsonItem == null || jsonItem.IsNull) 
            {
                continue;
            }

            EventCompletionRewardItem rewardItem = new EventCompletionRewardItem(index++, jsonItem);
            m_rewardItemList.Add(rewardItem);
        }

        JSONObject prizeReceiveHistoryList = json.GetJSONObject("prizeReceiveHistoryList");
        if (prizeReceiveHistoryList == null)
        {
            return;
        }

        for (int i = 0; i < prizeReceiveHistoryList.Count; ++i)
        {
            JSONObject jsonItem = prizeReceiveHistoryList[i];
            if (jsonItem == null) 
            {
                continue;
            }

            EventCompletionRewardItem rewardItem = new EventCompletionRewardItem(index++, jsonItem);
            m_rewardItemHistoryList.Add(rewardItem);
        }

        // Missing keys default to 1, so the animations stay on unless the server sends 0.
        m_useMonsterAnimation = (json.GetInt("useMonsterAnimation", 1) != 0);
        m_useMonsterChunkAnimation = (json.GetInt("userMonsterChunkAnimation", 1) != 0);
        // Built from the same response; ShowPresent takes weapons and artifacts from it in reward
        // order through NextWeapon and NextArtifact.
        m_extraRewardOverall = ExtraRewardOverall.CreateExtraRewardsByJson(json);
    }

    public int GetReceivedPresentCount()
    {
        // 0 both before any receive parse and after CleanupPresentClaim clears the list.
        return (m_rewardItemList != null) ? m_rewardItemList.Count : 0;
    }

    public bool CanShowCrystal()
    {
        return m_canShowCrystal;
    }

    public bool ShouldHideBanners()
    {
        return m_hideBanners;
    }

    public void ShowReceivedPresents(Action finishCallback = null)
    {
        // The rewards are copied into a queue so the chain can consume them while m_rewardItemList
        // stays intact for FinishPresentClaim.
        Debug.LogWarning("ShowReceivedPresents()");
        Queue<EventCompletionRewardItem> rewardQueue = new Queue<EventCompletionRewardItem>();
        foreach (var reward in m_rewardItemList)
        {
            rewardQueue.Enqueue(reward);
        }

        ShowPresent(rewardQueue, finishCallback);
    }

    /// <summary>
    /// Shows one reward per call and starts the next call from that modal's close callback. When
    /// the queue is empty it hands over to ShowMonsterAnimations.
    /// </summary>
    private void ShowPresent(Queue<EventCompletionRewardItem> queue, Action finishCallback)
    {
        if (queue.Count > 0)
        {
            EventCompletionRewardItem reward = queue.Dequeue();
            // Monster rewards are skipped here when monster animation is on, because
            // ShowMonsterAnimations shows them from the history list. The recursion here is
            // direct, not through a callback.
            if (m_useMonsterAnimation && reward.AssetCategoryId == (int)AssetData.CATEGORY.MONSTER)
            {
                ShowPresent(queue, finishCallback);
            }
            else if (reward.AssetCategoryId == (int)AssetData.CATEGORY.EXTRA_REWARD_WEAPON && m_extraRewardOverall != null)
            {
                // Each weapon reward takes the next weapon in order. If none is left, the reward
                // is skipped without a modal. With no extra-reward data, weapon rewards fall
                // through to the generic item modal.
                ExtraRewardWeapon extraRewardWeapon = m_extraRewardOverall.NextWeapon();
                if (extraRewardWeapon != null)
                {
                    var dicWeapon = new Dictionary<string, object>();
                    dicWeapon.Add("extraRewardWeapon", extraRewardWeapon); 
                    dicWeapon.Add("getType", ModalWeaponGetAnimation.GET_TYPE.PRESENT); 
                    UIManager.ShowModalNoBgmFade("ModalWeaponGetAnimation", dicWeapon, (dicResult) =>
                    {
                        ShowPresent(queue, finishCallback);
                    });
                }
                else
                {
                    ShowPresent(queue, finishCallback);
                }
            }
            else 
            {
                // Generic item modal. Artifact rewards show it first and then, once it closes, the
                // artifact animation.
                var dic = new Dictionary<string, object>();
                dic.Add("IsTreasure", false);
                var window = UIManager.ShowModalNoBgmFade("ModalStageClearItemGet", dic, (dicReturn) =>
                {
                    // Runs after the item modal closes; each artifact reward takes the next
                    // artifact in order.
                    if (reward.AssetCategoryId == (int)AssetData.CATEGORY.EXTRA_REWARD_ARTIFACT && m_extraRewardOverall != null)
                    {
                        ExtraRewardArtifact extraRewardArtifact = m_extraRewardOverall.NextArtifact();
                        if (extraRewardArtifact != null)
                        {
                            var dicArtifact = new Dictionary<string, object>();
                            dicArtifact.Add("extraRewardArtifact", extraRewardArtifact);
                            dicArtifact.Add("getNum", reward.AssetNum);
                            dicArtifact.Add("getType", ModalArtifactGetAnimation.GET_TYPE.PRESENT);
                            UIManager.ShowModalNoBgmFade("ModalArtifactGetAnimation", dicArtifact, (dicResult) =>
                            {
                                ShowPresent(queue, finishCallback);
                            });
                        }
                        else
                        {
                            ShowPresent(queue, finishCallback);
                        }
                    }
                    else
                    {
                        ShowPresent(queue, finishCallback);
                    }
                }
                );
                // The drop item is set up right after ShowModalNoBgmFade returns, before the
                // player can close the modal.
                window.GetComponent<ModalStageClearItemGet>().InitDropItem(reward.AssetCategoryId, reward.AssetValue, reward.AssetNum, UIUtil.ReplaceLine(reward.Message));
            }
        }
        else
        {
            // Show all the monster animations together;
            ShowMonsterAnimations(finishCallback);
        }
    }

    /// <summary>
    /// Works from the history list, not the received list. Monster rewards are grouped per id and
    /// chunk rewards are gathered, then the sequence runs monsters, then chunks, then the finish.
    /// With monster animation off, MONSTER rewards match neither branch and are left out.
    /// </summary>
    private void ShowMonsterAnimations(Action finishCallback)
    {
        m_rewardMonsters.Clear();
        m_rewardChunkList.Clear();

        foreach (var historyReward in m_rewardItemHistoryList)
        {
            if (m_useMonsterAnimation && historyReward.AssetCategoryId == (int)AssetData.CATEGORY.MONSTER)
            {
                AddMonsterData(historyReward.AssetValue, historyReward.AssetNum);
            }
            else if(m_useMonsterChunkAnimation
                     && historyReward.AssetCategoryId == (int)AssetData.CATEGORY.MONSTERCHUNK)
            {
                DungeonRewardData dataResult = new DungeonRewardData(1, 100, historyReward.AssetCategoryId, historyReward.AssetValue, historyReward.AssetNum, 0, 0, 0);
                ResultItem resultItem = new ResultItem(dataResult);

                m_rewardChunkList.Add(resultItem);
            }
        }

        // Monsters go first; AnimationMonster moves on to AnimationChunk by itself once the
        // dictionary is empty.
        if (m_rewardMonsters.Count > 0)
        {
            AnimationMonster(finishCallback);
        }
        else if (m_rewardChunkList.Count > 0)
        {
            AnimationChunk(finishCallback);
        }
        else
        {
            FinishPresentClaim(finishCallback);
        }
    }

    /// <summary>
    /// Shows all gathered chunks in one modal, whose close callback moves on to FinishPresentClaim.
    /// </summary>
    private void AnimationChunk(Action finishCallback)
    {
        if (m_rewardChunkList.Count > 0)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("DefaultSounds", false);
            UIBase modal =  UIManager.ShowModal("ModalMonsterPiece", dic, (x) =>
            {
                FinishPresentClaim(finishCallback);
            } );
            modal.GetComponent<ModalMonsterFragment>().Init(m_rewardChunkList); 
            
        }
        else
        {
            FinishPresentClaim(finishCallback);
        }
    }

    /// <summary>
    /// Takes one monster, removes it, and shows its soul animation; that modal's close calls this
    /// method again. When no monsters remain, control passes to AnimationChunk.
    /// </summary>
    private void AnimationMonster(Action finishCallback)
    {
        if (m_rewardMonsters.Count <= 0)
        {
            AnimationChunk(finishCallback);
            return;
        }

        GachaMonster rewardMonster = null;
        // Takes whichever entry the dictionary enumerates first, so monsters appear in dictionary
        // enumeration order.
        foreach (var key in m_rewardMonsters.Keys)
        {
            rewardMonster = m_rewardMonsters[key];
            break;
        }

        if (rewardMonster == null)
        {
            AnimationChunk(finishCallback);
            return;
        }

        monsterMasterData reward_baseMonsterMasterData = masterDataManager.Instance.getMonsterMasterData(rewardMonster.monsterId);
        userMonsterData get_userMonster = masterDataManager.Instance.userMonster.getMonsterByCategory(reward_baseMonsterMasterData.MonsterCategoryId);

        // Finds the owned monster whose evolution stage 1 entry in its category matches the reward
        // id, and reads its Souls. This stays 0 when there is no match.
        int idxSouls = 0;
        Dictionary<int, userMonsterData> userMonsterCacheDataList = masterDataManager.Instance.userMonster.GetUserMonsterCacheDataList();
        foreach (var key in userMonsterCacheDataList.Keys)
        {
            monsterMasterData tmp_userMonsterMasterdata = masterDataManager.Instance.getMonsterMasterData(userMonsterCacheDataList[key].MonsterId);
            tmp_userMonsterMasterdata = masterDataManager.Instance.getEvolutionMonsterMasterData(tmp_userMonsterMasterdata.MonsterCategoryId, 1);
            if (tmp_userMonsterMasterdata.MonsterId == rewardMonster.monsterId)
            {
                idxSouls = userMonsterCacheDataList[key].Souls;
                break;
            }
        }
        // Calculate Maxsoul
        int SoulLimit = masterDataManager.Instance.getSoulLimit(rewardMonster.monsterId);
        if (idxSouls > SoulLimit)
        {
            idxSouls = SoulLimit;
        }

        // Example: limit 10, current souls 8, reward 5; 13 is at least 10, so 3 become mana, 2
        // animate and the maximum shown is 10. With a reward of 1, the total 9 is below the limit:
        // no mana, 1 animates, and MaxSouls stays the owned monster's Souls.
        int MaxSouls = get_userMonster.Souls;	// Before
        int idxSoul = rewardMonster.addSouls;		// Anim
        int manaSoul = 0;					// Mana
        if (idxSouls + idxSoul >= SoulLimit) 
        {
            manaSoul = (idxSouls + idxSoul) - SoulLimit;
            idxSoul -= manaSoul;
            MaxSouls = SoulLimit;
        }

        // Removed before the modal opens, so the callback's re-entry picks a different monster or
        // moves on to chunks.
        m_rewardMonsters.Remove(rewardMonster.monsterId);

        ShowSoulAnim(finishCallback, rewardMonster.monsterId, idxSoul, MaxSouls, manaSoul);
    }

    /// <summary>
    /// Merges duplicate monster ids: rewards of id 5 with counts 2 and 3 give one entry with
    /// addSouls 5. The entry is written back into the dictionary after it is changed.
    /// </summary>
    private void AddMonsterData(int monsterId, int addSouls = 1)
    {
        GachaMonster value;
        if (m_rewardMonsters.ContainsKey(monsterId))
        {
            value = m_rewardMonsters[monsterId];
            value.monsterId = monsterId;
            value.addSouls += addSouls;
            m_rewardMonsters[monsterId] = value;
        }
        else
        {
            value = new GachaMonster();
            value.monsterId = monsterId;
            value.isCollection = true;
            value.addSouls = addSouls;
            m_rewardMonsters.Add(monsterId, value);
        }
    }

    private void ShowSoulAnim(Action finishCallback, int monsterId, int addSouls, int maxSouls, int manaSoul = 0)
    {
        var dic = new Dictionary<string, object>();
        dic.Add("MonsterBaseId", monsterId);
        dic.Add("SoulNum", addSouls);
        dic.Add("MaxSoul", maxSouls);
        // The ManaSoul key is added only when souls overflow the limit, so the modal sees it only
        // in that case.
        if (manaSoul > 0)
        {
            dic.Add("ManaSoul", manaSoul); 
        }
        UIManager.ShowModalNoBgmFade("ModalMonsterGetAnimation", dic, (x) =>
        {
            AnimationMonster(finishCallback);
        } );
    }

    private void FinishPresentClaim(Action finishCallback)
    {
        // Reward fly-in animations play only when the indicator window exists and the current
        // screen's exact type is ScreenWorldMap; a subclass does not match.
        WindowIndicator presentIndicator = UIManager.GetWindow(typeof(WindowIndicator).ToString()) as WindowIndicator;
        UIBase currentScreen = UIManager.CurrentScreen();
        if (presentIndicator != null && currentScreen != null && currentScreen.GetType()  == typeof(ScreenWorldMap))
        {
            // Uses the received list, which ShowReceivedPresents left intact.
            foreach (var reward in m_rewardItemList)
            {
                AssetData assetData = new AssetData((AssetData.CATEGORY)reward.AssetCategoryId, reward.AssetValue, reward.AssetNum);
                assetData.Description = UIUtil.ReplaceLine(reward.Message);
                presentIndicator.CreateNewRewardAnimation(assetData, WindowIndicator.PresentType.PRESENT_BOX);
            }
        }

        // The overview modal appears only with two or more history rewards; with 0 or 1 the chain
        // goes straight to the coin check.
        if (m_rewardItemHistoryList.Count > 1)
        {
            List<AssetData> rewardList = new List<AssetData>();
            foreach (var reward in m_rewardItemHistoryList)
            {
                AssetData assetData = new AssetData((AssetData.CATEGORY)reward.AssetCategoryId, reward.AssetValue, reward.AssetNum);
                assetData.Description = UIUtil.ReplaceLine(reward.Message);
                rewardList.Add(assetData);
            }

            Dictionary<string, object> result = new Dictionary<string, object>();
            result.Add("DataList", rewardList);
            UIManager.ShowModal("ModalPrizeOverview", result, (x) =>
                {
                    CheckForLoginCoins(finishCallback);
                });
        }
        else
        {
            CheckForLoginCoins(finishCallback);
        }
    }

    private void CheckForLoginCoins(System.Action finishCallback)
    {
        // True when any history reward is a COIN item; null entries are skipped.
        bool conisCaputured = false;
        foreach (var reward in m_rewardItemHistoryList)
        {
            if (null == reward)
            {
                continue;
            }

            // Login coins
            if (reward.AssetCategoryId == (int)AssetData.CATEGORY.ITEM
                && reward.AssetValue == (int)MasterDataID.COIN)
            {
                conisCaputured = true;
                break;
            }
        }

        if (conisCaputured == true)
        {
            int conisCount = masterDataManager.Instance.userDataInfo.GetItemCount((int)MasterDataID.COIN);
            ItemTable.ItemData itemData = MasterDataAssets.GetItemData((int)MasterDataID.COIN);

            // The full-coin popup shows only when the owned coin count has reached the item's
            // MaxNum.
            if (itemData != null && conisCount >= itemData.MaxNum)
            {
                Dictionary<string, object> window = new Dictionary<string, object>();
                DropItem dropItem = new DropItem(AssetData.CATEGORY.ITEM, (int)MasterDataID.COIN);
                dropItem.Owned = conisCount;
                dropItem.IconID = (int)MasterDataID.COIN;
                window.Add("DropItem", dropItem);
                window.Add("ToExchangeId", 4);
                window.Add("UpdateDescription", UIManager.LocalizeKey("DESC_ITEM_FULL_COIN"));
                // The popup's callback is empty, and cleanup runs right away without waiting for
                // the popup to close.
                UIManager.ShowModal("PopupItemListDetail", window, (x) =>{});
            }
        }

        CleanupPresentClaim(finishCallback);
    }

    /// <summary>
    /// The caller's callback runs before the lists are cleared, so it can still read them.
    /// Afterwards GetReceivedPresentCount returns 0, and ShowReceivedPresents shows nothing until
    /// another receive parse.
    /// </summary>
    private void CleanupPresentClaim(Action finishCallback)
    {
        if (finishCallback != null)
        {
            finishCallback();
        }

        m_rewardItemList.Clear();
        m_rewardItemHistoryList.Clear();
        m_rewardMonsters.Clear();
        m_rewardChunkList.Clear();
    }

    /// <summary>
    /// Counts entries that are valid now and have COUNT_PRESENT set; time is checked on every call,
    /// so the result falls as entries expire.
    /// </summary>
    public int GetAvailablePresentCount()
    {
        int count = 0;
        if (m_presentItems != null)
        {
            foreach (PresentInfoItem pi in m_presentItems)
            {
                if (pi.IsValid() && (pi.Flags & (int)PresentInfoItem.InfoFlags.COUNT_PRESENT) > 0)
                {
                    ++count;
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Counts entries that are valid now, not shown large, and have both a present and an action.
    /// Flags 3 counts; Flags 35, which adds USE_LARGE_DISPLAY (32), does not.
    /// </summary>
    public int GetReceivablePresentCount()
    {
        int count = 0;

        if (m_presentItems != null)
        {
            foreach (PresentInfoItem pi in m_presentItems)
            {
                if (pi != null && pi.IsValid()
                    && (pi.Flags & (int)PresentInfoItem.InfoFlags.USE_LARGE_DISPLAY) == 0
                    && (pi.Flags & (int)PresentInfoItem.InfoFlags.HAS_PRESENT) > 0
                    && (pi.Flags & (int)PresentInfoItem.InfoFlags.HAS_ACTION) > 0)
                {
                    ++count;
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Returns the field itself, so callers share and can change the same list; it is null before
    /// ParseJson.
    /// </summary>
    public List<PresentInfoItem> GetAllPresentItems()
    {
        return m_presentItems;
    }

    /// <summary>
    /// Example: InformationId 12, category -1, value 7, Flags 128 gives presentInfoId 12,
    /// assetValue 7 and refreshInformation true, with no assetCategoryId.
    /// </summary>
    public static APIAccessParameter GetParametersForPresent(PresentInfoItem present)
    {
        APIAccessParameter accessParams = new APIAccessParameter();

        accessParams.m_parameterDictionary = new Dictionary<string, object>();
        accessParams.m_parameterDictionary.Add("presentInfoId", present.InformationId);
        if (present.prizeAssetCategory > 0)
        {
            accessParams.m_parameterDictionary.Add("assetCategoryId", present.prizeAssetCategory);
        }
        if (present.prizeAssetValue > 0)
        {
            accessParams.m_parameterDictionary.Add("assetValue", present.prizeAssetValue);
        }
        if ((present.Flags & (int)PresentInfoItem.InfoFlags.REFRESH_INFORMATION) > 0)
        {
            accessParams.m_parameterDictionary.Add("refreshInformation", true);
        }

        return accessParams;
    }

    private void DumpLog(JSONObject json)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("-----Present Info Dump------\n");

        if (m_presentItems == null)
        {
            sb.Append("present info items NULL");
            return;
        }

        // Logs one ToString line per entry, then the raw JSON.
        foreach (PresentInfoItem pi in m_presentItems)
        {
            sb.Append(pi.ToString() + "\n");
        }

        Debug.LogWarning(sb.ToString());
        Debug.LogWarning("json dump: " + json.ToString());
    }
}
