/// <summary>
/// A chest that an encounter stage's challenges give ("cChests"). The client only counts them;
/// none of an entry's values is read.
/// </summary>
public class EncounterChallengeChest
{
	public EncounterChallengeChest(JSONObject json)
	{
	}
}
