/*
 * Pairs a seed id with an owned count and can build the "WidgetSeedIcon" UI widget for it; both
 * values are plain mutable fields.
 */
using System.Collections.Generic;
using UnityEngine;

public class userBerryData
{
    public enum SeedRanks
    {
        Silver		= 1,
        Gold		= 2,
        Rainbow		= 3,
    }

    protected int		berry_id;
    protected int		berry_count;

    public userBerryData()
    {}

    public userBerryData(int id,int count)
    {
        berry_id = id;
        berry_count = count;
    }

    /// <summary>
    /// Reads both values through the source's properties; the source must be non-null.
    /// </summary>
    public userBerryData(userBerryData data)
    {
        berry_id = data.BerryID;
        berry_count = data.BerryCount;
    }

    public int BerryID
    {
        set{ berry_id = value;}
        get{ return berry_id;}
    }

    public int BerryCount
    {
        set{ berry_count = value;}
        get{ return berry_count;}
    }

    public GameObject CreatePrefab()
    {
        Dictionary<string,object> param = new Dictionary<string, object>();
        // The dictionary holds a reference to this instance, not a copy, and is the only parameter
        // the widget gets.
        param.Add( "userBerryData", this);
        GameObject go = UIManager.LoadCommonWidget( "WidgetSeedIcon", param, null).gameObject;
        
        return go;
    }

    public void DumpLog(int i)
    {
    }
}
