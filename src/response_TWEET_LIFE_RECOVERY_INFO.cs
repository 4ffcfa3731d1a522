/// <summary>
/// Reply of whether a tweet can recover life now, and the text to tweet ("info").
/// </summary>
public class response_TWEET_LIFE_RECOVERY_INFO : responseBase
{
	/// <summary>
	/// The tweet offered for the recovery.
	/// </summary>
	public class TweetInfo
	{
		public string Message { get; private set; }

		public TweetInfo(JSONObject json)
		{
			Message = json.GetString("message", string.Empty);
		}
	}

	public TweetInfo info { get; private set; }

	public response_TWEET_LIFE_RECOVERY_INFO(JSONObject json)
	{
		JSONObject infoJson = json.GetJSONObject("info");
		if (infoJson != null && !infoJson.IsNull && !infoJson.IsEmpty)
		{
			info = new TweetInfo(infoJson);
		}
	}

	/// <summary>
	/// A recovery is offered when the reply holds a tweet to send.
	/// </summary>
	public bool IsValid
	{
		get { return info != null && !string.IsNullOrEmpty(info.Message); }
	}
}
