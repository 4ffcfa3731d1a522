// Stand-in for Neptune's NpGameService (the platform's game service: sign-in, cloud save,
// achievements): nobody is signed in here, so every call that needs an account answers its failure
// callback with NotSignedIn, and no token is made.
using System;

namespace Neptune.GameService
{
	public static class NpGameServiceAndroid
	{
		public enum CLIENT_TYPE
		{
			CLIENT_TYPE_BACKUP_RESTORE,
		}
	}

	public class NpGameService : NpSingleton<NpGameService>
	{
		/// <summary>Error code of a call that needs a signed-in account.</summary>
		public const string NotSignedIn = "4";

		public void SetSignOutCallBack(Action onSignedOut)
		{
			// Nobody signs in, so no account problem ever signs one out.
		}

		public bool IsSignedIn()
		{
			return false;
		}

		public bool checkPlayServices()
		{
			return false;
		}

		public void SignedIn(NpGameServiceAndroid.CLIENT_TYPE clientType, Action success, Action<string> fail)
		{
			fail(NotSignedIn);
		}

		public void SignOut()
		{
			// Nobody is signed in.
		}

		public void DataLoad(string key, Action<string> success, Action<string> fail, Action<string> conflict)
		{
			fail(NotSignedIn);
		}

		public void DataSave(string key, string data, Action success, Action<string> fail)
		{
			fail(NotSignedIn);
		}

		public void UnlockAchievements(string achievementId, Action success, Action<string> fail)
		{
			fail(NotSignedIn);
		}

		public void ShowAchievements()
		{
			Console.WriteLine("NpGameService: not signed in; no achievements to show");
		}
	}
}
