/// <summary>
/// The state of another account as the backup check reports it (GET_ANY_USERINFO "status").
/// </summary>
public enum USER_STATUS
{
	// 引き継ぎ済みで使えない
	FIELD,
}
