// Stand-in for Neptune's NpPermission: a desktop host asks no runtime permission, so every request is
// answered GRANTED.
using System;

namespace Neptune.Common
{
	public enum ManifestPermission
	{
		RECORD_AUDIO,
	}

	public enum PermisionState
	{
		GRANTED,
		NEVER_ASK_AGAIN,
	}

	public class NpPermission
	{
		public void RequestPermissions(ManifestPermission permission, Action<ManifestPermission, PermisionState> callback)
		{
			callback(permission, PermisionState.GRANTED);
		}
	}
}
