/*
 * Turns server JSON into a per-monster trophy tree: EventCompletionMonsterData maps monster ids to
 * EventCompletionMonsterItem, each item maps numeric stage keys to an
 * EventCompletionMonsterTrophyStage, and each stage lists EventCompletionMonsterTrophyItem
 * entries. Parsing runs top-down through the constructors, and each level drops entries whose id
 * is not positive. Queries run bottom-up: stage-level status checks and counts are combined or
 * summed by the monster item. While parsing and filtering, monster descriptions and trophy types
 * are read from global master data (masterDataManager, MasterDataAssets).
 */
using System;
using System.Collections.Generic;

public class EventCompletionMonsterData
{
    public EventCompletionMonsterData() 
    { 
        this.MonsterData = new Dictionary<int, EventCompletionMonsterItem>();
    }

    /// <summary>
    /// Keyed by monster Id; the build and add methods below only ever store ids above zero.
    /// </summary>
    public Dictionary<int, EventCompletionMonsterItem> MonsterData { get; private set; }

    /// <summary>
    /// Replaces the whole map from a JSON array. If the input is null or is not an array keyed on
    /// monsterId, the existing entries are kept rather than cleared.
    /// </summary>
    public void BuildMonsterListData(JSONObject monsterListJson)
    {
        
        if (monsterListJson != null && monsterListJson.IsProperArray("monsterId")) {
            
            this.MonsterData.Clear();
            // Fetched once and passed to each item, which uses it only when no matching stage name
            // is found; {0} receives the evolution's rarity and {1} the monster name.
            string format = UIManager.LocalizeKey("DIVINE_PALACE_STAGE_DESC", "★{0} {1}の試練");

            for (int i = 0; i < monsterListJson.Count; i++)
            {
                EventCompletionMonsterItem monsterItem = new EventCompletionMonsterItem(monsterListJson[i], format);
                // On duplicate ids the first entry wins; for example, two rows with monsterId 7
                // keep the earlier one.
                if (monsterItem.Id > 0 && !this.MonsterData.ContainsKey(monsterItem.Id)) {
                    this.MonsterData.Add(monsterItem.Id, monsterItem);
                }
            }
        }
    }

    /// <summary>
    /// Merges into the current map without clearing it, so entries missing from this JSON survive.
    /// Unlike BuildMonsterListData, a repeated id overwrites here, so the last row wins.
    /// </summary>
    public void BuildMonsterData(JSONObject monsterJson) 
    {
        if (monsterJson != null && monsterJson.IsProperArray("monsterId")) 
        {
            string format = UIManager.LocalizeKey("DIVINE_PALACE_STAGE_DESC", "★{0} {1}の試練");
            
            for (int i = 0; i < monsterJson.Count; i++)
            {
                EventCompletionMonsterItem monsterItem = new EventCompletionMonsterItem(monsterJson[i], format);
                AddMonster(monsterItem);
            }
        }
    }

    /// <summary>
    /// Inserts or replaces by Id. Items with Id 0 or below, including those built from null JSON,
    /// are silently ignored.
    /// </summary>
    public void AddMonster(EventCompletionMonsterItem mItem) 
    {
        if ( mItem.Id > 0) 
        {
            this.MonsterData[mItem.Id] = mItem;
        }
    }

    /// <summary>
    /// Returns null for unknown ids, so callers have to check the result before use.
    /// </summary>
    public EventCompletionMonsterItem GetMonsterItemData(int id) 
    {
        if (this.MonsterData.ContainsKey(id)) {
            return MonsterData[id];
        }
        return null;
    }

    public override string ToString() {
        string str = string.Empty;
        foreach (KeyValuePair<int, EventCompletionMonsterItem> pair in this.MonsterData) 
        {
            str += pair.Value.ToString() + "\n";
        }
        return "EventCompletionMonsterData ->  MonsterData: " + str;
    }
}


