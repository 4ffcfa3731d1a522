/// <summary>
/// Reply of the friend invitation progress, kept on SocialData. None of its values is read yet.
/// </summary>
public class response_SOCIAL_INVITED_LIST : responseBase
{
	public response_SOCIAL_INVITED_LIST(JSONObject json)
	{
	}
}
