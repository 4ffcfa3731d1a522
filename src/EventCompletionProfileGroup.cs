/*
 * Parses one titled group of trophies: "subTitle" becomes Description, and each element of
 * "difficultyTrophies" becomes an EventCompletionProfileItem. Only items with a positive TrophyId
 * are kept. A null JSON leaves Description null and TrophyList empty.
 */
using System.Collections.Generic;
using LitJson;
using System.Text;

/// <summary>
/// Event completion profile item.
/// Single entry that works with the EventCompletionProfile class
/// </summary>
public class EventCompletionProfileGroup  {

	//----------------------------------------------------------------------
	// Properties
	//----------------------------------------------------------------------
	public string Description
	{
		get; private set;
	}
	
	public List<EventCompletionProfileItem> TrophyList
	{
		get; private set;
	}

	//----------------------------------------------------------------------
	// constructor
	//----------------------------------------------------------------------
	public EventCompletionProfileGroup()
	{
		TrophyList = new List<EventCompletionProfileItem>();
	}

	public EventCompletionProfileGroup (JSONObject groupJson)
	{
		TrophyList = new List<EventCompletionProfileItem>();

		if (groupJson != null)
		{
			Description = groupJson.GetString("subTitle", string.Empty);

			JSONObject trophyJson = groupJson.GetJSONObject("difficultyTrophies");
			if (trophyJson != null)
			{
				// Items are read only when this object passes IsProperArray for "trophyId";
				// otherwise the group has no trophies at all.
				if (trophyJson.IsProperArray("trophyId"))
				{
					for(int i = 0; i < trophyJson.Count; i++)
					{
						EventCompletionProfileItem item = new EventCompletionProfileItem(trophyJson[i]);
						// An entry without "trophyId" gets 0 from the item constructor and is
						// dropped here, as is any entry with a zero or negative id.
						if (item.TrophyId > 0)
						{
							TrophyList.Add(item);
						}
					}
				}
			}
		}	
	}

	//----------------------------------------------------------------------
	// Debug
	//----------------------------------------------------------------------
	public override string ToString ()
	{
		string trophies = string.Empty;
		foreach(EventCompletionProfileItem item in TrophyList)
		{
			trophies += item.ToString() + "\n";
		}
		return "EventCompletionProfileGroup:   Description: " + Description
		+ "   Data: " + trophies;
	}

}
