/// <summary>
/// Reply of the compass FAQ address.
/// </summary>
public class response_GET_COMPASS_SUPPORT_URL : responseBase
{
	public string compassUrl;

	public response_GET_COMPASS_SUPPORT_URL(JSONObject json)
	{
		compassUrl = json.GetString("compassUrl", string.Empty);
	}
}
