/*
 * Keeps a list of stages for each category id, each parsed from JSON into a stage id, a difficulty
 * and a lock state, and answers lookups over one category's list. AddStages fills or replaces a
 * category's list. The query methods return null or false for a category that was never added, and
 * MulStage values are read-only after parsing.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// タワーだけの機能を含んだデータ
/// </summary>
public class WorldTowerMultipleStages
{
    /// <summary>
    /// ロック状態
    /// </summary>
    public enum LockStat
    {
        UNLOCKED = 0,
        LOCKED = 1,
        UNLOCK_NOW = 2,
    }

    /// <summary>
    /// The Conditional attribute drops every call to this method at compile time unless the
    /// DEBUG_TOWER_MULTIPLE_STAGES symbol is defined.
    /// </summary>
    [System.Diagnostics.Conditional ("DEBUG_TOWER_MULTIPLE_STAGES")]
    void _DebugLog(object message)
    {
        Debug.Log("<color=yellow>WorldTowerMultipleStages["+message+"]</color>");
    }

    public class MulStage
    {
        public MulStage(JSONObject json)
        {
            WorldStageId = json.GetInt("stageId", 0);
            int iDiff = json.GetInt("difficulty", 0);
            // An undefined difficulty or lock state only logs an error and leaves the property at
            // its enum's zero value. For LockState that is UNLOCKED, the same as a missing
            // "lockStat" key.
            if(System.Enum.IsDefined(typeof(WorldEventDifficultyInfo.DIFFICULTY), iDiff))
            {
                Difficulty = (WorldEventDifficultyInfo.DIFFICULTY)iDiff;
            }
            else
            {
                Debug.LogError("NOT DEFINED difficulty");
            }

            int iLockState = json.GetInt("lockStat", 0);
            if(System.Enum.IsDefined(typeof(LockStat), iLockState))
            {
                LockState = (LockStat)iLockState;
            }
            else
            {
                Debug.LogError("NOT DEFINED lockStat");
            }
        }

        public int WorldStageId
        {
            get;
            private set;
        }

        public WorldEventDifficultyInfo.DIFFICULTY Difficulty
        {
            get;
            private set;
        }

        public LockStat LockState
        {
            get;
            private set;
        }

    }

    Dictionary<int, List<MulStage>> m_stagesList = new Dictionary<int, List<MulStage>>();

    public WorldTowerMultipleStages()
    {
    }

    public void AddStages(int categoryId, JSONObject jsonStages)
    {
        // A null or JSON-null input returns before the dictionary is touched, so the category
        // keeps its earlier list. An empty JSON array, by contrast, replaces that list with an
        // empty one.
        if(jsonStages==null || jsonStages.IsNull || jsonStages.list==null)
        {
            return;
        }

        List<MulStage> stages = new List<MulStage>();

        foreach(JSONObject json in jsonStages.list)
        {
            if(json==null)
                continue;

            MulStage mulStage = new MulStage(json);

            // Add
            stages.Add(mulStage);
        }

        // A later call for the same category replaces the whole list rather than appending to it.
        if(m_stagesList.ContainsKey(categoryId))
        {
            m_stagesList[categoryId] = stages;
        }
        else
        {
            m_stagesList.Add(categoryId, stages);
        }

    }


    public MulStage GetMinDifficultyStage(int categoryId)
    {
        if(!m_stagesList.ContainsKey(categoryId))
        {
            return null;
        }

        // Only a strictly lower difficulty moves the index, so ties go to the earliest stage:
        // difficulties 2, 1, 1 pick index 1. An empty list leaves minIdx at -1, which logs an
        // error and returns null.
        int min = 0x00FFFFFF;
        int minIdx = -1;
        int idx = 0;
        foreach(MulStage stage in m_stagesList[categoryId])
        {
            if((int)(stage.Difficulty) < min)
            {
                min = (int)(stage.Difficulty);
                minIdx = idx;
            }
            ++idx;
        }

        if(minIdx < 0)
        {
            Debug.LogError("GetMinDifficultyStage minIdx < 0");
            return null;
        }

        return m_stagesList[categoryId][minIdx];
    }

    public MulStage GetStage(int categoryId, WorldEventDifficultyInfo.DIFFICULTY difficulty)
    {
        if(!m_stagesList.ContainsKey(categoryId))
        {
            return null;
        }

        foreach(MulStage stage in m_stagesList[categoryId])
        {
            // Returns the first stage in list order with that difficulty, or null if none matches.
            if(stage.Difficulty == difficulty)
            {
                return stage;
            }
        }

        return null;
    }

    public bool IsUnlockNow(int categoryId)
    {
        if(!m_stagesList.ContainsKey(categoryId))
        {
            return false;
        }

        foreach(MulStage stage in m_stagesList[categoryId])
        {
            if(stage.LockState == LockStat.UNLOCK_NOW)
            {
                return true;
            }
        }

        return false;

    }

    /// <summary>
    /// An existing but empty list gives true, since no stage is unlocked, while an unknown category
    /// gives false.
    /// </summary>
    public bool IsAllLocked(int categoryId)
    {
        if(!m_stagesList.ContainsKey(categoryId))
        {
            return false;
        }

        foreach(MulStage stage in m_stagesList[categoryId])
        {
            if(stage.LockState != LockStat.LOCKED)
            {
                return false;
            }
        }

        return true;
    }
}
