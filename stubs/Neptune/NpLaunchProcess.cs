// Stand-in for Neptune's NpLaunchProcess: the launch step that signs the app in to the game server
// (see NpOAuthController), run as a coroutine of the engine's frame loop.
using System.Collections;

public class NpLaunchProcess
{
	public IEnumerator launchProcess()
	{
		NpWWWPlus www = NpOAuthController.LaunchRequest();
		IEnumerator sending = www.send();
		while (sending.MoveNext()) yield return sending.Current;
		NpOAuthController.Launched(www);
	}
}
