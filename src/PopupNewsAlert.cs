/*
 * Shows the news count passed as "News" and, when tapped, opens the PopupNews modal and then hides
 * itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupNewsAlert : UIWindow
{
	[SerializeField]
	private UILabel NewsCount;

	public override void Initialize (Dictionary<string, object> data, System.Action<Dictionary<string, object>> cb)
	{
		base.Initialize (data, cb);
		if (data != null && data.ContainsKey ("News")) {
			// This is an unboxing cast, so "News" must hold a boxed int or it throws.
			int count = (int)data ["News"];
			NewsCount.text = count.ToString ();
		}
	}

	public void OpenNewsList ()
	{
		GameSoundManager.Instance.playSE (GameSoundManager._SOUND_SE._SOUND_SE_OK);
		UIManager.ShowModal ("PopupNews");
		this.Hide ();
	}
}