/// <summary>
/// One monster's trophy progress, with its stages keyed by the numeric keys of stageList.
/// </summary>
public class EventCompletionMonsterItem
{
    public EventCompletionMonsterItem() 
    {
        this.StageTrophyData = new Dictionary<int, EventCompletionMonsterTrophyStage>();
    }

    /// <summary>
    /// Reads the counters, resolves a display description, then builds one stage per stageList key
    /// and adds up MaxTrophies from the accepted stages' trophy counts.
    /// </summary>
    public EventCompletionMonsterItem(JSONObject monsterJson, string descriptionFormat) 
    {
        this.StageTrophyData = new Dictionary<int, EventCompletionMonsterTrophyStage>();
        if (monsterJson != null) 
        {
            Id = monsterJson.GetInt("monsterId", 0);
            CurrentTrophies = monsterJson.GetInt("trophyCount", 0);
            // Reset here and accumulated below, so it counts only stages that pass the filter; for
            // example, accepted stages holding trophies with counts 1 and 2, and 3, give 6.
            MaxTrophies = 0;
            // Defaults to true when the field is absent, since a missing value reads as 1; only an
            // explicit 0 makes it false.
            CanReserve = monsterJson.GetInt("canReserve", 1) != 0;
            monsterMasterData monsterData = masterDataManager.Instance.getMonsterMasterData(Id);
            // Whether any description is set depends on the category's evolution at step 1; when
            // that lookup is null, Description stays null.
            monsterMasterData stone = masterDataManager.Instance.getEvolutionMonsterMasterData(monsterData.MonsterCategoryId, 1);
            if (stone != null)
            {
                // If a stage is found for this boss with the given type and difficulty, its name
                // is used; otherwise the localized format is filled in.
                WorldStageTable.WorldStageData stageData = MasterDataAssets.GetStageIdFromBossIdAndTypeAndDifficulty(monsterData.MonsterId, 2, 2);
                if (stageData != null)
                {
                    Description = stageData.Name;
                }
                else
                {
                    Description = string.Format(descriptionFormat, stone.Rare, monsterData.MonsterName);
                }
            }

            JSONObject stages = monsterJson.GetJSONObject("stageList");
            if (stages != null && stages.keys != null) 
            {
                foreach ( string th in stages.keys) 
                {
                    // stageList keys are numeric strings. They become the dictionary key that
                    // GetDifficultyData and CheckForNewTrophies look up by casting a difficulty
                    // enum to int.
                    int key = int.Parse(th);
                    JSONObject jTrophies = stages.GetJSONObject(th);
                    if (jTrophies != null) {
                        EventCompletionMonsterTrophyStage stage = new EventCompletionMonsterTrophyStage(jTrophies);
                        // A stage is skipped if its key was already used or its stageId is not
                        // positive, and a skipped stage adds nothing to MaxTrophies.
                        if (!this.StageTrophyData.ContainsKey(key) && stage.StageId > 0)
                        {
                            this.StageTrophyData.Add(key, stage);

                            foreach(EventCompletionMonsterTrophyItem stageItem in stage.TrophyData)
                            {
                                MaxTrophies += stageItem.TrophyCount;
                            }
                        }
                    }
                }
            }
        }
    }

    public int Id { get; private set; }
    public string Description { get; private set; }
    public int CurrentTrophies { get; private set; }
    public int MaxTrophies { get; private set; }
    public bool CanReserve { get; private set; }
    public Dictionary<int, EventCompletionMonsterTrophyStage> StageTrophyData { get; private set; }

    /// <summary>
    /// Sums the completed trophy counts of every stage; items still marked NEW are not included.
    /// </summary>
    public int GetOldTrophyCount() 
    {
        int total = 0;

        foreach (KeyValuePair<int, EventCompletionMonsterTrophyStage> pair in this.StageTrophyData) {
            total += pair.Value.GetOldTrophyCount();
        }
        return total;
    }

