/// <summary>
/// Fixed values of the login bonus stamps.
/// </summary>
public class LoginBonusModal
{
	// スタンプ交換の種類
	public enum ExchangeType
	{
		SP,
		COIN,
	}
}
