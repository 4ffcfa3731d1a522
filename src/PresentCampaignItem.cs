/*
 * Data for one present campaign, filled field by field by PresentCampaign. Its helpers format the
 * campaign's Unix-second times for display and decide whether the campaign has to pop up by
 * itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;

public class PresentCampaignItem
{
    public string Key;
    public string Id;
    public int Type = 0;
    public int Status = 0;
    public int InformationId = 0;
    public int RequiredMissionId = 0;
    public int RequiredMissionType = 0;
    public string Message;
    public string TitleMessage;
    public int StartTime = 0;
    public int EndTime = 0;
    public int PostTime = 0;
    public int BgType = 0;
    public string HelpURL;
    public string RetweetId;
    public string HeaderAssetbundlePath;
    public string HeaderAccessPath;
    public string RetweetAssetbundlePath;
    public string RetweetAccessPath;
    public bool ForcePopupFlg = false;
    public bool rewardItemViewFlg = false;

    public List<PresentCampaignReward> RewardItems = new List<PresentCampaignReward>();

    public void AddRewardItem(PresentCampaignReward item)
    {
        RewardItems.Add(item);
    }

    /// <summary>
    /// Treats StartTime and EndTime as seconds since the Unix epoch in UTC and shows both in local
    /// time; the date pattern and the surrounding sentence come from two lookups of the same
    /// localization key.
    /// </summary>
    public string GetFromToTime()
    {
        string formatString = UIManager.LocalizeKey("PRESENT_CAMPAIGN_TIME", "{0}から{1}まで");
        string dateFormat = UIManager.LocalizeTitleKey("PRESENT_CAMPAIGN_TIME", "MM/dd HH:mm");
	    DateTime start = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        start = start.AddSeconds(StartTime);
        // The base DateTime has Kind Unspecified, which ToLocalTime treats as UTC, so the added
        // seconds are read as UTC.
        start = start.ToLocalTime();
	    DateTime end = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        end = end.AddSeconds(EndTime);
        end = end.ToLocalTime();
        return string.Format(formatString, start.ToString(dateFormat), end.ToString(dateFormat));
    }

    public string GetPostTime()
    {
        string dateFormat = UIManager.LocalizeKey("PRESENT_CAMPAIGN_POST_FORMAT", "yyyy/MM/dd HH:mm");
	    DateTime date = new DateTime(1970, 1, 1, 0, 0, 0, 0);
	    date = date.AddSeconds(PostTime);
        date = date.ToLocalTime();
        return date.ToString(dateFormat);
    }

    public override string ToString()
    {
        string rewards = string.Empty;
        foreach (PresentCampaignReward r in RewardItems)
        {
            rewards += r.ToString() + "\n";
        }

        return "Key: " + Key + "  Id: " + Id +"   Type: " + Type 
            + "  RetweetId: " + RetweetId
            + "  HeaderAccessPath: " + HeaderAccessPath
            + "  RetweetAccessPath: " + RetweetAccessPath
            + "   Rewards: " + rewards;
    }

    /// <summary>
    /// Pops up only when the flag is set and the id last saved by SaveForcePopCampaignId differs
    /// from this campaign's. Each forced campaign therefore shows once, until another campaign's id
    /// is saved over it.
    /// </summary>
    public bool CheckForcePop()
    {
        if (ForcePopupFlg)
        {
            string popId = TeldevoPrefs.GetString(TeldevoPrefs.GKEY.PRESENT_CAMPAIGN_FORCE_POP);
            if (popId.Equals(Id) == false)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Stores a single id, replacing any earlier one, and flushes prefs at once; an empty Id is
    /// refused with a warning.
    /// </summary>
    public void SaveForcePopCampaignId()
    {
        if (string.IsNullOrEmpty(Id))
        {
            Debug.LogWarning("SaveForcePopCampaignId null or empty");
            return;
        }

        TeldevoPrefs.SetData(TeldevoPrefs.GKEY.PRESENT_CAMPAIGN_FORCE_POP, Id);
        TeldevoPrefs.Save();
    }
}