    /// <summary>
    /// Returns true as soon as any stage holds a NEW trophy, and false for a monster with no
    /// stages.
    /// </summary>
    public bool CheckForNewTrophies()
    {
        foreach (KeyValuePair<int, EventCompletionMonsterTrophyStage> pair in this.StageTrophyData)
        {
            if (pair.Value.HasNewTrophy())
            { 
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The same check limited to one difficulty; a difficulty with no stage gives false.
    /// </summary>
    public bool CheckForNewTrophies(WorldEventDifficultyInfo.DIFFICULTY diff)
    {
        if (this.StageTrophyData.ContainsKey((int)diff))
        {
            return this.StageTrophyData[(int)diff].HasNewTrophy();
        }
        return false;
    }

    /// <summary>
    /// Returns null when this monster has no stage stored under the difficulty's int value.
    /// </summary>
    public EventCompletionMonsterTrophyStage GetDifficultyData(WorldEventDifficultyInfo.DIFFICULTY diff) 
    {
        if (this.StageTrophyData.ContainsKey((int)diff)) 
        {
            return this.StageTrophyData[(int)diff];
        }
        return null;
    }

    public override string ToString() 
    {
        string str = string.Empty;
        foreach (KeyValuePair<int, EventCompletionMonsterTrophyStage> pair in this.StageTrophyData) 
        {
            str += "Trophy difficulty: " + pair.Key + "\n" + pair.Value.ToString() +  "\n";
        }
        return "EventCompletionMonsterItem ->  Monsterid: " + this.Id 
            + "  current trophies: " + this.CurrentTrophies 
            + "   max trophies: " + this.MaxTrophies 
            + "   StageData: " + str;
    }
}


/// <summary>
/// The trophies of one stage, kept in the order the JSON array gives them.
/// </summary>
public class EventCompletionMonsterTrophyStage
{
    public EventCompletionMonsterTrophyStage() 
    {
        this.TrophyData = new List<EventCompletionMonsterTrophyItem>();
    }

    /// <summary>
    /// Reads entries only from a difficultyTrophies array keyed on trophyId, and drops trophies
    /// with Id 0 or below.
    /// </summary>
    public EventCompletionMonsterTrophyStage(JSONObject stageJson) 
    {
        this.TrophyData = new List<EventCompletionMonsterTrophyItem>();
        if (stageJson != null) 
        {
            StageId = stageJson.GetInt("stageId", 0);
            JSONObject trophyJson = stageJson.GetJSONObject("difficultyTrophies");
            
            
            if (trophyJson != null && trophyJson.IsProperArray("trophyId")) {
                for (int i = 0; i < trophyJson.Count; i++)
                {
                    JSONObject currentItemJson = trophyJson[i];
                    EventCompletionMonsterTrophyItem item = new EventCompletionMonsterTrophyItem(currentItemJson);
                    if (item.Id > 0) 
                    {
                        this.TrophyData.Add(item);
                    }
                }
            }
        }
    }
    
    public int StageId                                    { get; private set; }
    public List<EventCompletionMonsterTrophyItem> TrophyData  { get; private set; }


    /// <summary>
    /// Collects NOT_COMPLETE trophies whose master type matches any requested type, then sorts them
    /// by Id ascending; with no types passed, the result is empty. For example, requesting SINGLE
    /// and MULTI_ANY keeps an incomplete trophy typed SINGLE and skips one typed MULTI_HOST.
    /// </summary>
    public List<EventCompletionMonsterTrophyItem> GetIncompleteTrophiesOfTypes(params EventCompletionTrophyMasterItem.TrophyType[] types) 
    {
        List<EventCompletionMonsterTrophyItem> items = new List<EventCompletionMonsterTrophyItem>();
        foreach(EventCompletionMonsterTrophyItem item in TrophyData)
        {
            if ((item.Status == EventCompletionMonsterTrophyItem.TrophyStatus.NOT_COMPLETE))
            {
                // The type comes from the global trophy master data, not from this item.
                EventCompletionTrophyMasterItem.TrophyType type =  masterDataManager.Instance.userCompletionData.GetTrophyMasterData().GetTrophyType(item.Id);
                foreach (EventCompletionTrophyMasterItem.TrophyType searchType in types) 
                {
                    // The break stops after the first matching type, and the Contains check skips
                    // an item object that is already in the result.
                    if (type == searchType && !items.Contains(item))
                    {
                        items.Add(item);
                        break;
                    }
                }
             }
        }
        items.Sort(CompareTrophies);
        return items;
    }

    /// <summary>
    /// Orders by trophy Id ascending; items with equal ids have no guaranteed order, because
    /// List.Sort is not stable.
    /// </summary>
    private static int CompareTrophies(EventCompletionMonsterTrophyItem item, EventCompletionMonsterTrophyItem  other) 
    {
            int result = item.Id.CompareTo(other.Id);
            return result;
    }

    public bool HasNewTrophy() 
    {
        foreach (EventCompletionMonsterTrophyItem item in this.TrophyData) 
        {
            if (item.Status == EventCompletionMonsterTrophyItem.TrophyStatus.NEW) 
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Adds TrophyCount only for COMPLETE items; NEW and NOT_COMPLETE items add nothing.
    /// </summary>
    public int GetOldTrophyCount() 
    {
        int total = 0;
        foreach (EventCompletionMonsterTrophyItem item in this.TrophyData)
        {
            if (item.Status == EventCompletionMonsterTrophyItem.TrophyStatus.COMPLETE)
            {
                total += item.TrophyCount; 
            }
        }
        return total;
    }

    public override string ToString() 
    {
        string str = string.Empty;
        foreach (EventCompletionMonsterTrophyItem item in this.TrophyData) 
        {
            str += item.ToString() + "\n";
        }
        return "EventCompletionMonsterTrophyStage: " + StageId + "   TrophyData: " + str;
    }
}


/// <summary>
/// One trophy entry read from JSON; every field stays at 0 when it is built from null.
/// </summary>
public class EventCompletionMonsterTrophyItem
{
    public EventCompletionMonsterTrophyItem() { }

    public EventCompletionMonsterTrophyItem(JSONObject trophyJson) 
    {
        if (trophyJson != null) 
        {
            Id          = trophyJson.GetInt("trophyId", 0);
            // The int is cast without a range check, so a value outside 0 to 2 matches none of the
            // named statuses and fails every status test in this file.
            Status      = (TrophyStatus)trophyJson.GetInt("status", 0);
            TrophyCount = trophyJson.GetInt("trophyCount", 0);
            StatusValue = trophyJson.GetInt("statusValue", 0);
            DetailInfo  = (TrophyDetail)trophyJson.GetInt("detailInfo", 0);
        }
    }

    public int Id                   { get; private set; }
    public int TrophyCount          { get; private set; }
    public TrophyStatus Status      { get; private set; }
    public int StatusValue          { get; private set; }
    public TrophyDetail DetailInfo  { get; private set; }

    /// <summary>
    /// Moves a NEW trophy to COMPLETE, so it starts counting in GetOldTrophyCount and no longer
    /// trips HasNewTrophy; any other status is left unchanged.
    /// </summary>
    public void SetAsComplete() 
    {
        if (Status == TrophyStatus.NEW) {
            Status = TrophyStatus.COMPLETE;
        }
    }

    public override string ToString() 
    {
        return "EventCompletionMonsterTrophyItem: " + Id 
            + "   Count: "          + this.TrophyCount 
            + "   Status?: "        + this.Status 
            + "  status value: "    + this.StatusValue 
            + "  DetailInfo: "      + this.DetailInfo;
    }

    public enum TrophyDetail 
    {
        NONE = 0, 
        CLEAR_IF_ABOVE_CLEAR = 1
    }
    public enum TrophyStatus 
    {
        NOT_COMPLETE = 0,
        COMPLETE = 1,
        NEW = 2
    }
}
