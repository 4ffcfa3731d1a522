/*
 * Maps specific server error codes to flags. Each check is a null-safe, exact, case-sensitive
 * string match, and any other code, including null, gives false.
 */
using UnityEngine;


public class APIAccessCheckError
{
	public static bool IsPlayerDataBroken(string errorCode)
	{
		if (errorCode != null && errorCode.Equals("E-AL999"))
		{
			return true;
		}

		return false;
	}

	public static bool IsPlayerAlreadyTransfered(string errorCode)
	{
		if (errorCode != null && errorCode.Equals("E-AL99"))
		{
			return true;
		}

		return false;
	}

	public static bool IsPlayerLoginFail(string errorCode)
	{
		if (errorCode != null && errorCode.Equals("E-AL90"))
		{
			return true;
		}

		return false;
	}

	public static bool IsNotLatestUserDevice(string errorCode)
	{
		if (errorCode != null && errorCode.Equals("E-AL91"))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// APIAccessBase.SetDialog uses this result to set the gacha data reload flag.
	/// </summary>
	public static bool CheckErrorCodeGachaEnd(string errorCode)
	{
		if (errorCode != null && errorCode.Equals("E-GA05"))
		{
			return true;
		}

		return false;
	}
}
