/*
 * Stores one object per enum key for shared championship data, and CommonInfo reads the COMMON
 * entry.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ChampionshipDataManager : Singleton <ChampionshipDataManager> {
	
	public enum DataType
	{
		COMMON
	};
	
	/// <summary>
	/// Keys are boxed enums, so equal numbers from different enum types are different keys.
	/// </summary>
	private Dictionary<System.Enum, object > m_classData = new Dictionary<System.Enum, object >();
	
	public void SetData<T>(System.Enum key , T _data ) where T : class
	{
		Debug.Log ("set data called the type = " + typeof( T ) );
		if(!m_classData.ContainsKey(key))
		{
			m_classData.Add(key, _data );
		}
		else
		{
			m_classData[key] =  _data;
		}
	}

	public T GetData<T>(System.Enum key,[System.Runtime.InteropServices.Optional]T _def )
	{
		// Returns _def, or default(T) when it is omitted, if the key is missing or holds another
		// type.
		if(m_classData.ContainsKey(key) && m_classData[key] is T)
		{
			return ( T )m_classData[key];
		}
		return _def;
	}
	
	public void RemoveData( System.Enum key )
	{
		if( !m_classData.ContainsKey( key ) )
		{
			return;
		}
		else
		{
			m_classData.Remove( key );
		}
	}

	public ChampionshipCommonInfo CommonInfo
	{
		get
		{
			ChampionshipCommonInfo _info  = GetData<ChampionshipCommonInfo>( ChampionshipDataManager.DataType.COMMON, null );
			if( _info == null )
			{
				// A new object is returned but not stored, so changes to it are lost unless passed
				// to SetData.
				_info = new ChampionshipCommonInfo();
			}
			return _info;
		}
	}
}
