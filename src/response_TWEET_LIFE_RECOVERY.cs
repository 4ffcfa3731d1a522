/// <summary>
/// Reply of a life recovery by tweet: how much life it gave back.
/// </summary>
public class response_TWEET_LIFE_RECOVERY : responseBase
{
	public int LifeRecoveryCnt { get; private set; }

	public response_TWEET_LIFE_RECOVERY(JSONObject json)
	{
		LifeRecoveryCnt = json.GetInt("lifeRecoveryCnt", 0);
	}
}
