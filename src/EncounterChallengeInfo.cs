/// <summary>
/// A star condition of an encounter floor: its text, the stars (points) it gives, and whether it
/// gives a rainbow star.
/// </summary>
public class EncounterChallengeInfo
{
	public string Text { get; private set; }
	public int Point { get; private set; }
	public bool IsRainbow { get; private set; }

	public EncounterChallengeInfo(JSONObject json)
	{
		Text = json.GetString("text", string.Empty);
		Point = json.GetInt("point", 0);
		IsRainbow = json.GetInt("rainbowFlg", 0) != 0;
	}
}
