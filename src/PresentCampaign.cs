/*
 * Parses campaign entries from a JSON object into a list, then serves them as a queue: GetNextItem
 * peeks at the head, RemoveTopItem pops it, and RemoveCampaign drops a given item. The list exists
 * only after ParseJson, which the JSON constructor runs; the parameterless constructor leaves it
 * null, and most accessors then behave as if it were empty. ReceiveItemReward writes a server
 * result back onto the items whose campaign id matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;

public class PresentCampaign
{
    /// <summary>
    /// Kept in the order the JSON object enumerates its keys; that order decides which campaign
    /// GetNextItem returns first.
    /// </summary>
    private List<PresentCampaignItem> m_presentItems;

	public PresentCampaign()
    {

	}

	public PresentCampaign(JSONObject json)
	{
        this.ParseJson(json);
	}

	private void ParseJson(JSONObject json)
	{
        // Always replaced with a fresh list, so null or keyless JSON gives an empty list rather
        // than null.
        m_presentItems = new List<PresentCampaignItem>();
        if (json != null && json.keys != null)
        {
            foreach (string key in json.keys)
            {
                JSONObject jsonitem = json.GetJSONObject(key);
                if (jsonitem != null)
                {
                    PresentCampaignItem item = new PresentCampaignItem();

                    item.Key = key;
                    item.Id = jsonitem.GetString("prizeCampaignId", string.Empty);
                    item.Type = jsonitem.GetInt("prizeCampaignType", 0);
                    // Missing times default to 1, one second after the Unix epoch, not to 0.
                    item.StartTime = jsonitem.GetInt("openTime", 1);
                    item.EndTime = jsonitem.GetInt("closeTime", 1);
                    item.PostTime = jsonitem.GetInt("postTime", 1);
                    item.RetweetId = jsonitem.GetString("retweetId", string.Empty);
                    item.RequiredMissionId = jsonitem.GetInt("requiredMissionId", 0);
                    item.RequiredMissionType = jsonitem.GetInt("requiredMissionType", 0);
                    item.HelpURL = jsonitem.GetString("helpUrl", string.Empty);
                    item.BgType = jsonitem.GetInt("backgroundType", 0);
                    item.InformationId = jsonitem.GetInt("informationId", 0);
                    // Any positive value turns the flag on; 0, negative values or a missing field
                    // leave it off.
                    item.ForcePopupFlg = jsonitem.GetInt("forcePopupFlg", 0) > 0;
                    item.rewardItemViewFlg = jsonitem.GetInt("rewardItemViewFlg", 0) > 0;
                   
                    var assetbundleHeader = jsonitem.GetJSONObject("assetbundleHeader");
                    if (assetbundleHeader != null)
                    {
                        item.HeaderAssetbundlePath = assetbundleHeader.GetString("assetbundlePath", string.Empty);
                        item.HeaderAccessPath = assetbundleHeader.GetString("accessPath", string.Empty);
                    }

                    var assetbundleImage = jsonitem.GetJSONObject("assetbundleImage");
                    if (assetbundleImage != null)
                    {
                        item.RetweetAssetbundlePath = assetbundleImage.GetString("assetbundlePath", string.Empty);
                        item.RetweetAccessPath = assetbundleImage.GetString("accessPath", string.Empty);
                    }

                    var assetbundleRewardItems = jsonitem.GetJSONObject("rewardItemList");
                    // Rewards are read only when rewardItemList is an array keyed on
                    // assetCategoryId; otherwise the campaign has no reward items.
                    if (assetbundleRewardItems != null && assetbundleRewardItems.IsProperArray("assetCategoryId"))
                    {
                        for (int i = 0; i < assetbundleRewardItems.Count; i++ )
                        {
                            PresentCampaignReward rewardItem = new PresentCampaignReward();
                            rewardItem.AssetCategoryId = assetbundleRewardItems[i].GetInt("assetCategoryId", 0);
	                        rewardItem.AssetValue = assetbundleRewardItems[i].GetInt("assetValue", 0);
	                        rewardItem.AssetNum = assetbundleRewardItems[i].GetInt("assetNum", 0);
                            rewardItem.ExtraValue = assetbundleRewardItems[i].GetInt("exValue", 0);
                            rewardItem.Title = assetbundleRewardItems[i].GetString("title", string.Empty);
                            rewardItem.Message = assetbundleRewardItems[i].GetString("message", string.Empty);
                            item.AddRewardItem(rewardItem);
                        }
                    }

                    m_presentItems.Add(item);
                }
            }
        }
    }

    /// <summary>
    /// Updates every item whose Id equals prizeCampaignId, not just the first one; an id with no
    /// match changes nothing.
    /// </summary>
    public void ReceiveItemReward(JSONObject json)
    {
        int status = json.GetInt("status", 0);
        string id = json.GetString("prizeCampaignId", string.Empty);
        string msg = json.GetString("message", string.Empty);
        int infoId = json.GetInt("informationId", 0);
        string title = json.GetString("titleMessage", string.Empty);
        foreach (PresentCampaignItem item in m_presentItems)
        {
            if (item.Id == id)
            {
                item.Status = status;
                item.Message = msg;
                item.TitleMessage = title;
                item.InformationId = infoId;
            }
        }
    }

    /// <summary>
    /// Converts the number to its decimal string because campaign ids are stored as strings; for
    /// example, 12 matches an item whose Id is "12" but not one whose Id is "012".
    /// </summary>
    public PresentCampaignItem GetCampaign(int id)
    {
        return GetCampaign(id.ToString());
    }

    /// <summary>
    /// Returns the first matching item, or null when nothing matches or nothing has been parsed.
    /// </summary>
    public PresentCampaignItem GetCampaign(string id)
    {
        if (m_presentItems != null)
        {
            for (int i = 0; i < m_presentItems.Count; ++i)
            {
                if (m_presentItems[i].Id == id)
                {
                    return m_presentItems[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// クリティカルな情報なので気をつけて下さい
    /// </summary>
    /// <param name="item"></param>
    public void RemoveCampaign(PresentCampaignItem item)
    {
        // List.Remove drops only the first occurrence found through Equals. PresentCampaignItem
        // does not override Equals, so the exact instance has to be passed.
        if (m_presentItems != null && (m_presentItems.Count > 0))
        {
            m_presentItems.Remove(item);
        }
    }

    /// <summary>
    /// Peeks without removing; call RemoveTopItem to advance to the next campaign.
    /// </summary>
    public PresentCampaignItem GetNextItem()
    {
        if (m_presentItems != null && (m_presentItems.Count > 0))
        {
            return m_presentItems[0];
        }
        return null;
    }

    public void RemoveTopItem()
    {
        if (m_presentItems != null && (m_presentItems.Count > 0))
        {
            m_presentItems.RemoveAt(0);
        }
    }

    public int GetPresentCount()
    {
        if (m_presentItems != null)
        {
            return m_presentItems.Count;
        }
        return 0;
    }

    /// <summary>
    /// Builds a dump of every parsed item and writes it, followed by the raw JSON, as warnings;
    /// when the list is null it returns before anything is written.
    /// </summary>
    private void DumpLog(JSONObject json)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("-----Present Campaign Dump------\n");

        if (m_presentItems == null)
        {
            sb.Append("present items NULL");
            return;
        }

        foreach (PresentCampaignItem item in m_presentItems)
        {
            sb.Append(item.ToString() + "\n");
        }
        Debug.LogWarning(sb.ToString());
        Debug.LogWarning("json dump: " + json.ToString());
    }

}
