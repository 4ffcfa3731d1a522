/*
 * Tracks the use of one map action: how many times it has been used, when last, and an extra
 * value, plus a dirty flag for saving. Use and Save mark it dirty and register it with
 * WorldMapDataManager; ToDictionary serializes it and clears the flag. The two Check methods let
 * callers test a use limit and a cooldown against this record.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldMapUsedAction {
    private int m_id;
    private int m_actionID;
    private int m_currentCount;
    private int m_lastTimeStamp;
    private int m_extraValue;
    private bool m_dirty;

    public WorldMapUsedAction(int id, int actionID)
    {
        m_id = id;
        m_actionID = actionID;
    }

    /// <summary>
    /// Keys missing from vars, or a null vars, leave those fields at zero.
    /// </summary>
    public WorldMapUsedAction(int id, Dictionary<string, int> vars)
    {
        m_id = id;
        if (vars != null)
        {
            if (vars.ContainsKey("ActionID"))
            {
                m_actionID = vars["ActionID"];
            }

            if (vars.ContainsKey("CurrentCount"))
            {
                m_currentCount = vars["CurrentCount"];
            }
            if (vars.ContainsKey("LastTimeStamp"))
            {
                m_lastTimeStamp = vars["LastTimeStamp"];
            }
            if (vars.ContainsKey("ExtraValue"))
            {
                m_extraValue= vars["ExtraValue"];
            }
        }
    }

    public WorldMapUsedAction(int id, int actionID, int currentCount, int lastStamp, int extra)
    {
        m_id = id;
        m_actionID = actionID;
        m_currentCount = currentCount;
        m_lastTimeStamp = lastStamp;
        m_extraValue = extra;
    }
	
    /// <summary>
    /// Stamps the use with GetTimeNow, the same clock CheckTimeStampCheck compares against.
    /// </summary>
    public void Use()
    {
        m_currentCount++;
        m_lastTimeStamp = WorldMapStaticInterface.GetTimeNow();
        m_dirty = true;
        WorldMapDataManager.Instance.AddOrUpdateUsedAction(this);
    }

    public void Save()
    {
        m_dirty = true;
        WorldMapDataManager.Instance.AddOrUpdateUsedAction(this);
    }

    public int GetUseCount()
    {
        return m_currentCount;
    }

    public int GetLastUsedTime()
    {
        return m_lastTimeStamp;
    }

    public int GetID()
    {
        return m_id;
    }

    public int GetActionID()
    {
        return m_actionID;
    }

    public int GetExtraValue()
    {
        return m_extraValue;
    }

    public void SetExtraValue(int e)
    {
        m_extraValue = e;
    }

    public bool IsDirty()
    {
        return m_dirty;
    }

    public void SetDirty()
    {
        m_dirty = true;
    }

    public void SetClean()
    {
        m_dirty = false;
    }
    
    /// <summary>
    /// A negative max means no limit; otherwise true while uses are below max, e.g. max 3 allows
    /// counts 0 to 2.
    /// </summary>
    public bool CheckCountCondition(int max)
    {
        if (max < 0)
        {
            return true;
        }
        if (m_currentCount < max)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// A zero or negative wait is always ready; otherwise ready once now reaches last use plus
    /// wait, e.g. last 1000 and wait 60 gives true from 1060.
    /// </summary>
    public bool CheckTimeStampCheck(int secondsToWait)
    {
        if (secondsToWait <= 0)
        {
            return true;
        }
        int check = secondsToWait + m_lastTimeStamp;
        if(WorldMapStaticInterface.GetTimeNow() >= check)
        {
            return true;
        }
        return false;
    }

    public Dictionary<string, int> ToDictionary()
    {
        Dictionary<string, int> vars = new Dictionary<string, int>();
        vars.Add("ActionID", m_actionID);
        vars.Add("CurrentCount", m_currentCount);
        vars.Add("LastTimeStamp", m_lastTimeStamp);
        vars.Add("ExtraValue", m_extraValue);
        // Serializing counts as saved, so the record is marked clean.
        m_dirty = false;
        return vars;
    }
}
