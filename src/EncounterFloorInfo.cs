using System.Collections.Generic;

/// <summary>
/// One floor of an encounter stage: its monster and the star conditions set on it.
/// </summary>
public class EncounterFloorInfo
{
	public int MonsterId { get; private set; }
	public List<EncounterChallengeInfo> ChallengeList = new List<EncounterChallengeInfo>();

	public EncounterFloorInfo(JSONObject json)
	{
		MonsterId = json.GetInt("monsterId", 0);
		JSONObject challenges = json.GetJSONObject("challengeList");
		if (challenges != null && challenges.IsArray)
		{
			foreach (JSONObject challenge in challenges.list)
			{
				ChallengeList.Add(new EncounterChallengeInfo(challenge));
			}
		}
	}
}
