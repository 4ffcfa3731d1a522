// Stand-in for the Lobi SDK's bridges (Kayac.Lobi.SDK): the Lobi account and recording services are
// not here. Nobody is signed in; recording is not supported.
namespace Kayac.Lobi.SDK
{
	public static class LobiCoreBridge
	{
		public static void SetAccountBaseName(string baseName)
		{
			// No Lobi account is made here, so the name has nothing to name.
		}

		public static void PrepareExternalId(string encryptedExternalId, string encryptIv, string baseName)
		{
			// No Lobi account is made here, so no external id is tied to one.
		}
	}

	public static class LobiRecBridge
	{
		public static bool IsSupported()
		{
			return false;
		}
	}
}
