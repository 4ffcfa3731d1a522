/*
 * Builds the list of trophy series from a JSON object keyed by series id, and gathers each series'
 * completion reward into a shared EventCompletionRewardData that is sorted once after all keys are
 * read. A key that throws while parsing is logged and skipped without stopping the rest. Lookups
 * scan SeriesList linearly, either by series id or by whether a monster id appears in a series'
 * stageGroupList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventCompletionSeriesData
{
    public EventCompletionSeriesData() 
    {
        this.SeriesList = new List<EventCompletionSeriesItem>();
        RewardData = new EventCompletionRewardData();
    }

    public EventCompletionSeriesData(JSONObject seriesJson) 
    {
        this.SeriesList = new List<EventCompletionSeriesItem>();
        RewardData = new EventCompletionRewardData();
        // With null JSON or no keys, both collections stay empty and SortList is not called.
        if (seriesJson != null && seriesJson.keys != null) 
        {
            foreach (string id in seriesJson.keys) 
            {
                try
                {
                    JSONObject json = seriesJson.GetJSONObject(id);
                    // int.Parse throws on a non-numeric key; the catch below logs the error and
                    // moves on to the next key.
                    EventCompletionSeriesItem item = new EventCompletionSeriesItem(int.Parse(id), json);
                    if (item.Id > 0) 
                    {
                        this.SeriesList.Add(item);
                    }
                    // The reward is added whenever the series JSON has a completionReward object,
                    // whether or not the series itself passed the Id filter above.
                    if (json != null && json.GetJSONObject("completionReward") != null)
                    {
                        RewardData.AddRewardItem(item.CompletionReward);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError(e.Message);
                }
            }
            RewardData.SortList();
        }
    }

    public List<EventCompletionSeriesItem> SeriesList { get; private set; }

    /// <summary>
    /// Returns the first series in list order whose monster list contains the id, or null if none
    /// does.
    /// </summary>
    public EventCompletionSeriesItem FindSeriesWithMonster(int monster) 
    {
        foreach (EventCompletionSeriesItem item in SeriesList) 
        {
            if (item.HasMonster(monster)) 
            {
                return item;
            }
        }
        return null;
    }

    public EventCompletionSeriesItem GetSeriesItem(int id) 
    {
        foreach (EventCompletionSeriesItem item in SeriesList) 
        {
            if (item.Id == id) 
            {
                return item;
            }
        }
        return null;
    }

    public EventCompletionRewardData RewardData { get; private set; }

    public override string ToString() 
    {
        string str = string.Empty;
        foreach (EventCompletionSeriesItem item in SeriesList) 
        {
            str += item.ToString() + "\n";
        }
        return "Series Data -> " + str;
    }
}

public class EventCompletionSeriesItem
{
    public EventCompletionSeriesItem() { }

    /// <summary>
    /// Builds a series by hand with Id 0 and no CompletionReward.
    /// </summary>
    public EventCompletionSeriesItem(string desc, int current, int max, int[] monsterList) 
    {
        Id = 0;
        Description = desc;
        CurrentTrophies = current;
        MaxTrophies = max;
        MonsterList = monsterList;
    }

    /// <summary>
    /// With null JSON every field keeps its default and only a warning is logged, so the item has
    /// Id 0 and is not added to SeriesList.
    /// </summary>
    public EventCompletionSeriesItem(int id, JSONObject seriesJson) 
    {
        if (seriesJson != null) 
        {
            Id = id;
            Description = seriesJson.GetString("seriesName", string.Empty);
            CurrentTrophies = seriesJson.GetInt("trophyCount", 0);
            MaxTrophies = seriesJson.GetInt("maxTrophyCount", 0);
            MonsterList = seriesJson.GetIntArray("stageGroupList");
            // The reward object is created even when completionReward is absent, in which case it
            // receives a null JSON object.
            CompletionReward = new EventCompletionRewardItem(Id, seriesJson.GetJSONObject("completionReward"), Description);
        }
        else
        {
            Debug.LogWarning("No series json data");
        }
    }
    
    public int Id                                   { get; private set; }
    public string Description                       { get; private set; }
    public int CurrentTrophies                      { get; private set; }
    public int MaxTrophies                          { get; private set; }
    public int[] MonsterList                        { get; private set; }
    public EventCompletionRewardItem CompletionReward { get; private set; }
    /// <summary>
    /// Returns false when the list is null; otherwise it scans the ids one by one.
    /// </summary>
    public bool HasMonster(int mId) 
    {
        if (MonsterList == null) 
        {
            return false;
        }
        for (int i = 0; i < this.MonsterList.Length; i++) 
        {
            if (MonsterList[i] == mId) 
            {
                return true;
            }
        }
        return false;
    }

    public override string ToString() 
    {
        string str = string.Empty;
        foreach (int id in this.MonsterList) 
        {
            str += id.ToString() + ",";
        }

        string reward = string.Empty;
        if (CompletionReward != null) 
        {
            reward = CompletionReward.ToString();
        }
        return "EventCompletionSeriesItem: " + this.Id 
            + "   Description: "       + this.Description 
            + "  current trophies: "   + this.CurrentTrophies 
            + "   max trophies: "      + this.MaxTrophies 
            + "   MonsterData:  "      + str
            + "   Reward Data: "       + reward; 
    }
}
