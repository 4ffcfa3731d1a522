/*
 * Holds one trophy entry with its id, current count and maximum count. Each value is read from
 * JSON with a default of 0. A null JSON, or the empty constructor, leaves all three at zero.
 */
using LitJson;

/// <summary>
/// Event completion profile item.
/// Single Entry that works with the EventCompletionProfileGroup class.
/// </summary>
public class EventCompletionProfileItem {

	//----------------------------------------------------------------------
	// Properties
	//----------------------------------------------------------------------
	public int TrophyId
	{
		get; private set;
	}
	
	public int CurrentTrophies
	{
		get; private set;
	}
	
	public int MaxTrophies
	{
		get; private set;
	}

	//----------------------------------------------------------------------
	// constructor
	//----------------------------------------------------------------------
	public EventCompletionProfileItem() {}
	public EventCompletionProfileItem (JSONObject itemJson)
	{
		if (itemJson != null)
		{
			// A missing "trophyId" yields 0, which makes EventCompletionProfileGroup discard this
			// item.
			TrophyId 		= itemJson.GetInt("trophyId", 0);
			CurrentTrophies = itemJson.GetInt("trophyCount", 0);
			MaxTrophies 	= itemJson.GetInt("maxTrophyCount", 0);
		}
	}
	
	//----------------------------------------------------------------------
	// Debug
	//----------------------------------------------------------------------
	public override string ToString ()
	{
		return "EventCompletionProfileItem ->  trophyId: " + TrophyId 
			+ "   CurrentTrophies: " + CurrentTrophies
			+ "  MaxTrophies: " + MaxTrophies;
	}
}
