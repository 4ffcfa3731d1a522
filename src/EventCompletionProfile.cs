/*
 * Builds one player's trophy profile from a server JSON object: the trophy totals, a main monster
 * id, two int arrays of cleared-event counts and maxima, and a list of EventCompletionProfileGroup
 * entries, one per element of "trophyList". A null JSON, or the parameterless constructor, leaves
 * the numbers at zero and the group list empty but never null. UpdateMainMonsterId can be called
 * afterwards to swap the parsed monster id for the id of the user's own monster in the same
 * category.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Event completion profile.
/// Main profile settings for the event completion data.
/// Works with the EventCompletionProfileGroup class.
/// </summary>
public class EventCompletionProfile {

	//----------------------------------------------------------------------
	// Properties
	//----------------------------------------------------------------------
	public int CurrentTrophies
	{
		get; private set;
	}
	
	public int MaxTrophies
	{
		get; private set;
	}
	
	public int MainMonsterId
	{
		get; 
		private set;
	}
	
	public List<EventCompletionProfileGroup> ProfileGroups
	{
		get; private set;
	}


	public int[] ClearedEventCount {
		get; private set;
	}

	public int[] ClearedEventMax {
		get; private set;
	}

	//----------------------------------------------------------------------
	// constructor
	//----------------------------------------------------------------------
	public EventCompletionProfile()
	{
		ProfileGroups = new List<EventCompletionProfileGroup>();
	}
	
	public EventCompletionProfile (JSONObject profileJson)
	{
		ProfileGroups = new List<EventCompletionProfileGroup>();

		if (profileJson != null)
		{
			CurrentTrophies = profileJson.GetInt("trophyCount", 0);
			MaxTrophies 	= profileJson.GetInt("maxTrophyCount", 0);
			MainMonsterId 	= profileJson.GetInt("monsterId", 0);

			// Both arrays are stored exactly as GetIntArray returns them; nothing checks that the
			// count list and the max list have the same length.
			ClearedEventCount	= profileJson.GetIntArray( "eventClearTotalCountList" );
			ClearedEventMax 	= profileJson.GetIntArray( "eventClearTotalMaxList" );

			JSONObject trophyList = profileJson.GetJSONObject("trophyList");
			if (trophyList != null)
			{
				// Groups are built only when the trophy list passes IsProperArray for
				// "difficultyTrophies"; otherwise ProfileGroups stays empty. Each indexed element
				// goes to the group constructor, which reads its own "difficultyTrophies" entry.
				if (trophyList.IsProperArray("difficultyTrophies"))
				{
					for(int i = 0; i < trophyList.Count; i++)
					{
						EventCompletionProfileGroup group = new EventCompletionProfileGroup(trophyList[i]);
						ProfileGroups.Add(group);
					}
				}
			}
		}
	}

	//----------------------------------------------------------------------
	// util
	//----------------------------------------------------------------------
	public void UpdateMainMonsterId()
	{
		// Both lookups must succeed for the id to change. If the monster has no master data, or
		// the user owns no monster of that category, MainMonsterId keeps the value parsed from
		// "monsterId".
		var masterData = masterDataManager.Instance.getMonsterMasterData(MainMonsterId);
		if(masterData != null)
		{
			var categoryId = masterData.MonsterCategoryId;
			userMonsterData userMonster = masterDataManager.Instance.userMonster.getMonsterByCategory(categoryId);
			if(userMonster != null)
			{
				MainMonsterId = userMonster.MonsterId;
			}
		}
	}

	//----------------------------------------------------------------------
	// Debug
	//----------------------------------------------------------------------
	public override string ToString ()
	{
		// Each group's ToString output goes on its own line, so a profile with no groups ends with
		// an empty "Data:" section.
		string groups = string.Empty;
		foreach(EventCompletionProfileGroup item in ProfileGroups)
		{
			groups += item.ToString() + "\n";
		}
		return "EventCompletionProfileGroup ->  "
			+ "current trophies: " + CurrentTrophies
			+ "   max trophies: " + MaxTrophies
			+ "   Data: " + groups;
	}

}
