/*
 * Parses one event setting from JSON into a type code and a list of value and rate pairs. A null
 * JSON object leaves type 0, a bonus rate of 100 and an empty list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventSettingInfoData
{
	public struct SettingData
	{
		public int value;
		public int rate;
	}

	public EventSettingInfoData( JSONObject json )
	{
		Type = 0;
		BonusRate = 100;
		if( json != null ) {

			Type = json.GetInt( "settingType", 0 );

			JSONObject info_list = json.GetJSONObject( "eventSettingInfo" );
			if( info_list != null && info_list.IsProperArray( "value" ) ) {
				for( int cnt = 0; cnt < info_list.Count; ++cnt ) {
					SettingData setting;
					setting = new SettingData();
					setting.value = info_list[cnt].GetInt( "value", 0 );
					// A missing value defaults to 0 and a missing rate defaults to 100.
					setting.rate = info_list[cnt].GetInt( "rate", 100 );

					SettingDataList.Add( setting );
				}
			}
		}
	}

	/// <summary>
	/// Field initializers run before the constructor body, so this list already exists when the
	/// constructor adds to it.
	/// </summary>
	public List<SettingData> SettingDataList = new List<SettingData>();

	public int Type { get; private set; }

	public int BonusRate { get; private set; }

	public enum EVENT_BONUS_TYPE
	{
		ATTRIBUTE = 1,
		SKILL_TYPE = 2,
	}
}
