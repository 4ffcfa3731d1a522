/*
 * Holds one group's integer ids and a modified flag, serialised as a count followed by each id.
 * AddId appends unseen ids; FixStart, FixId and FixEnd rebuild the list from just the ids
 * confirmed again in between.
 */
using System.Collections.Generic;
using UnityEngine;

public class NewDataItem :LocalBaseData
{
    private string m_oStrSaveDataName;
	private List<int> m_oListId;
	private List<int> m_oListIdOld;
	private bool      m_bModified;

	public NewDataItem( string groupName )
	{
		m_oStrSaveDataName = "nc_" + groupName + "_DATA";
		m_oListId = new List<int>();
		m_oListIdOld = null;
		m_bModified = false;
	}

	public string SaveDataName{
		get{
			return m_oStrSaveDataName;
		}
	}

	public bool IsModified{
		get{
			return m_bModified;
		}
		set{
			m_bModified = false;
		}
	}

	public void DumpLog( int id )
	{
	}

	public void FixStart()
	{
		m_oListIdOld = m_oListId;
		m_oListId = new List<int>();
	}

	/// <summary>
	/// Precondition: FixStart has run and FixEnd has not, since FixEnd nulls the old list. Example:
	/// old {3,5,7}, FixId(5) keeps 5, FixId(9) returns false, and FixEnd sees 1 versus 3 and sets
	/// modified.
	/// </summary>
	public bool FixId( int id )
	{
		if( m_oListIdOld.Contains( id ) ){
			m_oListId.Add( id );
			return true;
		}
		return false;
	}

	public void FixEnd()
	{
		if( m_oListId.Count != m_oListIdOld.Count ){
			m_bModified = true;
		}
		m_oListIdOld = null;
	}

	public bool AddId( int id )
	{
		if( m_oListId.Contains( id ) ){
			return false;
		}
		m_oListId.Add( id );
		m_bModified = true;
		return true;
	}

	public bool CheckId( int id )
	{
		return m_oListId.Contains( id );
	}
	
	/// <summary>
	/// Appends to the current list without clearing it, so loading the same string twice adds its
	/// ids twice.
	/// </summary>
	public override bool LoadDataString(string strData)
	{
		SetStringData(strData);
		int count = PopInt();
		for( int i = 0; i < count; i++ ){
			m_oListId.Add( PopInt() );
		}
		return true;
	}
	
	public override string GetDataString()
	{
		ResetWork();
		PushData(m_oListId.Count);
		foreach( int v in m_oListId ){
			PushData(v);
		}
		return m_oStrData;
	}
}
