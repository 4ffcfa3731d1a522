/// <summary>
/// The account that a cloud backup belongs to, as GET_ANY_USERINFO reports it: its state, name,
/// arena class and level.
/// </summary>
public class AnyUserInfo
{
	public USER_STATUS ResStatus { get; private set; }
	public string UserName { get; private set; }
	public string ClassName { get; private set; }
	public int Level { get; private set; }

	public AnyUserInfo()
	{
		UserName = string.Empty;
		ClassName = string.Empty;
	}

	public void Init(int status, string userName, string className, int level)
	{
		ResStatus = (USER_STATUS)status;
		UserName = userName;
		ClassName = className;
		Level = level;
	}
}
