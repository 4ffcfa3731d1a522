/*
 * Loads trophy master entries from a JSON object keyed by trophy id and answers per-id lookups for
 * text, icon and multiplay type. For an unknown id, each lookup returns a neutral value instead:
 * an empty string, icon 0, or TrophyType.NONE.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventCompletionTrophyMasterData
{
    public EventCompletionTrophyMasterData() 
    { 
        this.TrophyData = new Dictionary<int, EventCompletionTrophyMasterItem>();
    }

    public EventCompletionTrophyMasterData(JSONObject trophyJson) 
    { 
        this.TrophyData = new Dictionary<int, EventCompletionTrophyMasterItem>();
        if (trophyJson != null && trophyJson.keys != null) 
        {
            // A key that fails int.Parse, or that throws while its item is built, is logged and
            // skipped; the other keys still load.
            foreach (string str in trophyJson.keys) 
            {
                try
                {
                    JSONObject temp = trophyJson.GetJSONObject(str);
                    EventCompletionTrophyMasterItem item = new EventCompletionTrophyMasterItem(int.Parse(str), temp);
                    // The first entry per id wins; for instance, keys "1" and "01" both parse to
                    // 1, and only the one read first is kept.
                    if (item.Id > 0 && !this.TrophyData.ContainsKey(item.Id))
                    {
                        this.TrophyData.Add(item.Id, item);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError(e.Message);
                }
            }
        }
    }

    public Dictionary<int, EventCompletionTrophyMasterItem> TrophyData { get; private set; }

    public string GetTrophyDescription(int trophyId) 
    {
        if (this.TrophyData.ContainsKey(trophyId)) 
        {
            EventCompletionTrophyMasterItem item = this.TrophyData[trophyId];
            return item.Description;
        }
        return string.Empty;
    }

    /// <summary>
    /// Falls back to the main title when the subtitle is empty, so a known id never yields an empty
    /// string here unless its title is empty too.
    /// </summary>
    public string GetTrophySubDescription(int trophyId) 
    {
        if (this.TrophyData.ContainsKey(trophyId)) 
        {
            EventCompletionTrophyMasterItem item = this.TrophyData[trophyId];
            if (!string.IsNullOrEmpty(item.SubDescription)) 
            {
                return item.SubDescription;
            }
            else 
            {
                return item.Description;
            }
        }
        return string.Empty;
    }

    public int GetTrophyIconId(int trophyId) 
    {
        if (this.TrophyData.ContainsKey(trophyId)) 
        {
            EventCompletionTrophyMasterItem item = this.TrophyData[trophyId];
            return item.IconId;
        }
        return 0;
    }

    /// <summary>
    /// NONE comes back for ids missing from the table; a loaded entry without multiplayType reads 0
    /// and so reports SINGLE_OR_HOST.
    /// </summary>
    public EventCompletionTrophyMasterItem.TrophyType GetTrophyType(int trophyId) 
    {
        if (this.TrophyData.ContainsKey(trophyId)) 
        {
            EventCompletionTrophyMasterItem item = this.TrophyData[trophyId];
            return item.Type;
        }
        return EventCompletionTrophyMasterItem.TrophyType.NONE;
    }

    public override string ToString() 
    {
        string str = string.Empty;

        foreach (KeyValuePair<int, EventCompletionTrophyMasterItem> pair in this.TrophyData) 
        {
            str += pair.Value.ToString() + "\n";
        }
        return "Trophy Data -> " + str;
    }

}


public class EventCompletionTrophyMasterItem
{
    public EventCompletionTrophyMasterItem() { }

    /// <summary>
    /// With null JSON the item keeps Id 0, and the table's Id filter drops it.
    /// </summary>
    public EventCompletionTrophyMasterItem(int id, JSONObject trophyJson) 
    {
        if (trophyJson !=  null) 
        {
            this.Id = id;
            this.Description = trophyJson.GetString("title", string.Empty);
            this.SubDescription = trophyJson.GetString("subTitle", string.Empty);
            this.IconId = trophyJson.GetInt("iconId", 0);
            // The int is cast straight to TrophyType, so a value outside -1 to 3 is kept as an
            // unnamed enum value.
            this.Type = (TrophyType)trophyJson.GetInt("multiplayType", 0);
        }

    }

    public int Id { get; private set; }
    public TrophyType Type { get; private set; }
    public string Description { get; private set; }
    public string SubDescription { get; private set; }
    public int IconId { get; private set; }

    public override string ToString() 
    {
        return "EventCompletionTrophyMasterItem: " + this.Id 
            + "  Type: " + this.Type 
            + "   Description: "  + this.Description 
            + "  SubDescription:" + this.SubDescription 
            + "   IconId: "       + this.IconId;
    }

    public enum TrophyType 
    {
        NONE = -1, 
        SINGLE_OR_HOST = 0, 
        SINGLE = 1, 
        MULTI_HOST = 2, 
        MULTI_ANY = 3
    }
}
