/*
 * Keeps the map objects of one path, each with its unlock progress, and the player's current
 * progress along it. Every added object goes into the full list and into exactly one side list:
 * VIEW_POINT objects into the visibility list, all other types into the updatable list. Progress
 * starts at -1 and moves up by one, at most to the path length. AdvanceProgressOnly moves only the
 * counter and raises the dirty and new-progress flags; AdvanceProgress also notifies the objects
 * at the old and new progress. DeletePath destroys the objects' GameObjects and nulls all three
 * lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapPath
{
	private List<MapObject> m_objectList;
	private List<MapObject> m_updateableList;
	private List<MapObject> m_visibilityList;
	private int m_branchFromPath = -1;
	private int m_branchFromProgress;
	private int m_pathNumber;
	/// <summary>
	/// -1 means nothing is reached yet; the first AdvanceProgressOnly brings it to 0.
	/// </summary>
	private int m_currentProgress = -1;
	private bool m_drawLeadingLine = true;
	private bool m_drawPath = true;
	private bool m_dirty;
	private bool m_newProgress;
	private int m_currentVisibility;

	public MapPath()
	{
		m_objectList = new List<MapObject>();
		m_updateableList = new List<MapObject>();
		m_visibilityList = new List<MapObject>();
		
		m_pathNumber = 0;
		m_branchFromPath = -1;
		m_branchFromProgress = 0;

		m_currentProgress = -1;

		m_dirty = false;
	}

	public int GetCurrentVisibility()
	{
		return m_currentVisibility;
	}

	public void SetCurrentVisibility(int v)
	{
		m_currentVisibility = v;
	}

	public List<MapObject> GetObjectList()
	{
		return m_objectList;
	}

	public List<MapObject> GetUpdatableList()
	{
		return m_updateableList;
	}

	public List<MapObject> GetVisibilityList()
	{
		return m_visibilityList;
	}
	
	/// <summary>
	/// Returns -1 once DeletePath has nulled the list.
	/// </summary>
	public int GetPathLength()
	{
		if(m_objectList == null)
		{
			return -1;
		}
		return m_objectList.Count;
	}

	public bool HasNewProgress()
	{
		return m_newProgress;
	}

	public void SetNewProgress(bool p)
	{
		m_newProgress = p;
	}

	public bool IsLeadingLineDrawn()
	{
		return m_drawLeadingLine;
	}

	public void SetLeadingLineDrawn(bool s)
	{
		m_drawLeadingLine = s;
	}
	
	public bool CanDrawPath()
	{
		return m_drawPath;
	}
	
	public void SetDrawPath(bool p)
	{
		m_drawPath = p;
	}
	
	public bool IsDirty()
	{
		return m_dirty;
	}

	public void SetClean()
	{
		m_dirty = false;
	}

	public void ClearDrawables()
	{
		foreach(MapObject mObj in m_objectList)
		{
			mObj.ClearDrawables();
		}
	}

	public void DeletePath()
	{
		int size = m_objectList.Count;
		for(int i = 0; i < size; ++i)
		{
			// DestroyImmediate removes each GameObject within this call. The lists are then
			// nulled, so this path's list methods can't be used afterwards.
			Object.DestroyImmediate(m_objectList[i].GetGameObject());
		}

		m_objectList.Clear();
		m_objectList = null;

		m_updateableList.Clear();
		m_updateableList = null;

		m_visibilityList.Clear();
		m_visibilityList = null;
	}

	/// <summary>
	/// Matches on unlock progress, not list position, and returns the first match or null.
	/// </summary>
	public MapObject GetObjectAt(int index)
	{
		foreach(MapObject mObj in m_objectList)
		{
			if(mObj.GetUnlockProgress() == index)
			{
				return mObj;
			}
		}
		return null;
	}

	public void RemoveObjectFromPath(MapObject mObj)
	{
		if(m_objectList.Contains(mObj))
		{
			m_objectList.Remove(mObj);
		}
		if(m_updateableList.Contains(mObj))
		{
			m_updateableList.Remove(mObj);
		}
		if(m_visibilityList.Contains(mObj))
		{
			m_visibilityList.Remove(mObj);
		}
	}

	/// <summary>
	/// The new object gets an unlock progress one above the current maximum: with objects at 0, 1
	/// and 2 it gets 3. The first object gets 0.
	/// </summary>
	public void AddObjectToPathAtEnd(MapObject mObj)
	{
		mObj.SetPath(m_pathNumber);
		if(m_objectList.Count == 0)
		{
			mObj.SetUnlockProgress(0);
		}
		else
		{
			mObj.SetUnlockProgress(GetMaximumProgressInPath() + 1);
		}
		AddObjectToPath(mObj);
	}

	public void AddObjectToPath(MapObject mObj)
	{
		m_objectList.Add(mObj);
		// A VIEW_POINT goes only into the visibility list; every other type goes only into the
		// updatable list.
		if(mObj.GetType() == MapObject.MapObjectType.VIEW_POINT)
		{
			m_visibilityList.Add(mObj);
		}
		
		if(mObj.GetType() != MapObject.MapObjectType.VIEW_POINT)
		{
			m_updateableList.Add(mObj);
		}
	}
	
	public void Sort()
	{
		// ascending by unlock progress
		m_objectList.Sort((MapObject x, MapObject y) => x.GetUnlockProgress().CompareTo(y.GetUnlockProgress()));
		// descending by object type
		m_updateableList.Sort((MapObject x, MapObject y) => y.GetType().CompareTo(x.GetType()));
	}
	
	public void SetBranchInfo(int pathNumber, int branchFromPath, int branchFromProgress)
	{
		m_pathNumber = pathNumber;
		m_branchFromPath = branchFromPath;
		m_branchFromProgress = branchFromProgress;
	}
	
	public void SetProgress(int p)
	{
		m_currentProgress = p;
	}
	
	public void ProgressSanityCheck()
	{
		// Clamps to the path length itself, the same upper bound AdvanceProgressOnly allows.
		if(m_currentProgress >= GetPathLength())
		{
			m_currentProgress = GetPathLength();
		}
	}
	
	public int GetProgress()
	{
		return m_currentProgress;
	}

	// use this when the player is still technically on the old progress (not finished touching the target LEVEL or BLOCKER)
	public bool AdvanceProgressOnly()
	{
		// With length 5, progress 4 advances to 5 and returns true; at 5 nothing changes and false
		// is returned.
		if(m_currentProgress >= GetPathLength())
		{
			return false;
		}
		
		m_newProgress = true;
		m_dirty = true;
		++m_currentProgress;
		return true;
	}

	// Use this once the player has physically arrived than make things happen
	public void AdvanceProgress()
	{
		if(AdvanceProgressOnly())
		{
			// Moving from 2 to 3 notifies the objects with unlock progress 2 and 3, both with the
			// new value 3.
			MapObject target = GetObjectAt(m_currentProgress - 1);
			if(target != null)
			{
				target.OnProgressionChange(m_currentProgress);
			}

			target = GetObjectAt(m_currentProgress);
			if(target != null)
			{
				target.OnProgressionChange(m_currentProgress);
			}
		}
	}
	
	public int GetPathNumber()
	{
		return m_pathNumber;
	}
	
	public int GetBranchFromPath()
	{
		return m_branchFromPath;
	}
	
	public int GetBranchFromProgress()
	{
		return m_branchFromProgress;
	}

	public int GetMaximumProgressInPath()
	{
		// Starts at 0, so an empty list or only negative values give 0.
		int m = 0;
		
		foreach(MapObject mObj in m_objectList)
		{
			if(mObj.GetUnlockProgress() > m)
			{
				m = mObj.GetUnlockProgress();
			}
		}
		return m;
	}

	public int GetLevelProgress()
	{
		int m = 0;
		MapObject lastObj = null;

		// Counts LEVEL objects at list positions up to the current progress, then adds one if the
		// last counted LEVEL lies below that progress. For LEVEL(0), LEVEL(1), BLOCKER(2) at
		// progress 2 this counts 2, and the result is 3 because unlock progress 1 < 2.
		for(int i = 0; i < m_objectList.Count && i <= m_currentProgress; ++i)
		{
			if(m_objectList[i].GetType() == MapObject.MapObjectType.LEVEL)
			{
				++m;
				lastObj = m_objectList[i];
			}
		}

		if(lastObj != null && lastObj.GetUnlockProgress() < m_currentProgress)
		{
			++m;
		}

		return m;
	}
	
	public override string ToString()
	{
		// For path 2, branching from path 0 at progress 5 with the leading line drawn, this gives
		// "2,0,5,True".
		return string.Empty + GetPathNumber() + "," + GetBranchFromPath() + "," + GetBranchFromProgress() + "," + IsLeadingLineDrawn();
	}
}
