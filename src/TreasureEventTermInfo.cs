using System.Collections.Generic;

/// <summary>
/// One term of a treasure event ("eventTermInfo"): when it runs, the skill patterns that score in
/// it and its bonus settings.
/// </summary>
public class TreasureEventTermInfo
{
	public TreasureEventTermInfo(JSONObject json)
	{
		StartTime = json.GetInt("startTime", 0);
		EndTime = json.GetInt("endTime", 0);
		SkillPatternDataList = new List<EventSkillPatternData>();
		JSONObject skills = json.GetJSONObject("eventSkillPointInfo");
		if (skills != null && skills.IsProperArray("puzzleParam"))
		{
			for (int i = 0; i < skills.Count; i++)
			{
				SkillPatternDataList.Add(new EventSkillPatternData(skills[i]));
			}
		}
		// As in the dungeon start reply, the setting reads its "eventSettingInfo" from the term.
		if (json.HasField("eventSettingInfo"))
		{
			EventSettingInfo = new EventSettingInfoData(json);
		}
	}

	private int StartTime { get; set; }
	private int EndTime { get; set; }
	public List<EventSkillPatternData> SkillPatternDataList { get; private set; }
	public EventSettingInfoData EventSettingInfo { get; private set; }

	/// <summary>
	/// The term is running now.
	/// </summary>
	public bool IsValid
	{
		get
		{
			int now = UIUtil.UtcNowTime;
			return StartTime <= now && now < EndTime;
		}
	}
}
