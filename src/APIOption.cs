/// <summary>
/// Option bits of an API access (APIAccess.CheckOption).
/// </summary>
public static class APIOption
{
	public const int LOCAL_ACCESS = APIAccess.OPT_FLAG_FORCE_LOCAL;
	public const int EVENT_REQUEST = APIAccess.OPT_FLAG_11;
	public const int REMOTE_REQUEST = APIAccess.OPT_FLAG_12;
}
