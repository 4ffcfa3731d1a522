/*
 * Keeps a pool of item transforms for a scrolling list and hands item refreshes to a callback.
 * Refreshes run at once through UpdateItem, or are queued by DelayUpdate and run together by
 * ExecuteDelayedUpdates. ContentWrap only pairs a name with an item height.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ContentWrap
{
    public string m_name;
    public int m_itemHeight;
    public ContentWrap(string name, int item_height)
    {
        m_name = name;
        m_itemHeight = item_height;
    }
}
public class ContentGroup
{
    public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);
    public OnInitializeItem onInitializeItem;
    private List<Transform> m_pool = new List<Transform>();
    public bool m_firstTime = true;

    //•`‰æƒLƒƒƒbƒVƒ…
    Dictionary<Transform, KeyValuePair<int, int>> m_updateCache = new Dictionary<Transform, KeyValuePair<int, int>>();

    public int Index;
    public int TotalCount;
    public int ItemHeight;
    public ContentGroup()
    {
    }
    public List<Transform> Pool
    {
        get { return m_pool; }
    }
    public int PoolSize
    {
        get { return m_pool.Count; }
    }
    public void InsertPoolObject(Transform t)
    {
        m_pool.Add(t);
    }
    public void ClearPool()
    {
        foreach (Transform t in m_pool)
        {
            if (t != null)
            {
                UnityEngine.Object.Destroy(t.gameObject);
            }
        }
        m_pool.Clear();

        // Pending queued updates are discarded as well.
        ClearUpdateCache();
    }

    private void ClearUpdateCache()
    {
        m_updateCache.Clear();
    }


    public void ExecuteDelayedUpdates()
    {
		foreach (KeyValuePair<Transform, KeyValuePair<int, int>> value in m_updateCache)
		{
			// The scroll argument is passed as null; UpdateItem never reads it.
			UpdateItem(null, value.Key, value.Value.Key, value.Value.Value);
        }

        // Cleared after the loop, since changing a dictionary while enumerating it throws.
        ClearUpdateCache();
    }

    public void DelayUpdate(UIScrollView scroll, Transform item, int index, int realIndex)
    {
        // Keyed by transform, so DelayUpdate(t, 1, 5) then DelayUpdate(t, 2, 6) leaves only (2, 6)
        // to run.
        m_updateCache[item] = new KeyValuePair<int, int>(index, realIndex);
    }



    public void UpdateItem(UIScrollView scroll, Transform item, int index, int realIndex)
    {
        // With no callback assigned, an update does nothing.
        if (onInitializeItem != null)
        {
            onInitializeItem(item.gameObject, index, realIndex);
        }
    }
}
