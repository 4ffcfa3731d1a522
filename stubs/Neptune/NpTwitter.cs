// Stand-in for Neptune's NpTwitter: nobody is signed in to Twitter here, so a tweet ends in the
// failure callback and no token is made.
using System;

public class NpTwitter
{
	public bool UseWhiteList { get; set; }

	public void Tweet(string message, Action onComplete, Action<string> onFailed)
	{
		onFailed("not signed in");
	}
}
