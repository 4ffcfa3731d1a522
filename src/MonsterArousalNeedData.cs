/*
 * Parses, for each forced-arousal type, how many items that arousal needs, from a JSON
 * "needItemList" object keyed by the type's integer value; GetNeedItemNum answers lookups and uses
 * -1 for no data.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 覚醒要素
/// </summary>
public class MonsterArousalNeedData
{
	private Dictionary<UserMonster.FORCE_AROUSAL_TYPE, int> m_NeedNumDict;

	public MonsterArousalNeedData(JSONObject json)
	{
		if(json == null){ return; }

		m_NeedNumDict = new Dictionary<UserMonster.FORCE_AROUSAL_TYPE, int >();

		JSONObject jsonNeedNumList = json.GetJSONObject("needItemList");
		if( jsonNeedNumList != null ){
			
			foreach ( UserMonster.FORCE_AROUSAL_TYPE type in Enum.GetValues( typeof( UserMonster.FORCE_AROUSAL_TYPE ) ) )
			{
				// Keys are decimal strings of the enum values, so a type whose value is 2 is read
				// from field "2"; counts of zero or less are not stored.
				string strKeyVal= ((int)type).ToString();
				if(jsonNeedNumList.HasField( strKeyVal ) && jsonNeedNumList.GetInt( strKeyVal, 0 ) > 0){
					m_NeedNumDict.Add( type , jsonNeedNumList.GetInt( strKeyVal, 0 ) );
				}
			}
			
		}
	}

		/// <summary>覚醒に必要な素材数を取りたいだけ。</summary>
	///  <param name="_type">FORCED_AROUSAL_TYPE</param>
	public int GetNeedItemNum( UserMonster.FORCE_AROUSAL_TYPE _type )
	{
		// -1 covers null JSON at construction, an empty list, and a type without a positive count.
		if ( m_NeedNumDict == null || m_NeedNumDict.Count == 0 ) {
			return -1;
		}
		if ( m_NeedNumDict.ContainsKey( _type ) ) {
			return m_NeedNumDict[_type];
		}
		return -1;
	
	}
	private void Log()
	{
		foreach ( UserMonster.FORCE_AROUSAL_TYPE key in m_NeedNumDict.Keys ) {
			Debug.Log ("type = " + key +" num = " + m_NeedNumDict[key] );
		}
		
	}
}
