/// <summary>
/// Reply of the LINE url scheme info, kept on SocialData. None of its values is read yet.
/// </summary>
public class response_SOCIAL_LINE_URLSCHEME_INFO : responseBase
{
	public response_SOCIAL_LINE_URLSCHEME_INFO(JSONObject json)
	{
	}
}
