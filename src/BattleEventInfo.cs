/*
 * Holds the event data for one battle: the event skill pattern list, the event id and the event
 * settings. BattleData.UpdateForEvent overwrites all three through the setters at the start of
 * every battle setup.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// バトルデータ
/// イベント専用データ解析クラス
/// </summary>
public class BattleEventInfo 
{
	/// <summary>
	/// EventSkillPatternDataを取得
	/// </summary>
	private List<EventSkillPatternData>  eventSkillPatternList;

	public List<EventSkillPatternData> EventSkillPatternList {
		get {
			return eventSkillPatternList;
		}
		set {
			eventSkillPatternList = value;
		}
	}

	/// <summary>
	/// イベント判別用ID 
	/// </summary>
	private int eventId;
	
	public int EventId {
		get {
			return eventId;
		}
		set {
			eventId = value;
		}
	}

	/// <summary>
	/// EventSettingInfoDataを取得
	/// </summary>
	private EventSettingInfoData eventSettingInfoData; 
	
	
	public EventSettingInfoData EventSettingData {
		get {
			return eventSettingInfoData;
		}
		set {
			eventSettingInfoData = value;
		}
	}



	/// <summary>
	/// コンストラクタ
	/// </summary>
	public BattleEventInfo() 
	{
		// The list starts empty so EventSkillPatternList is non-null before UpdateForEvent
		// replaces it with the start data's list.
		eventSkillPatternList = new List<EventSkillPatternData>();
	}


}
